/*
 * Holds a pair of grid coordinates, set once by the constructor.
 */
namespace Game
{
    //矿区中一格的行列坐标
    public class Node
    {
        public int X0;
        public int Y0;

        public Node(int x0, int y0)
        {
            X0 = x0;
            Y0 = y0;
        }
    }
}
