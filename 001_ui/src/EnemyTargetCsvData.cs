using System;
using UnityEngine;

/*==========================================================================*/
/*!
    エネミーターゲットCSVデータ: one row of enemy_target.csv, filled by
    EnemyTargetDataContainer.
*/
[Serializable]
public class EnemyTargetCsvData
{
    /// <summary>
    /// Slot 0 is read by the flat (2D) enemy, slot 1 by the modelled (3D) one.
    /// </summary>
    public enum POS_TYPE
    {
        POS_2D = 0,
        POS_3D,
        sizeof_POS_TYPE
    }

    /// <summary>
    /// A target position as an e and an s point.
    /// </summary>
    [Serializable]
    public struct POS
    {
        public Vector3 e;
        public Vector3 s;

        // The target correction, which older screens read under this name.
        public Vector3 pos { get { return e; } }
    }

    public int id;
    public POS[] poss = new POS[(int)POS_TYPE.sizeof_POS_TYPE];
}
