using System;

/*==========================================================================*/
/*!
    エネミーパーティCSVデータ: one row of enemy_party.csv, filled by
    EnemyPartyDataContainer on first access.
*/
[Serializable]
public class EnemyPartyCsvData
{
    /// <summary>
    /// One enemy slot of the party.
    /// </summary>
    [Serializable]
    public struct ENEMY
    {
        public int id;                                      //!< エネミーID
        public int hp_rate;                                 //!< HP倍率
        public int parent_idx;                              //!< 親のスロット (1-based, 0 = none)

        /// <summary>
        /// An entry with no parent slot is itself a parent.
        /// </summary>
        public bool isParent()
        {
            return parent_idx <= 0;
        }
    }

    public int id;                                          //!< データID
    public string placement;                                //!< 配置タイプ名
    public ENEMY[] enemy = new ENEMY[Const.BATTLE5_ENEMY_MAX];   //!< エネミーデータ
    public int bgm_id;                                      //!< BGM ID
    public int map_id;                                      //!< マップID
    public int hint_id;                                     //!< ヒントID
}
