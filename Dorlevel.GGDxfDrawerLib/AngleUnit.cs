/*
 * Names the two units an angle value can be expressed in.
 */
namespace Dorlevel.GGDxfDrawerLib
{
    public enum AngleUnit
    {
        Radians,
        Degrees,
    }
}
