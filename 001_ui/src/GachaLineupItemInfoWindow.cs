/*
 * Shows a lineup reward's name, description and icon in a window, with an extra sphere panel for
 * sphere rewards. open stores a finish callback, fills the labels and icon, then opens the window.
 * The back button routes through onCloseButton, which closes the window and runs the callback
 * once.
 */
using UnityEngine;

/// <summary>
/// ガチャ限定アイテム情報ウィンドウ
/// </summary>
public class GachaLineupItemInfoWindow : ui.cmn.CmnWindowBase
{
	//-- Field --
	[SerializeField]
	protected GameObject	m_scale_obj;
	[SerializeField]
	protected UILabel		m_name_label;
	[SerializeField]
	protected UILabel		m_text_label;
	
	//リワードアイコン表示
	[SerializeField]
	protected ui.common.RewardIcon	m_reward_icon;

	//球体
	[System.Serializable]
	public class Sphere
	{
		public GameObject gameobject;
		public UISprite[] equip_job_icons;
		public UILabel cost_label;

		//-- Public Method --

		//表示変更
		public void setVisible(bool visible)
		{
			gameobject.SetActive(visible);
		}

		//データ設定
		public void setData(SphrCsvData csv_data, SkillCsvData skill_csv_data)
		{
			//表示上限
			this.setVisible(csv_data != null && skill_csv_data != null);

			// activeSelf reflects the setVisible call just above, so csv_data and skill_csv_data
			// are both non-null inside this block.
			if (gameobject.activeSelf)
			{
				for (int i = 0; i < equip_job_icons.Length; ++i)
				{
					var s = equip_job_icons[i].spriteName;
					// Replaces the last two characters of each sprite name with 01 or 00 taken
					// from is_equip_limit[i]; a name ending in 00 becomes one ending in 01 when
					// that flag is true. is_equip_limit needs at least as many entries as there
					// are icons.
					equip_job_icons[i].spriteName = string.Format("{0}{1:D2}", s.Substring(0, s.Length - 2), csv_data.is_equip_limit[i] ? 1 : 0);
				}

				cost_label.text = skill_csv_data.cost.ToString();
			}
		}
	}

	//球体
	[SerializeField]
	protected Sphere m_sphere;

	private System.Action callbackFinish;

	//-- Event --
	//戻るボタン通知
	protected override void DoNotifyBack()
	{
		base.DoNotifyBack();

		onCloseButton();
	}

	//-- Public Method --

	//開く
	public void open(proto.RewardInfo info, System.Action callbackFinish = null)
	{
		this.callbackFinish = callbackFinish;

		gameObject.SetActive(true);
		this.m_scale_obj.SetActive(true);


		//球体
		if (info.type == (int)REWARD_TYPE.SPHR)
		{
			SphrCsvData csv_data = TSingleton<SphrContainer>.Instance.getData(info.reward_typeid);
			SkillCsvData skill_csv_data = csv_data == null ? null : TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(csv_data.skill_id); //精霊球のパッシブスキル

			m_sphere.setData(csv_data, skill_csv_data);
		}
		else
		{
			m_sphere.setVisible(false);	
		}

		//名前・説明
		m_name_label.text = Reward.getName(info, m_name_label);
		m_text_label.text = Reward.getDescription(info);

		//アイコンデータだけ作る
		m_reward_icon.setReward(info, false, false);

		//最後にスケーリングしていないオブジェクトを表示しないようにする
		m_scale_obj.SetActive(false);
		this.Open();
	}

	//-- Private Method --

	//閉じるボタン
	private void onCloseButton()
	{
		this.Close();
		if (this.callbackFinish != null)
		{
			this.callbackFinish();
		}
		// Cleared after the call, so a second close runs nothing.
		this.callbackFinish = null;
	}
}
