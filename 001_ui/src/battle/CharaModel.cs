/*
 * Wraps one character model GameObject together with its ModelCmnData, its ModelAttachData and an
 * added ModelControlBase. One Initialize overload instantiates a prefab; the other adopts an
 * existing player or avatar object, renames it and builds its action tag. After initialization,
 * BattleSetup or ExploreSetup registers events and loads attached items asynchronously through
 * LoadAttachItem. In certain cases it hides one named child before calling back. Release destroys
 * the model.
 */
using System;
using UnityEngine;

namespace battle
{
	public class CharaModel
	{
		public enum SettingType
		{
			Battle,
			Explore,
		}

		private GameObject m_model;
		private ModelCmnData m_cmn_data;
		private ModelAttachData m_attach_data;
		private ModelControlBase m_control;
		private ARTHUR_TYPE m_arthur_type;
		private chr.ChrModel m_chr_model;
		private chr.ChrEquipController m_chr_equip;

		public GameObject ModelObject => this.m_model;
		public Transform ModelTransform => this.m_model.transform;
		public ModelControlBase Control => this.m_control;

		public string ActionTag => (this.m_cmn_data != null) ? this.m_cmn_data.ActionTag : string.Empty;
		public ARTHUR_TYPE ArthurType => this.m_arthur_type;
		public chr.ChrModel CharaChrModel => this.m_chr_model;
		public chr.ChrEquipController ChrEquip => this.m_chr_equip;

		/// <summary> プレイヤーモデルのモーション情報(ChrLoader がプレイヤー生成時に設定する) </summary>
		public class PlayerMotionData { public ARTHUR_TYPE arthur_type; public int costume_mask; }
		public PlayerMotionData motion_data = new PlayerMotionData();


		public bool Initialize(UnityEngine.Object prefab)
		{
			this.m_model = UnityEngine.Object.Instantiate(prefab) as GameObject;
			this.m_cmn_data = this.m_model.GetComponent<ModelCmnData>();
			// Attach data is looked up only in this overload. The other overload leaves it null,
			// so LoadAttachItem then calls back at once.
			this.m_attach_data = this.m_model.GetComponent<ModelAttachData>();

			this.m_control = this.m_model.AddComponent<ModelControlBase>();
			if (this.m_control == null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			// The control is initialized with the prefab name minus its last five characters;
			// names shorter than that throw. On failure the instance is destroyed.
			if (!this.m_control.initialize(prefab.name.Substring(0, prefab.name.Length - 5)))
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}

			return true;
		}

		public bool Initialize(GameObject model, ARTHUR_TYPE arthur_type, int model_id)
		{
			if (model == null) { return false; }

			// For example, model_id 102 gives "mdl_001_02_000" and model_id 5 gives
			// "mdl_000_05_000".
			model.name = string.Format("mdl_{0:D3}_{1:D2}_000", (model_id / 100), (model_id % 100));

			this.m_model = model;
			this.m_cmn_data = this.m_model.AddComponent<ModelCmnData>();
			if (this.m_cmn_data == null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}

			// Ids 0, 101, 102, 201 and 202 keep the "pl_" tag built from the ARTHUR_TYPE value.
			// Any other id uses "avt_" and its hundreds part; for example, 305 gives "avt_003".
			string action_tag = string.Format("pl_{0:D3}", (int)arthur_type);
			switch (model_id)
			{
			case 101:
			case 102:
			case 201:
			case 202:
			case 0:
				break;
			default:
				action_tag = string.Format("avt_{0:D3}", model_id / 100);
				break;
			}

			this.m_cmn_data.SetActionTag(action_tag);

			this.m_control = this.m_model.AddComponent<ModelControlBase>();
			if (this.m_control == null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}
			if (!this.m_control.initialize(model.name))
			{
				// The model passed in is destroyed on failure, so the caller must not use it
				// afterwards.
				UnityEngine.Object.Destroy(this.m_model);
				return false;
			}

			this.m_arthur_type = arthur_type;
			this.m_chr_model = model.GetComponentInChildren<chr.ChrModel>();
			this.m_chr_equip = model.GetComponentInChildren<chr.ChrEquipController>();
			this.m_chr_model.model_type = model_id;

			return true;
		}

