using System;
using System.Collections;
using UnityEngine;

namespace Explore
{
	/// <summary>
	/// 探索ステージ (scene "Explore").
	/// Runs the stage's actions one at a time (Tutorial, Start, Run toward each event of the run,
	/// Treasure, End) and holds what they share: the player model and its walk animation, the event
	/// sequence of the run (kept in ExploreMgr), the talk window, event mark, item panel and the
	/// in/out panels.
	/// </summary>
	public class Explore_StageAction : TSceneBaseBehaviourSingleton<Explore_StageAction>
	{
		//---------------------------------------------------------------------------
		//! メンバ変数.
		//---------------------------------------------------------------------------
		[SerializeField]
		ModelControlBase m_player;                      //! プレイヤーモデル.
		[SerializeField]
		AnimationRateControl m_walk_anim_ctrl;          //! プレイヤー動作アニメーション.
		[SerializeField]
		Explore_InOut[] m_inouts;                       //! IN/OUT演出.
		[SerializeField]
		Explore_GetItemSet m_get_item_set;              //! 取得アイテム一覧.

		/// <summary>イベントUI参照 (会話ウィンドウ).</summary>
		public Explore_NPCMsgWindow m_NPCMsgWindow;
		/// <summary>イベントUI参照 (イベント発見マーク).</summary>
		public Explore_EventMark m_EventMark;

		/// <summary>
		/// One-shot callback of a cut-in or talk window waiting for a tap; the stage's tap runs it
		/// and clears it.
		/// </summary>
		public Action m_EncountCallback;
		/// <summary>タップ時のコールバック (set by the actions).</summary>
		public Action touch_callback;
		/// <summary>シナリオ入力コールバック (set by the actions).</summary>
		public Action scenario_callback;

		private EXPLORE_STAGE_ACTION m_now_action = EXPLORE_STAGE_ACTION.None;
		private Explore_ActionBase m_action;
		private bool m_wait_event_mark;

		//---------------------------------------------------------------------------
		//! プロパティ.
		//---------------------------------------------------------------------------
		public EXPLORE_STAGE_ACTION NowAction
		{
			get { return m_now_action; }
		}

		public AnimationRateControl walk_anim_ctrl
		{
			get { return m_walk_anim_ctrl; }
		}

		// Other names callers use for the same objects.
		public Explore_GetItemSet get_item_set { get { return m_get_item_set; } }

		/// <summary>探索開始時に受け取った探索データ (leader, events, stage).</summary>
		public proto.ExploreStartReceiveData explore_map
		{
			get { return ServiceLocator<ExploreMgr>.Instance.ExecData.enter_data; }
		}

		/// <summary>探索イベント番号 (ExploreMgr's event_count, which GetEventInfo reads).</summary>
		public int event_seq
		{
			get { return ServiceLocator<ExploreMgr>.Instance.ExecData.event_count; }
			set { ServiceLocator<ExploreMgr>.Instance.ExecData.event_count = value; }
		}

		/// <summary>探索イベント情報 (the event at event_seq, null past the last one).</summary>
		public proto.ExploreEventInfo event_info
		{
			get { return ServiceLocator<ExploreMgr>.Instance.GetEventInfo(); }
		}

		/// <summary>現在イベント発生タイプ.</summary>
		public EXPLORE_EVENT_TYPE now_event_type
		{
			get { return GetEventType(event_seq); }
		}

		/// <summary>
		/// 次イベント発生タイプ. While an event's action runs, its own event is still at event_seq
		/// (the action's Exit steps past it), so the next one is the event after it; otherwise it is
		/// the event at event_seq.
		/// </summary>
		public EXPLORE_EVENT_TYPE next_event_type
		{
			get { return GetEventType(m_now_action == EXPLORE_STAGE_ACTION.Treasure ? event_seq + 1 : event_seq); }
		}

		//---------------------------------------------------------------------------
		//! 関数.
		//---------------------------------------------------------------------------

