/*
 * Single reset hook shared by fluids, emitters and particle managers.
 */
namespace BrireTix.Fluvio.ObjectModel
{
    public interface IResettable
    {
        void Reset();
    }
}
