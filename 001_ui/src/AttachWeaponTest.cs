using UnityEngine;

/// <summary>
/// 武器付け替えクラス.
/// </summary>
public class AttachWeaponTest : INSMonoBehaviour {

    /// <summary>
    /// アタッチ情報.
    /// </summary>
    [System.Serializable]
    public class AttachInfo
    {
        /// <summary>
        /// アタッチするノード名.
        /// </summary>
        public string attach_name;
        /// <summary>
        /// アタッチするオブジェクト.
        /// </summary>
        public GameObject attach_object;
        /// <summary>
        /// アクティブにするかどうか.
        /// </summary>
        public bool is_active;
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AttachInfo()
        {
            attach_name = null;
            attach_object = null;
            is_active = true;
        }
    }
    /// <summary>
    /// アタッチ情報配列.
    /// </summary>
    public AttachInfo[] attachList;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
    {
        if (null != attachList)
        {
            // A new AttachControl is added each time Start runs, only when attachList is assigned.
            AttachControl attach_control = base.gameObject.AddComponent<AttachControl>();
            foreach (AttachInfo info in attachList)
            {
                // Each entry gets its own instance; an entry with a null attach_object fails in
                // Instantiate.
                attach_control.AddAttach(info.attach_name, Instantiate(info.attach_object), info.is_active);
            }
        }
    }
}