		/// <summary>
		/// TREASUREBOX/TREASUREBOX_RARE for an event with boxes (rare from the first box), SYMBOL for
		/// one with symbols, NONE past the last event.
		/// </summary>
		private EXPLORE_EVENT_TYPE GetEventType(int seq)
		{
			ExploreMgr.ExploreExecuteData data = ServiceLocator<ExploreMgr>.Instance.ExecData;
			if (data.enter_data == null || data.enter_data.events == null || seq < 0 || seq >= data.enter_data.events.Length)
			{
				return EXPLORE_EVENT_TYPE.NONE;
			}
			proto.ExploreEventInfo info = data.enter_data.events[seq];
			if (info == null)
			{
				return EXPLORE_EVENT_TYPE.NONE;
			}
			if (info.treasureboxes != null && info.treasureboxes.Length > 0)
			{
				return info.treasureboxes[0].is_rare != 0 ? EXPLORE_EVENT_TYPE.TREASUREBOX_RARE : EXPLORE_EVENT_TYPE.TREASUREBOX;
			}
			if (info.symbols != null && info.symbols.Length > 0)
			{
				return EXPLORE_EVENT_TYPE.SYMBOL;
			}
			return EXPLORE_EVENT_TYPE.NONE;
		}

		//.-------------------------------------------------------------
		/*!
			\brief	1度だけ.
		*/
		//.-------------------------------------------------------------
		protected override IEnumerator PostStart()
		{
			if (m_player != null)
			{
				m_player.SetExploreEvent();
			}
			if (m_get_item_set != null)
			{
				m_get_item_set.initialize();
			}
			// Every panel starts hidden; the start action brings in the explore UI.
			foreach (IN_OUT_TYPE type in Enum.GetValues(typeof(IN_OUT_TYPE)))
			{
				SetInOutActive(type, false);
			}
			ChangeAction(EXPLORE_STAGE_ACTION.Tutorial);
			yield return null;
		}

		//---------------------------------------------------------------------------
		/*!
			\brief	更新.
		*/
		//---------------------------------------------------------------------------
		protected override void OnUpdate()
		{
			if (m_action != null)
			{
				m_action.Exec();
			}

			// Running toward an event: the event's action begins once the event mark has finished
			// (it hides itself at the end of its animation).
			if (m_wait_event_mark)
			{
				if (m_EventMark == null || !m_EventMark.gameObject.activeSelf)
				{
					m_wait_event_mark = false;
					BeginEvent();
				}
			}
		}

		//---------------------------------------------------------------------------
		/*!
			\brief	画面タップ (NGUI OnClick of the stage's collider).
		*/
		//---------------------------------------------------------------------------
		void OnClick()
		{
			// A waiting cut-in or talk window goes first and is released once; otherwise the
			// action's tap and scenario input callbacks are told.
			if (m_EncountCallback != null)
			{
				Action callback = m_EncountCallback;
				m_EncountCallback = null;
				callback();
				return;
			}
			if (touch_callback != null)
			{
				touch_callback();
			}
			if (scenario_callback != null)
			{
				scenario_callback();
			}
		}

		//---------------------------------------------------------------------------
		/*!
			\brief	アクションの遷移.
		*/
		//---------------------------------------------------------------------------
		public void ChangeAction(EXPLORE_STAGE_ACTION type)
		{
			Explore_ActionBase prev = m_action;
			m_action = null;
			touch_callback = null;
			scenario_callback = null;
			if (prev != null)
			{
				prev.Exit();
			}

			m_now_action = type;
			switch (type)
			{
			case EXPLORE_STAGE_ACTION.Tutorial:
				m_action = new Explore_ScriptTutorial();
				break;
			case EXPLORE_STAGE_ACTION.Start:
				m_action = new Explore_ScriptStart();
				break;
			case EXPLORE_STAGE_ACTION.Treasure:
				m_action = new Explore_ScriptTreasure();
				break;
			case EXPLORE_STAGE_ACTION.Run:
			case EXPLORE_STAGE_ACTION.Dash:
				StartRun(type == EXPLORE_STAGE_ACTION.Dash);
				break;
			case EXPLORE_STAGE_ACTION.End:
				StartEnd();
				break;
			}

			if (m_action != null)
			{
				m_action.Init();
			}
		}

