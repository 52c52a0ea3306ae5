/*
 * A picker list of team members whose items share a display mode cycled through the Display
 * values. The mode is restored in Awake from PlayerPrefs, defaulting from isRookie, and saved on
 * Close, which OnDestroy also calls. onPressItem records the pressed index and position. Update
 * then cancels the press when input is released or moves more than 10 units away. While the
 * pointer is still within that distance, an InputMgr drag opens the partner's or one's own deck
 * view for that index and clears the press.
 */
using UnityEngine;

/// <summary>
/// プレイヤーリスト.
/// </summary>
public class TeamSlPlList : UI_InOutObject
{
    public enum Display : int
    {
        Deck,
        Status,
        Comment,
        Attr,
        SkillKind,

        sizeof_Display,
    }

    [SerializeField]
    private ui.common.DynamicPicker m_list;

	private Display m_display = Display.Deck;
	public Display display{
		get{
			return this.m_display;
		}
	}

	private int m_select_idx = -1;
	public int select_idx{
		get{
			return this.m_select_idx;
		}
	}

	public int select_arthur_data_idx{
		get{
			return this.m_select_arthur_data_idx;
		}
	}
	private int m_select_arthur_data_idx = -1;

	//カオス編成表示ツルツルモード切り替え用セーブデータキー
	private readonly string DECK_CHANGE_TOGGLE_STATE_KEY = "DeckChangeToggleStateKey";
		
	protected override void Awake ()
	{
		// Rookies default to 1 (Status) and others to 0 (Deck); a saved value overrides either.
		int value = TSingleton<GameMgr>.getInstance ().isRookie () ? 1 : 0;
		if ( PlayerPrefs.HasKey(DECK_CHANGE_TOGGLE_STATE_KEY) )
		{
				value = PlayerPrefs.GetInt (DECK_CHANGE_TOGGLE_STATE_KEY);
		}
			
		setDisplaySwitch( (Display)value ) ;

		base.Awake ();
	}
		
    public override void Open(System.Action a = null)
    {
		System.Action callback = a;
		// The list's items are updated after the base open finishes and before the caller's
		// callback.
		base.Open( ()=>{
      m_list.updateItems();
      if (callback != null)
      {
        callback();
      }
    });
    }


    public override void Close(System.Action a = null){

			// Saving here lets the next Awake restore the mode chosen with DisplaySwitch.
			int value = (int)display;
			PlayerPrefs.SetInt (DECK_CHANGE_TOGGLE_STATE_KEY, value);
			PlayerPrefs.Save ();
			base.Close (a);
			}

	protected override void OnDestroy ()
	{
			this.Close ();
			base.OnDestroy ();
	}
		

	private int m_press_idx = -1;
	private Vector3 m_press_pos = Vector3.zero;

	protected virtual void Update()
	{
		// -1 means no press is being tracked.
		if (this.m_press_idx < 0) {
			return;
		}

		bool is_on_drag = false;
		if(!TSingleton<InputMgr>.getInstance().isPress() || this.isDrag())
		{
			this.onReleaseItem();
			return;
		}

		DeckSl deck_select = TSceneBaseBehaviourSingleton<DeckSl>.getInstance();

		//with open window
		if(deck_select.IsOpen)
		{
			return;
		}

		if(TSingleton<InputMgr>.getInstance().isDrag())
		{
			TeamSlPl scene = TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance();
			DeckSl scene2 = TSceneBaseBehaviourSingleton<DeckSl>.getInstance();
			if( scene == null ||  scene2 == null  ){
				return;
			}

			var data_list = scene.get_partners;

			//data
			if( data_list == null || data_list.PartnerList ==null  ||   data_list.PartnerList.Count <= m_press_idx){
				//data count over return
				return;
			}
			var data = data_list.PartnerList [ m_press_idx ];

			if( data == null  ){
				return;
			}

			if(TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance() != null)
						{
							Dbg.Log( "SelectPlayer:openDeck" );	

				if (data.partner != null) {
					//パートナーが存在する場合は、そのユーザの相棒を表示
			    	TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance().openDeckView( TeamSlPl.MODE.QUEST, data.partner.userid, data.partner.rental_idx, m_press_idx );
				} else {
					//パートナーが存在しない場合は、自分の相棒を表示
					TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance().openMyDeckView( TeamSlPl.MODE.QUEST, m_press_idx, data.deck.arthur_type );
				}
				
				// The picker's press flag is disabled once a deck view is opened.
				this.m_list.disablePressFlag();
			}
			is_on_drag = true;
		}

		// The press is cleared after a deck view opens, so one drag opens only one view.
		if(is_on_drag)
		{
			this.onReleaseItem();
		}
	}

	public void ArthurSelectionChange(int size,int index)
	{
		// The selected item is reset while the list is resized and moved to the given index.
		m_select_idx = -1;
		m_select_arthur_data_idx = index;
		m_list.setItemCount(size);
		m_list.setItemIndex(index, false);
	}


	public void setDisplaySwitch(Display mode)
	{
		this.m_display = mode;
		// Only items currently under m_list get the new mode.
		var components = m_list.gameObject.GetComponentsInChildren<TeamSlPlListItem> ();

		foreach(var item in components) {
			item.DisplaySwitch(this.m_display);
		}
	}
	public void DisplaySwitch()
	{
		// Steps through the five modes and wraps; SkillKind (4) + 1 mod 5 gives Deck (0).
		this.m_display = (Display)((((int)this.m_display + 1) % (int)Display.sizeof_Display));
		var components = m_list.gameObject.GetComponentsInChildren<TeamSlPlListItem> ();

		foreach(var item in components) {
			item.DisplaySwitch(this.m_display);
		}
	}

	public void onSelectItem(TeamSlPlListItem _item)
	{
		if(_item == null)
		{
			return;
		}
		// The scene is told about the decision before the selected index is stored.
		TSceneBaseBehaviourSingleton<TeamSlPl>.getInstance().onMembersDecision( _item.index );
		this.m_select_idx = _item.index;
	}

	public void onPressItem(int idx)
	{
		this.m_press_idx = idx;
		this.m_press_pos = TSingleton<InputMgr>.getInstance().getPressPos(0);
	}
	public void onReleaseItem()
	{
		this.m_press_idx = -1;
		this.m_press_pos = Vector3.zero;
	}

	private bool isDrag()
	{
		// Compares the squared distance to 100, meaning the pointer has moved more than 10 units
		// from where it was pressed.
		return ((this.m_press_pos - TSingleton<InputMgr>.getInstance().getLastPos(0)).sqrMagnitude > 10* 10);
	}
}
