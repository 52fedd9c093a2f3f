/*
 * Base contract for anything that belongs to a fluid and can be reassigned.
 */
namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluidObject
    {
        IFluid fluid { get; set; }
    }
}
