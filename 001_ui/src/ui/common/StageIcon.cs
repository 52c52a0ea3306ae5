/*
 * List icon for one stage quest. setInfo stores a proto.StageQuestObject and switches the number,
 * boss, extra, surrender, drop-up, chance-time and bar objects by stage type and by released and
 * cleared state. It then loads the first boss's picture through the path from getLoadIconPath.
 * calcIconColor greys the image for uncounted or cleared stages. setScaleLoopAnim starts or stops
 * a pulse animation kept in time with two other loop animations, and onClickIcon reports the stage
 * id to onClickIconFunc subscribers.
 */
using UnityEngine;
using System;


/*
	中規模討伐クエスト選択時のリストアイコン

	StageSelectUI10_10_00　にて使用
*/

namespace ui.common {
	public class StageIcon : IconAsyncImage {

		public event Action<int> onClickIconFunc;               // このアイコンがタップされた時に呼ばれる処理

		private proto.StageQuestObject m_info;
		private int m_pict_id = 0;
		private bool m_scale_loop_anim = false;
		[SerializeField]
		protected UnityEngine.GameObject m_stage_icon;
		[SerializeField]
		protected NumberTipSpriteLong m_stage_no;
		[SerializeField]
		protected UnityEngine.GameObject m_boss_icon;
		[SerializeField]
		protected UnityEngine.GameObject m_extra_icon;
		[SerializeField]
		protected UnityEngine.GameObject m_surrender_icon;
		[SerializeField]
		protected UnityEngine.GameObject m_drop_up_icon;
		[SerializeField]
		protected UnityEngine.GameObject m_chance_time_icon;
		[SerializeField]
		protected UnityEngine.GameObject m_suppression_bar_root;
		[SerializeField]
		protected BarBase m_suppression_bar;
		[SerializeField]
		protected Animation m_icon_animation;
		[SerializeField]
		protected UI_Animation m_ct_loop_animation;
		[SerializeField]
		protected UI_Animation m_du_loop_animation;
		[SerializeField]
		protected UnityEngine.Color m_normal_color = UnityEngine.Color.white;
		[SerializeField]
		protected UnityEngine.Color m_surrender_color = UnityEngine.Color.gray;
		private int m_size = 20;  //リソース固定なので縮小されても対応不能

		public void setInfo(proto.StageQuestObject stage)
		{
			//ExtraStageGaugeTween中に変更され値もアニメに上書きされるので強制的に値とアニメを戻しておく
			m_suppression_bar.initialize();
			_setInfo(stage);
		}

		public void setImage(int PictId)
		{
			// Replaces the boss picture chosen in _setInfo until the next setInfo call.
			m_pict_id = PictId;
			setImage();
		}

		public void calcIconColor(bool isCount)
		{
			// isCount false greys the icon; a stored stage whose first boss HP is at or below 0,
			// or whose clear flag is set, is greyed even when isCount is true.
			UnityEngine.Color bacCol = m_normal_color;
			if(isCount == false){
				bacCol = m_surrender_color;
			}

			//Xml側の判定でまだHP0表示をしていない場合にクリア出来てない誤判定がるので強制で0表示を追加
			//MLXML-V6想定、V5対応は別途
			if(m_info != null){
				if(m_info.raid_boss[0].hp_rate <= 0 || m_info.is_clear_done != 0){
					bacCol = m_surrender_color;
				}
			}

			m_img.color = bacCol;
		}

		public void setScaleLoopAnim(bool isAnim)
		{
			m_scale_loop_anim = isAnim ;
			// Stopping is done by playing the stop clip, not by stopping the component.
			m_icon_animation.Play(isAnim ? "Cmn_Scale_Loop_00" : "Cmn_Scale_Loop_Stop");
			//ずれるのを阻止する
			if(isAnim)
			{
				var ani1 = m_icon_animation["Cmn_Scale_Loop_00"];
				var ani2 = m_ct_loop_animation.animation_state;
				var ani3 = m_du_loop_animation.animation_state;
				// Chained assignment runs right to left, so m_du_loop_animation's time is copied
				// into both the scale clip and m_ct_loop_animation's state.
				ani1.time = ani2.time = ani3.time;
			}
		}
		public void setScaleLoopAnim()
		{
			// Replays the state stored by the last setScaleLoopAnim(bool) call.
			setScaleLoopAnim(this.m_scale_loop_anim);
		}

		protected virtual void _setInfo(proto.StageQuestObject stage)
		{
			m_info = stage;
			// The picture comes only from the first boss of the first raid boss group, so both
			// arrays must be non-empty.
			m_pict_id = m_info.raid_boss[0].boss_group.bosses[0].pictid;

			// 表示非表示切り替え
			m_stage_icon.SetActive( ( (m_info.stage_type <= Const.STAGE_QUEST_TYPE_IDX_MAX) && m_info.isRelease() && (m_info.isClear() == false) ) );
			// Each marker needs a released, uncleared stage; the number marker takes any
			// stage_type up to STAGE_QUEST_TYPE_IDX_MAX, while the boss and extra markers need
			// their exact type.
			m_boss_icon.SetActive( ( (m_info.stage_type == Const.STAGE_QUEST_TYPE_BOSS) && m_info.isRelease() && (m_info.isClear() == false) ) );
			m_extra_icon.SetActive( ( (m_info.stage_type == Const.STAGE_QUEST_TYPE_EXTRA) && m_info.isRelease() && (m_info.isClear() == false) ) );

			// ステージ番号設定
			if(m_stage_icon.activeSelf == true){

				// stage_type is shown as the number, so type 3 shows 3.
				m_stage_no.num = m_info.stage_type;
			}

			// Cleared stages show drop-up and surrender and hide the bar; released, uncleared
			// stages show the bar; locked stages hide all of these, chance time included.
			if(m_info.isClear() == true)
			{
				m_suppression_bar_root.SetActive(false);
				m_chance_time_icon.SetActive(m_info.is_chance_time != 0);

				m_drop_up_icon.SetActive(true);
				m_surrender_icon.SetActive(true);
			}
			else if(m_info.isRelease())
			{
				m_suppression_bar_root.SetActive(true);
				// hp_rate is divided by 10 for the bar, so 7 gives 0.7.
				float percentage = (m_info.raid_boss[0].hp_rate <= 0) ? 0.0f : ((float)m_info.raid_boss[0].hp_rate / 10.0f);
				m_suppression_bar.setValue(percentage);
				m_chance_time_icon.SetActive(m_info.is_chance_time != 0);

				m_drop_up_icon.SetActive(false);
				m_surrender_icon.SetActive(false);
			}
			else{
				m_suppression_bar_root.SetActive(false);
				m_chance_time_icon.SetActive(false);

				m_drop_up_icon.SetActive(false);
				m_surrender_icon.SetActive(false);
			}

			// 画像設定
			setImage();
		}

		protected override string getLoadIconPath()
		{
			// The path changes only with m_pict_id, since the size and the flag are fixed.
			return TextureMgr.getCardIconPictIDName(m_pict_id, m_size, false);
		}

		private void onClickIcon()
		{
			if(onClickIconFunc != null){
				// setInfo must have run first so that m_info is set; subscribers receive its
				// stageid.
				onClickIconFunc(m_info.stageid);
			}
		}
	}
}
