/*
 * Finds a central fluid object, optionally requiring a minimum neighbor count.
 */
using BrireTix.Fluvio.ObjectModel;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface ICentroid<T>
        where T : IFluidObject
    {
        T FindCentroid();

        T FindCentroid(int minNeighbors);
    }
}
