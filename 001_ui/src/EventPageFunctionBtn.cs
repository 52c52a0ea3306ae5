/*
 * Fills up to four event page buttons from the current event's button list, hides unused slots and
 * spreads 1 to 3 visible buttons across fixed x positions. Each FunctionBtn holds a sprite, two
 * badges and the command string it runs on click.
 */
using UnityEngine;

public class EventPageFunctionBtn : UI_InOutObject
{
	private const int BTN_NUM = 4;

	[System.Serializable]
	public class FunctionBtn
	{
		[SerializeField] private GameObject	mainObj;
		[SerializeField] private UISprite	btnSprite;
		[SerializeField] private GameObject	popNew;
		[SerializeField] private GameObject popNum;
		[SerializeField] private UILabel	popNumLabel;

		private string clickCommand;

		public bool IsActive
		{
			get
			{
				return mainObj.activeSelf;
			}
		}

		public void Hide() 
		{
			mainObj.SetActive(false);
		}

		public void SetBtnPosition(float x) 
		{
			Vector3 pos = mainObj.transform.localPosition;
			pos.x = x;
			mainObj.transform.localPosition = pos;
		}

		public void SetBtn(proto.EventButtonInfo info)
		{
			int pictid = info.pictid;
			// A picture id of 0 falls back to the default picture for the button type.
			if(pictid == 0)
			{
				pictid = TSingleton<Event2DefPictDataContainer>.Instance.getPictID(info.type);
			}
			SetBtnTex(pictid);
			SetBtnPop(info.type, info.is_new == 1);
			SetClickCommand(info.moveto);
		}

		public void SetBtnTex(int pictId) 
		{
			// Ids of 0 or below hide the sprite; the name pads to five digits, so 12 gives
			// eventpage_btn_00012.
			btnSprite.enabled = 0 < pictId;
			btnSprite.spriteName = string.Format("eventpage_btn_{0:d5}", pictId);
		}

		public void SetBtnPop(EVENT_BUTTON_TYPE type, bool is_new) 
		{
			proto.HomeNotificationInfo homeInfo = TSingleton<GameMgr>.Instance.NotificationInfo;
			popNew.SetActive(is_new);
			// The number badge is used only by MISSION buttons and shows when the unclaimed count
			// is above 0.
			switch (type)
			{
				case EVENT_BUTTON_TYPE.MISSION:
				{
					popNum.SetActive(0 < homeInfo.mission_clear_receive);
					popNumLabel.text = homeInfo.mission_clear_receive.ToString();
				}
				break;

				default:
				{
					popNum.SetActive(false);
				}
				break;
			}
		}

		public void SetClickCommand(string command) 
		{
			this.clickCommand = command;
		}

		public void OnClick() 
		{ 
			// Runs the stored command; team battle results also set the event page focus flag.
			switch(CommandExecutor.ExecCommand(this.clickCommand, true))
			{
				///ここに入るコマンドは呼ばれた際に、フォーカスを飛ばしておきたいコマンド
				case CommandExecutor.TYPE.TEAM_BATTLE:
				case CommandExecutor.TYPE.TEAM_BATTLE_JOIN:
				case CommandExecutor.TYPE.TEAM_BATTLE_ONE:
					TSingleton<EventPageMgr>.Instance.SetFocusFlg();
				break;

				default:
					///ここには何もいれない
				break;
			}
		}
	}

	[SerializeField] private FunctionBtn[] functionBtn = new FunctionBtn[BTN_NUM];

	public void Initialize()
	{
		int activeSlot = 0;
		for (int i = 0; i < BTN_NUM; ++i)
		{
			if(TSingleton<EventPageMgr>.Instance.EventShowData.buttons != null && i < TSingleton<EventPageMgr>.Instance.EventShowData.buttons.Length)
			{
				proto.EventButtonInfo buttonInfo = TSingleton<EventPageMgr>.Instance.EventShowData.buttons[i];
				functionBtn[i].SetBtn(buttonInfo);
				activeSlot++;
			}
			else
			{
				functionBtn[i].Hide();
			}
		}
		// Positions change only for 1 to 3 buttons; with 0 or 4 the layout stays as built.
		if(0 < activeSlot && activeSlot < BTN_NUM)
		{
			// Row activeSlot - 1 holds the x positions for that many buttons, so two buttons go to
			// -280 and -180.
			float[,] defaultPosX = new float[,]{{-230.0f, 0.0f, 0.0f}, {-280.0f, -180.0f, 0.0f}, {-330.0f, -230.0f, -130.0f} };
			int pointer = 0;
			for(int i = 0; i < BTN_NUM; ++i)
			{
				// Buttons whose root object is active are placed in index order, and the loop ends
				// once all activeSlot positions are used.
				if(functionBtn[i].IsActive)
				{
					functionBtn[i].SetBtnPosition(defaultPosX[activeSlot - 1, pointer]);
					pointer++;
					if (activeSlot == pointer)
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each click handler forwards to the button at the matching index, 0 to 3.
	/// </summary>
	private void OnClickFunction01()
	{
		functionBtn[0].OnClick();
	}

	private void OnClickFunction02()
	{
		functionBtn[1].OnClick();
	}

	private void OnClickFunction03()
	{
		functionBtn[2].OnClick();
	}

	private void OnClickFunction04()
	{
		functionBtn[3].OnClick();
	}
}
