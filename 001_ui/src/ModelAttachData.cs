/*
 * Keeps serialized attachment settings and turns each comma-separated line into an Info in Awake.
 * CharaModel.LoadAttachItem reads InfoList and LoadPath to load and attach each model. InfoList
 * stays null until Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelAttachData : MonoBehaviour
{
	public class Info
	{
		public string model_name; // モデル名
		public string attach_name; // 装着位置
		public bool is_active; // 表示状態
		public bool explore_active; // 表示状態(探索時)
		
		/// <summary>
		/// Fields come in this order: model name, attach node, battle visibility, explore
		/// visibility, and only "1" means visible. Empty fields are dropped before indexing, so
		/// "a,,b" puts b into attach_name, and fields past the fourth are ignored. A flag that is
		/// not an integer makes int.Parse throw. With "wpn,hand,1", explore_active copies is_active
		/// and becomes true.
		/// </summary>
		public Info(string setting)
		{
			string seps = ",";
			string[] sep_strs = setting.Replace("\r", string.Empty).Split(seps.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0, len = sep_strs.Length; i < len; ++i)
			{
				switch (i)
				{
					case 0: this.model_name = sep_strs[i]; break;
					case 1: this.attach_name = sep_strs[i]; break;
					case 2: this.is_active = int.Parse(sep_strs[i]) == 1; break;
					case 3: this.explore_active = int.Parse(sep_strs[i]) == 1; break;
				}
			}

			// エクスポーラのアクティブ設定が無い場合.
			if (sep_strs.Length < 4) { this.explore_active = this.is_active; }
		}
	}

	[SerializeField]
	private string m_load_path = string.Empty;
	[SerializeField]
	private List<string> m_setings_list = new List<string>();

	private List<ModelAttachData.Info> m_info_list;

	public string LoadPath => this.m_load_path;
	public List<ModelAttachData.Info> InfoList { get { return this.m_info_list; } private set { this.m_info_list = value; } }

	void Awake()
	{
		this.InfoList = new List<ModelAttachData.Info>();
		foreach(var data in this.m_setings_list) { this.InfoList.Add(new ModelAttachData.Info(data)); }
	}
}
