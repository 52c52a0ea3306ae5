/*
 * Shows the buy_res rewards one at a time. Each open(idx) tears down the previous display, loads
 * the icon for reward idx, fills the name, spawns a completion effect and only then opens the
 * panel. A click while open moves to the next index, entries without an icon are skipped, and once
 * the index passes the end the callback given to Open is called.
 */
using UnityEngine;
using rhyme;
public class AvatarResultReward : UI_InOutObject {

	static readonly int BondsPointIconID = 10020;
	static readonly int GoldIconID = 10030;
	static readonly int CrystalIconID = 10050;

	protected override void OnDestroy() {
		if (m_fx != null) {
			Destroy(m_fx);
			m_fx = null;
		}
		base.OnDestroy();
	}

	protected void Update() {
		if (isOpen && TSingleton<InputMgr>.getInstance().isClick()) {
			open(m_idx+1);
		}
	}

	public override void Open(System.Action open_cb) {
		m_end_callback = open_cb;
		open(0);
	}

	public override void Close(System.Action action) {
		if (m_fx != null) {
			Destroy(m_fx);
			m_fx = null;
		}
		base.Close(action);
	}

	void open(int idx) {
		// 後始末
		Close(null);
		Hide();
		if (m_fx != null) {
			Destroy(m_fx);
			m_fx = null;
		}
		// loadAsync below registers this object as owner; removing its callbacks here keeps a
		// pending load from an earlier index from filling the panel for the current one.
		ServiceLocator<FileLoader>.instance.removeCallback(this);
		// 開始
		m_idx = idx;
		if (idx < TSingleton<AvatarMgr>.getInstance().buy_res.result_rewards.Length) {
			var reward = TSingleton<AvatarMgr>.getInstance().buy_res.result_rewards[idx];
			var item_name = string.Empty;
			var pict_id = string.Empty;

			switch((REWARD_TYPE)reward.reward.type) {
				case REWARD_TYPE.GOLD:
					item_name = StrTable.format(StrTable.MAIN_ID.COMMON, 20, 2);
					pict_id = TextureMgr.getItemIconNamePictID(GoldIconID, 1, 0);
				break;
				case REWARD_TYPE.FP:
					item_name = StrTable.format(StrTable.MAIN_ID.COMMON, 20, 1);
					pict_id = TextureMgr.getItemIconNamePictID(BondsPointIconID, 1, 0);
				break;
				case REWARD_TYPE.COIN:
					item_name = StrTable.format(StrTable.MAIN_ID.COMMON, 20, 0);
					pict_id = TextureMgr.getItemIconNamePictID(CrystalIconID, 1, 0);
				break;
				case REWARD_TYPE.ITEM: {
						var csv = TSingleton<ItemDataContainer>.getInstance().getItemCsvData(reward.reward.reward_typeid);
					if (csv != null) {
						item_name = csv.name;
						pict_id = TextureMgr.getItemIconName(csv, 1, 0);
					}
				}
				break;
				case REWARD_TYPE.SPHR: {
						var csv = TSingleton<SphrContainer>.getInstance().getData(reward.reward.reward_typeid);
						if (csv != null) {
							item_name = csv.name;
							pict_id = TextureMgr.getSphereIconName(csv.pict_id);
						}
					}
				break;
			}

			// pict_id stays empty for reward types not listed above or a missing CSV row; such an
			// entry is skipped, e.g. with rewards [ITEM with no CSV row, GOLD], open(0) falls
			// through to open(1).
			if (0 < pict_id.Length) {
				TextureMgr.loadAsync(pict_id, (a_tex) => {
					Show();
					m_icon_tex.enabled = true;
					m_icon_tex.mainTexture = a_tex;
					m_name_label.text = item_name;
					Hide();
					TSingleton<EffectMgr>.getInstance().create2D("ef_Cmn_Complete00", Global.ANCHOR.C, Global.LAYER.N_FX, 0.0f, (a_gobj) => {
						if (a_gobj != null) {
							m_fx = a_gobj.GetComponent<rymFX>();
						}
						// base.Open is called directly because this class's Open override would
						// restart at index 0; the panel opens even if no effect object came back,
						// leaving m_fx null.
						base.Open(null);
					});
				}, this);
			} else {
				open(m_idx+1);
			}
		} else {
			// Reached once idx is past the last reward, including when the reward array is empty.
			if (m_end_callback != null) {
				m_end_callback();
			}
		}
	}

	[SerializeField]
	UITexture m_icon_tex;
	[SerializeField]
	UILabel m_name_label;

	rymFX m_fx;
	System.Action m_end_callback;

	int m_idx;
}
