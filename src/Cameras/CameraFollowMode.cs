/*
 * Declares three camera follow modes, numbered 0 to 2 in declaration order.
 */
namespace NORDERIA.Cameras
{
    public enum CameraFollowMode
    {
        Rigid,
        EdgeThreshold,
        Smooth,
    }
}
