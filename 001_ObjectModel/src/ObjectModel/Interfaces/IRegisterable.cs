/*
 * Generic registration contract for fluid objects: membership check, add and remove.
 */
namespace BrireTix.Fluvio.ObjectModel
{
    public interface IRegisterable
    {
        bool isRegistered<T>(T item) where T : IFluidObject;

        void Register<T>(T item) where T : IFluidObject;

        void Deregister<T>(T item) where T : IFluidObject;
    }
}
