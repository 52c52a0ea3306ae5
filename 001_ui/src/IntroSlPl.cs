/*
 * Runs the intro scene where the player picks one of four selectable types and enters a name to
 * create a user. PreStart wires the name input window, and PostStart loads the background, binds
 * battle-voice banks chosen by the sound download mode, and starts an asynchronous model load for
 * each selectable type. Once every load has reported, the title and character buttons open.
 * OnSelect, OnBack and OnDecision move between the TOP, SELECT and NAME steps, with m_send_data
 * carrying the chosen type into the request sent after name entry. OnUserCreate then ends the flow
 * or shows an error, and OnDestroy releases the loaders and unbinds the banks.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class IntroSlPl : TSceneBaseBehaviourSingleton<IntroSlPl>
{
    /// <summary>
    /// Count of selectable types; it sizes both the button and model arrays and is the number of
    /// load callbacks that must arrive before the selection screen opens.
    /// </summary>
    private static int SELECT_ARTHUR_NUM = 4;

    [SerializeField]
    private IntroSlPlInfoChr m_select_chr;
    [SerializeField]
    private IntroSlPlInfo m_select_info;
    [SerializeField]
    private IntroSlPlSideBtn m_side_btn;
    [SerializeField]
    private IntroSlPlBackBtn m_back_btn;
    [SerializeField]
    private IntroSlPlChr[] m_chr = new IntroSlPlChr[SELECT_ARTHUR_NUM];
    [SerializeField]
    private UI_InOutObject m_title;
    [SerializeField]
    private UILabel m_title_lbl;
    [SerializeField]
    private ui.cmn.CmnInputWindow m_input_name_window;
    [SerializeField]
    private GameObject m_wait_msg_obj;

    /// <summary>
    /// Kept so OnDestroy can unbind exactly the banks bound in PostStart.
    /// </summary>
    private List<string> m_bind_cpk_list;

    /// <summary>
    /// Indexed by (int)type - 1, so slot 0 holds the type whose value is 1; a slot stays null if
    /// that model failed to load.
    /// </summary>
    private battle.CharaModel[] m_arthur_model = new battle.CharaModel[SELECT_ARTHUR_NUM];
    /// <summary>
    /// Counts callbacks, not successes, so a failed load still lets the screen open.
    /// </summary>
    private int m_arthur_model_load_count;
    private STEP m_step;
    /// <summary>
    /// arthur_type is 0 until the first selection, which OnSelect treats as nothing chosen yet;
    /// name is filled only at submission.
    /// </summary>
    private proto.UserCreateSendData m_send_data = new proto.UserCreateSendData();

    private enum STEP
    {
        TOP,
        SELECT,
        NAME,
        END,
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator PreStart()
    {
        m_title_lbl.text = StrTable.format(StrTable.MAIN_ID.INTRO, 100);
        m_input_name_window.SetBodyText(StrTable.getString(102, 0, 1));
        m_input_name_window.SetCenterButtonText(StrTable.getString(102, 0, 2));
        m_input_name_window.OnCenterButtonFunc += OnNameInput;
        // Backing out of name entry reopens the title and re-enters SELECT with the type already
        // stored, so the same model and panels reappear.
        m_input_name_window.notifyBackFunc += () =>
        {
            m_title.Open(null);
            OnSelect((ARTHUR_TYPE)m_send_data.arthur_type);
        };
        m_input_name_window.gameObject.SetActive(false);
        m_wait_msg_obj.SetActive(false);

        yield return null;
    }

    protected override IEnumerator PostStart()
    {
        TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Intro00", "Bg_IntroSlPl00/Bg_IntroSlPl00", this);
       
        // ALL binds the FULL and NONE battle-voice lists; EASY and any other mode bind the EASY
        // battle-voice list plus the NONE easy-battle-voice list.
        switch (ServiceLocator<SoundMgr>.instance.downloadMode)
        {
            case SoundMgr.DOWNLOAD_SOUND_MODE.ALL:
                m_bind_cpk_list = CPKMgr.instance.getCpkFileNameList(CPK_FILE_TYPE.BATTLE_VOICE, DOWNLOAD_TYPE.FULL);
                m_bind_cpk_list.AddRange(CPKMgr.instance.getCpkFileNameList(CPK_FILE_TYPE.BATTLE_VOICE, DOWNLOAD_TYPE.NONE));
                break;

            case SoundMgr.DOWNLOAD_SOUND_MODE.EASY:
            default:
                m_bind_cpk_list = CPKMgr.instance.getCpkFileNameList(CPK_FILE_TYPE.BATTLE_VOICE, DOWNLOAD_TYPE.EASY);
                m_bind_cpk_list.AddRange(CPKMgr.instance.getCpkFileNameList(CPK_FILE_TYPE.EASY_BATTLE_VOICE, DOWNLOAD_TYPE.NONE));
                break;
        }

        ServiceLocator<SoundMgr>.instance.bindCpks(m_bind_cpk_list);
       
        // モデルの生成
        for (ARTHUR_TYPE arthur = ARTHUR_TYPE.MERCENARY; (int)arthur <= SELECT_ARTHUR_NUM; arthur++)
        {
            // The loop runs from MERCENARY while the value is at most SELECT_ARTHUR_NUM, which
            // relies on the selectable types being numbered 1 to 4 so that OnLoadModel's index
            // stays within 0 to 3.
            LoadModel(arthur);
        }

        yield return null;
    }
   
    protected void LoadModel(ARTHUR_TYPE a)
    {
        // Copied into a local so each callback keeps the type it was started for.
        ARTHUR_TYPE arthur = a;
        chr.ChrLoader.Instance.LoadPlayerModelAsync(arthur, -1, (chara_model) =>
        {
            if (chara_model == null)
            {
                OnLoadModel(null, arthur);
            }
            else
            {
                // OnLoadModel for a successful load waits for the attached items, while the search
                // below runs at once and hides only the first child named "s_051".
                chara_model.LoadAttachItem(battle.CharaModel.SettingType.Battle, () => OnLoadModel(chara_model, arthur));

                // Hackだが必要なのでしょうがない
                foreach (Transform t in chara_model.ModelTransform.GetComponentsInChildren<Transform>())
                {
                    if (t.name == "s_051")
                    {
                        t.gameObject.SetActive(false);
                        break;
                    }
                }
            }
        });
    }

	protected override void OnDestroy()
	{
		// Each manager is checked for null before release, so teardown still works if a service is
		// already gone.
		if (chr.ChrLoader.instance != null)
		{
			chr.ChrLoader.instance.Release();
		}

		if (battle.MapLoader.instance != null)
		{
			battle.MapLoader.instance.Release();
		}

		if (ServiceLocator<SoundMgr>.instance != null)
        {
            foreach (string cpk_paasd in m_bind_cpk_list)
            {
                ServiceLocator<SoundMgr>.instance.unbindCpk(cpk_paasd);
            }
        }

        base.OnDestroy();
	}

    protected override void OnUpdate()
    {

        IntroMgr intro_mgr = ServiceLocator<IntroMgr>.instance;

        // The wait message is only shown while IntroMgr is in INTRO_USERCREATE and reports a
        // connection in progress.
        if (intro_mgr != null && intro_mgr.step == IntroMgr.STEP.INTRO_USERCREATE)
        {
            m_wait_msg_obj.SetActive(intro_mgr.isConnecting);
        }
        else
        {
            m_wait_msg_obj.SetActive(false);
        }
    }

    public override void notifyBack()
    {
        // The hardware back button only acts on the detail screen; in TOP, NAME and END it is
        // ignored.
        if (m_step == STEP.SELECT)
        {
            Sound.onShotSE(Sound.SE_ID.BUTTON_CANCEL00);
            OnBack();
        }
    }

    void OnLoadModel(battle.CharaModel chara_model, ARTHUR_TYPE arthur)
    {
        // A null model is stored as well, so later lookups must check for null.
        m_arthur_model[(int)arthur - 1] = chara_model;

        if (chara_model != null)
        {
            // Models stay hidden until OnSelect shows the chosen one.
            chara_model.ModelObject.SetActive(false);
        }

        m_arthur_model_load_count++;
        // Opening waits for all four callbacks, in whatever order they arrive.
        if (m_arthur_model_load_count == SELECT_ARTHUR_NUM)
        {
            m_title.Open(null);

            foreach (IntroSlPlChr chr in m_chr)
            {
                chr.Open(null);
            }
        }
    }

    public void OnSelect(ARTHUR_TYPE arthur)
    {
        m_step = STEP.SELECT;
        ScreenEffectMgr.instance.createWall();
        // Hides the previously shown model first, so at most one model is visible even when
        // switching directly between types.
        if (m_send_data.arthur_type != 0)
        {
            battle.CharaModel model = m_arthur_model[m_send_data.arthur_type - 1];

            if (model != null)
            {
                model.ModelObject.SetActive(false);
            }
        }

        foreach (IntroSlPlChr chr in m_chr)
        {
            chr.Close(null);
        }

        m_select_chr.Open(null);
        m_select_chr.SetArthur(arthur);

        m_select_info.Open(null);
        m_select_info.SetArthur(arthur);

        m_side_btn.Open(null);
        m_side_btn.SetArthur(arthur);

        // The wall created above is cleared only when the back button finishes opening, so these
        // calls must stay paired.
        m_back_btn.Open(() =>
        {
            ScreenEffectMgr.instance.clearCreateWall();
        });
        m_send_data.arthur_type = (sbyte)arthur;

        if (m_send_data.arthur_type != 0)
        {
            battle.CharaModel model = m_arthur_model[m_send_data.arthur_type - 1];

            if (model != null)
            {
                model.ModelObject.SetActive(true);
                model.Control.playWaitAnimation();
            }
        }
    }

    public void OnBack()
    {
        m_step = STEP.TOP;
        // As in OnSelect, the wall lasts until the back button's close completes.
        ScreenEffectMgr.instance.createWall();
        m_select_chr.Close(null);
        m_select_info.Close(null);
        m_side_btn.Close(null);
        m_back_btn.Close(() =>
        {
            ScreenEffectMgr.instance.clearCreateWall();
        });

        foreach (IntroSlPlChr chr in m_chr)
        {
            chr.Open(null);
        }
    }

    public void OnDecision()
    {
        m_step = STEP.NAME;

        // Unlike OnSelect and OnBack, this path checks ScreenEffectMgr for null before using it.
        if (ScreenEffectMgr.instance != null)
        {
            ScreenEffectMgr.instance.createWall();
        }

        m_title.Close();
        m_select_chr.Close(null);
        m_select_info.Close(null);
        m_side_btn.Close(null);
        m_back_btn.Close(() =>
        {
            if (ScreenEffectMgr.instance != null)
            {
                ScreenEffectMgr.instance.clearCreateWall();
            }

            // The window is activated and opened only after the detail panels have closed, so the
            // two never overlap.
            m_input_name_window.gameObject.SetActive(true);
            m_input_name_window.Open();
        });
    }

    void OnNameInput(string str)
    {
        m_input_name_window.Close();
        m_send_data.name = str;

        // The reply arrives through OnUserCreate.
        proto_cl.ProtoMgr.instance.UserCreateSend(m_send_data);
    }

    public void OnUserCreate(proto.UserCreateReceiveData receive_data, proto.CommonReceiveData common)
    {
        if (common.res_code == 0)
        {
            // 成功
            m_step = STEP.END;
            ServiceLocator<IntroMgr>.Instance.onDecideArthur();
        }
        else
        {
            bool goto_title;

            // Name errors (NG word, too long, too short) let the player retry; any other code
            // sends the player back to the title after the dialog closes.
            switch ((SV_ERR)common.res_code)
            {
                case SV_ERR.USER_NAME_NGWORD:
                case SV_ERR.USER_NAME_TOOLONG:
                case SV_ERR.USER_NAME_TOOSHORT:
                    goto_title = false;
                    break;

                default:
                    goto_title = true;
                    break;
            }

            // エラーのUIを開く
            DialogMgr.instance.openErrorDialog(ref common, (callback_obj) =>
            {
                DialogMgr.instance.onErrorDialogClose(callback_obj);
                if (goto_title)
                {
                    DialogMgr.instance.onErrorDialogGotoTitle(null);
                }
                else
                {
                    // Reopens the existing input window without resetting m_step, which is still
                    // NAME.
                    m_input_name_window.Open();
                }
            });
        }
    }
}
