/*
 * Tracks which tutorials have run as bits produced by Global.convValuesToFlags, starts tutorial
 * scripts and sends the bits to the server. initialize seeds the bits from PlayerPrefs when a
 * saved value exists. runScript loads the script file picked by the flag, marks the tutorial
 * finished as soon as it starts, and sends the updated bits. The saved PlayerPrefs copy is deleted
 * once the server's reply arrives through OnSendFlagReceive.
 */
using UnityEngine;
using System;
using tutorial;

namespace tutorial
{
	public class TutorialMgr : TSingleton<TutorialMgr>
	{
		uint tutorialFlag;

		//	チュートリアルスクリプトファイル名
		static string[] scriptFileNames = 
		{
			"exp_fusion/exp_fusion"
			,"exp_fusion/base_select"
			,"exp_fusion/material_select"
			,"evo_fusion/evo_fusion"
			,"deck_edit/deck_edit"
			,"team_battle/stage_select"
			,"team_battle/floor_select"
			,"team_battle/deck_select"
			,"team_battle/partner_select"
			,"team_battle/host"
			,"team_battle/member_deck_select"
			,"team_battle/member"
			,"explore/explore"
			,"card_inve/card_inve"
			,"stage_quest/map"
			,"stage_quest/detail"
			,"tower_quest/tower_entry"
		};

		TUTORIAL_FLAG current_tutorial;

		static readonly string TutorialFlagKey = "TutorialFlag";
		static readonly string ScriptPath = "script/tutorial/";
		/// <summary>
		/// Counts started scripts whose end callback has not yet run.
		/// </summary>
		int scriptCnt = 0;
		public uint flag { get { return this.tutorialFlag; } set { this.tutorialFlag = value; } }
		public TUTORIAL_FLAG current { get { return current_tutorial; } private set { current_tutorial = value; } }
		public bool isRunning { get { return 0 < this.scriptCnt; } }

		public bool initialize()
		{
			if (HasPlayerPrefs())
			{
				//	チュートリアルフラグの取得
				this.tutorialFlag = (uint)PlayerPrefs.GetInt(TutorialFlagKey, 0);
			}

			//	テキスト情報の生成
			if (!TSingleton<TutorialTextContainer>.instance.initialize(null))
			{
				return false;
			}

			return true;
		}

		public bool isFinished(TUTORIAL_FLAG flag)
		{
			return 0 != (this.tutorialFlag & Global.convValuesToFlags(flag));
		}

		public Scriptor runScript(TUTORIAL_FLAG flag)
		{
			return runScript(flag, null);
		}
		public Scriptor runScript(TUTORIAL_FLAG flag, ScriptorBase.EndFunc end_callback)
		{
			// A finished tutorial is never replayed: callers get null, and end_callback is not
			// invoked.
			if (isFinished(flag))
			{
				Dbg.Log("チュートリアル実行済み");
				return null;
			}

			Scriptor script = TSingleton<ScriptorMgr>.instance.createScriptor<Scriptor>(Enum.GetName(typeof(TUTORIAL_FLAG), flag));
			if (!script.loadCSV(ScriptPath+scriptFileNames[(int)flag], null))
			{
				Dbg.LogError("script load error! : "+ScriptPath+scriptFileNames[(int)flag]);
				return null;
			}

			current = flag;
			scriptCnt++;

			script.start(true,
				(ScriptorBase script_end) =>
				{
					scriptCnt--;
					if (end_callback != null) end_callback(script_end);
				}
			);

			// The bit is set right after start rather than at script end, so a tutorial cut off
			// midway still counts as finished.
			this.tutorialFlag |= Global.convValuesToFlags(flag);

			SendFlag();

			return script;
		}

		public void SendFlag()
		{
			proto.SetTutorialFlagSendData send_data = new proto.SetTutorialFlagSendData();
			send_data.flag = this.tutorialFlag;
			proto_cl.ProtoMgr.instance.SetTutorialFlagSend(send_data);
		}

		public void OnSendFlagReceive()
		{
			if (HasPlayerPrefs()) DeletePlayerPrefs();
		}

		public void DeletePlayerPrefs()
		{
			PlayerPrefs.DeleteKey(TutorialFlagKey);
			PlayerPrefs.Save();
		}

		public bool HasPlayerPrefs()
		{
			return PlayerPrefs.HasKey(TutorialFlagKey);
		}
	}
}