		/// <summary>
		/// The player runs (or dashes) toward the event at event_seq; the event mark plays, and the
		/// event's action begins when it has finished.
		/// </summary>
		private void StartRun(bool is_dash)
		{
			ChangePlayerAnimation(is_dash ? ModelCmnAnimData.ANIMATION_TYPE.dash : ModelCmnAnimData.ANIMATION_TYPE.run, null, null);
			if (m_walk_anim_ctrl != null)
			{
				m_walk_anim_ctrl.ChangeRate(1f, 0f, null);
			}
			if (m_EventMark != null && m_EventMark.CallAnimation())
			{
				m_wait_event_mark = true;
				return;
			}
			BeginEvent();
		}

		/// <summary>
		/// Treasure events play the treasure action. A symbol event has no scene: its rewards are
		/// added and the run goes on to the next event (or ends).
		/// </summary>
		private void BeginEvent()
		{
			switch (now_event_type)
			{
			case EXPLORE_EVENT_TYPE.TREASUREBOX:
			case EXPLORE_EVENT_TYPE.TREASUREBOX_RARE:
				ChangeAction(EXPLORE_STAGE_ACTION.Treasure);
				break;
			case EXPLORE_EVENT_TYPE.SYMBOL:
				foreach (proto.ExploreEventSymbolInfo symbol in event_info.symbols)
				{
					if (symbol.reward == null)
					{
						continue;
					}
					foreach (proto.RewardInfo reward in symbol.reward)
					{
						ServiceLocator<ExploreMgr>.Instance.AddReward(reward);
					}
				}
				++event_seq;
				ChangeAction(now_event_type == EXPLORE_EVENT_TYPE.NONE ? EXPLORE_STAGE_ACTION.End : EXPLORE_STAGE_ACTION.Run);
				break;
			default:
				ChangeAction(EXPLORE_STAGE_ACTION.End);
				break;
			}
		}

		/// <summary>
		/// The player brakes and stands, the explore UI goes out, and the end of the run is sent;
		/// ExploreMgr moves to the result scene on the reply.
		/// </summary>
		private void StartEnd()
		{
			ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.brake, null, () =>
			{
				ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE.stand, null, null);
			});
			ChangeInOut(IN_OUT_TYPE.Explore, IN_OUT_ANIMATION.Out);
			m_now_action = EXPLORE_STAGE_ACTION.Result;
			ServiceLocator<ExploreMgr>.Instance.ExploreEndSend();
		}

		//---------------------------------------------------------------------------
		/*!
			\brief	プレイヤーアニメ.
		*/
		//---------------------------------------------------------------------------
		public ModelCmnAnimData.ANIMATION_TYPE GetPlayerAnimation()
		{
			if (m_player == null)
			{
				return ModelCmnAnimData.ANIMATION_TYPE.none;
			}
			return m_player.nowAnimType;
		}

		/// <summary>
		/// end_func is told whether the motion started (false: it could not, and update_func will not
		/// come); update_func runs when the motion ends. speed is the fade time.
		/// </summary>
		public void ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE type, Action<bool> end_func, Action update_func, float speed = 0f)
		{
			if (m_player == null)
			{
				if (end_func != null)
				{
					end_func(false);
				}
				return;
			}
			m_player.playBaseAnimation(type, end_func, update_func, speed);
		}

		public void StopPlayerAnimation()
		{
			if (m_player != null)
			{
				m_player.StopAnimation();
			}
		}

		/// <summary>アニメーションキーからの切替え (AnimationExploreEventCall); goes to the running action.</summary>
		public void EventChangeAnimation()
		{
			if (m_action != null)
			{
				m_action.EventChangeAnimation();
			}
		}

		//---------------------------------------------------------------------------
		/*!
			\brief	IN/OUT演出.
		*/
		//---------------------------------------------------------------------------
		public void SetInOutActive(IN_OUT_TYPE type, bool act)
		{
			if (m_inouts == null)
			{
				return;
			}
			foreach (Explore_InOut inout in m_inouts)
			{
				if (inout != null && inout.CheckEnable(type))
				{
					inout.gameObject.SetActive(act);
				}
			}
		}

		public void ChangeInOut(IN_OUT_TYPE type, IN_OUT_ANIMATION anim)
		{
			if (m_inouts == null)
			{
				return;
			}
			foreach (Explore_InOut inout in m_inouts)
			{
				if (inout != null)
				{
					inout.ChangeInOut(type, anim);
				}
			}
		}
	}
}
