/*
 * Nine camera animation names valued 0 to 8; fld is zero and so the default, and none is 8.
 */
namespace Explore
{
    public enum EXPLORE_CAMERA_ANIM
    {
        fld,
        btlin,
        btlwait,
        btlatk,
        btldmg,
        btlout,
        dashin,
        dashout,
        none
    }
}
