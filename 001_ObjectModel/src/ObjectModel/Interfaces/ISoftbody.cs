/*
 * Property bag for softbody settings: velocity and distance limits, bounciness, spring, damper and
 * break thresholds.
 */
namespace BrireTix.Fluvio.ObjectModel
{
    public interface ISoftbody
    {
        float minVelocity { get; set; }

        float maxDistance { get; set; }

        float bounciness { get; set; }

        float spring { get; set; }

        float damper { get; set; }

        float breakForce { get; set; }

        float breakTorque { get; set; }
    }
}