		public void Release()
		{
			if (this.m_model != null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				this.m_model = null;
			}
		}

		public void BattleSetup(BATTLE5_MEMBER_TYPE member_type, ARTHUR_TYPE arthur, Action callback)
		{
			// The arguments are copied into locals that the completion lambda captures.
			var arthur_type = arthur;
			var end_callback = callback;

			// Without a control no setup is done, but the callback still runs.
			if (this.m_control == null)
			{
				if (end_callback != null) { end_callback(); }
				return;
			}

			this.m_control.SetBattleEvent(member_type, this.ActionTag);
			this.LoadAttachItem(SettingType.Battle, () =>
			{
				// For a nonzero ARTHUR_TYPE, only the first child named "s_051" under the control
				// is hidden. This runs after all attachments have loaded, so attached objects are
				// included in the search.
				if (arthur_type != 0)
				{
					Transform[] childs = this.m_control.GetComponentsInChildren<Transform>();
					for (int i = 0, len = childs.Length; i < len; ++i)
					{
						if (childs[i].name == "s_051")
						{
							childs[i].gameObject.SetActive(false);
							break;
						}
					}
				}
				if (end_callback != null) { end_callback(); }
			});
		}

		public void ExploreSetup(int costume, Action callback)
		{
			var costume_id = costume;
			var end_callback = callback;

			if (this.m_control == null)
			{
				if (end_callback != null) { end_callback(); }
				return;
			}

			this.m_control.SetExploreEvent();
			this.LoadAttachItem(SettingType.Explore, () =>
			{
				// Only for SINGER with costume 0, the first child named "s_050" is hidden, again
				// after every attachment has loaded.
				if (this.m_arthur_type == ARTHUR_TYPE.SINGER && costume_id == 0)
				{
					Transform[] childs = this.m_control.GetComponentsInChildren<Transform>();
					for (int i = 0, len = childs.Length; i < len; ++i)
					{
						if (childs[i].name == "s_050")
						{
							childs[i].gameObject.SetActive(false);
							break;
						}
					}
				}
				
				if (end_callback != null) { end_callback(); }
			});
		}

		/// <summary>
		/// Starts one asynchronous load per Info and uses the shared load_count to run the end
		/// callback once, when the last load reports back. The visibility of each item comes from
		/// explore_active or is_active, depending on setting_type. With no attach data, or an empty
		/// list, the callback runs synchronously.
		/// </summary>
		public void LoadAttachItem(SettingType setting_type, Action callback)
		{
			var end_callback = callback;

			if (this.m_attach_data == null)
			{
				if (end_callback != null) { end_callback(); }
				return;
			}

			int load_count = this.m_attach_data.InfoList.Count;
			if (load_count <= 0)
			{
				if (end_callback != null) { end_callback(); }
				return;
			}

			foreach (var info in this.m_attach_data.InfoList)
			{
				string model_name = info.model_name;
				string load_path = this.m_attach_data.LoadPath + model_name;
				string attach_node = info.attach_name;
				bool is_active = (setting_type == SettingType.Explore) ? info.explore_active : info.is_active;

				ServiceLocator<FileLoader>.instance.loadAsync(load_path, (path, obj) =>
				{
					// Without attachControl the loaded object is skipped but still counted, so the end
					// callback still runs.
					if (this.m_control.attachControl != null)
					{
						GameObject attach_obj = UnityEngine.Object.Instantiate(obj) as GameObject;
						// Any ToonOutlineControl is removed from the instance before it is
						// attached.
						var outline = attach_obj.GetComponent<ToonOutlineControl>();
						if (outline != null) { UnityEngine.Object.Destroy(outline); }
						this.m_control.attachControl.AddAttach(attach_node, attach_obj, is_active);
					}

					--load_count;
					if (load_count <= 0)
					{
						// The node list is rebuilt only once, after every item has been parented
						// under its node.
						if (this.m_control.modelAnimation.model_nodelist != null)
						{
							this.m_control.modelAnimation.model_nodelist.SetNodeList();
						}
						if (end_callback != null) { end_callback(); }
					}
				}, null, 0, false);
			}
		}
	}
}
