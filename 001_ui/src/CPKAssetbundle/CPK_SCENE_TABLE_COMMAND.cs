/*
 * Scene is zero and therefore the default, while None is last with value 2.
 */
namespace CPKAssetbundle
{
    public enum CPK_SCENE_TABLE_COMMAND
    {
        Scene,
        LoadInfo,
        None
    }
}
