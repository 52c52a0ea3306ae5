/*
 * Size-10 sphere icon that fills its name, lock, new badge, rarity stars, over-power marks, frame,
 * attribute and skill-kind sprites from sphere data. It overrides the SphereImage hooks for the
 * loading display, the post-load display and data assignment. The main image and its background
 * are hidden while loading and shown again afterwards. Several widgets are null-checked, so a
 * prefab may leave them unassigned.
 */
using UnityEngine;
using proto;
using ui.sphrinfo;

namespace ui.common
{
	public class Sphere10_00 : SphereImage
	{
		[SerializeField] private UILabel m_name_label;
		[SerializeField] private RaritySprite raritySprite;
		[SerializeField] private UISprite attrSprite;
		[SerializeField] private UISprite skillKindSprite;
		[SerializeField] private GameObject lockObj;
		[SerializeField] private SphrInfoOverPower overPower;
		[SerializeField] private UISprite rarityFrameSprite;
		[SerializeField] private UISprite rarityLineSprite;
		[SerializeField] private GameObject newIcon;
		[SerializeField] private GameObject newIconForCardInfoWindow;
		private bool gno;

		public bool isChalice
		{
			get { return gno; }
			set { gno = value; }
		}

		private void Awake()
		{
			// The same value 10 is also passed to the TextureMgr name lookups in _setData.
			initialize(10);
		}

		/// <summary>
		/// 更新前の初期化
		/// </summary>
		/// <param name="viewID">表示エリアID</param>
		/// <returns>表示データが有効か否か</returns>
		public override bool initialize(int viewID)
		{
			base.initialize(viewID);
			// Resets the per-data state so a reused icon shows no chalice flag, badge or lock
			// until new data arrives.
			isChalice = false;
			setNewIconVisible(false);
			setVisibleLock(false);
			return true;
		}

		/// <summary>
		/// ローディング用のトランスフォームを上書き
		/// </summary>
		public void overwriteLoadingLink(Transform link)
		{
			m_loading_obj_link = link;
		}

		/// <summary>
		/// 名前表示
		/// </summary>
		public void setName(string name)
		{
			m_name_label.text = name;
		}

		/// <summary>
		/// ロックのOn/Off設定
		/// </summary>
		/// <param name="key_visible">ロックのオン/オフ</param>
		public void setVisibleLock(bool key_visible)
		{
			if (lockObj != null)
			{
				lockObj.SetActive(key_visible);
			}
		}

		/// <summary>
		/// Newアイコンの表示・非表示
		/// </summary>
		public void setNewIconVisible(bool is_visible)
		{
			newIcon.SetActive(is_visible);
			// Each badge setter hides the other badge, so at most one of the two is visible.
			newIconForCardInfoWindow.SetActive(false);
		}

		/// <summary>
		/// アルカナスフィア情報ウィンドウ用New表示
		/// </summary>
		public void setNewIconVisibleForSohrInfo(bool is_visible)
		{
			newIconForCardInfoWindow.SetActive(is_visible);
			newIcon.SetActive(false);
		}

		/// <summary>
		/// 画像ロードの表示
		/// </summary>
		protected override void setLoadingDisplay()
		{
			//読み込み中は画像を非表示
			m_img.gameObject.SetActive(false);
			m_bg_img.gameObject.SetActive(false);
			base.setLoadingDisplay();
		}

		/// <summary>
		/// アイコンロード後の処理
		/// </summary>
		protected override void postLoadIcon()
		{
			base.postLoadIcon();
			//アイコンを表示
			m_img.gameObject.SetActive(true);
			m_bg_img.gameObject.SetActive(true);
		}

		/// <summary>
		/// 参照するデータを設定
		/// </summary>
		protected override bool _setDataFromInfo(SphrInfo info)
		{
			bool changed = base._setDataFromInfo(info);
			if (!changed)
				return false;

			// The lock comes from the owned-sphere info and is refreshed only when the base
			// reports a change.
			setVisibleLock(m_info.is_lock != 0);

			return true;
		}

		/// <summary>
		/// データからステータス部分を設定
		/// </summary>
		/// <param name="data">参照するデータ</param>
		protected override void _setData(SphrCsvData data)
		{
			base._setData(data);
			if (data == null)
				return;

			// Must come before the rarity block, which reads gno to show stars only for chalices.
			isChalice = data.type == SPHR_TYPE.CHALICE;

			setName(data.name);

			//レアリティは聖杯の場合のみ表示
			if (raritySprite != null)
			{
				raritySprite.gameObject.SetActive(gno);
				// The stars are filled even while hidden, so they are ready if the object is shown
				// later.
				raritySprite.setSphrRarity(data.id, data.rarity);
			}

			if (overPower != null)
			{
				// Passed to SphrInfoOverPower as a sprite name pattern with two two-digit fields.
				overPower.set(data, "Sphere10_Plus{0:d2}_{1:d2}");
			}

			//レアリティフレームアイコン
			if (rarityFrameSprite != null)
			{
				rarityFrameSprite.spriteName = TextureMgr.getSphereFrameIconName(data.type, (RARITY)data.rarity, 10);
			}

			//レアリティフレームの線アイコン
			if (rarityLineSprite != null)
			{
				rarityLineSprite.spriteName = TextureMgr.getSpherePlusBaseIconName(data.type, (RARITY)data.rarity, 10);
			}

			// 属性
			SkillCsvData skill_data = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(data.skill_id);
			// Both the attribute and the skill kind come from the player skill linked by the
			// sphere's skill_id.
			if (attrSprite != null)
			{
				attrSprite.spriteName = TextureMgr.getEmblemIconName(skill_data.attr, 10);
			}

			// スキル種別
			if (skillKindSprite != null)
			{
				skillKindSprite.spriteName = TextureMgr.getSkillKindIconName(skill_data.kind, 10);
			}
		}
	}
}
