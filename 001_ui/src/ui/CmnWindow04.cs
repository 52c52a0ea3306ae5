/*
 * Builds creation descriptors for a three-button dialog prefab and sets up each window once its
 * GameObject arrives. The generic create fills the labels and wires every button so that the
 * caller's action runs and the window then closes. It also hooks the open and close animation
 * callbacks. It then leaves the object hidden and kept across scene loads without opening it. The
 * three limit-error factories build ERROR-kind dialogs instead: they read the user's current count
 * and maximum into the body, close and switch scene on the left and center buttons, and open
 * themselves at once. Button presses reach the private On…Button handlers, which raise the
 * matching event.
 */
using UnityEngine;

namespace ui
{
namespace cmn
{
public class CmnWindow04 : CmnWindowBase	{
	/// <summary>
	/// Raised by the matching private On…Button handler; the factories below subscribe caller
	/// actions and close actions to these.
	/// </summary>
	public event System.Action onLeftButtonFunc;
	public event System.Action onCenterButtonFunc;
	public event System.Action onRightButtonFunc;
	public event System.Action onCloseButtonFunc;
	[SerializeField] private GameObject leftButton;
	[SerializeField] private GameObject centerButton;
	[SerializeField] private GameObject rightButton;
	[SerializeField] private UILabel titleText;
	[SerializeField] private UILabel bodyText;
	[SerializeField] private UILabel leftButtonText;
	[SerializeField] private UILabel centerButtonText;
	[SerializeField] private UILabel rightButtonText;
	/// <summary>
	/// Nothing is built here: all setup happens in createCb, which receives the created GameObject
	/// and returns early when it is null.
	/// </summary>
	public static WindowMgr.CreateData create(	string title,
		string text,
		string left_btn_text,
		string center_btn_text,
		string right_btn_text,
		System.Action left_btn_event,
		System.Action center_btn_event,
		System.Action right_btn_event,
		System.Action open_event,
		System.Action close_event)
	{
		WindowMgr.CreateData data = new WindowMgr.CreateData();
		data.uiPrefabName = "Cmn_Window04";
		data.kind = WindowMgr.KIND.NORMAL;
		// Cleared first so that the += below leaves this lambda as the only creation callback.
		data.createCb = null;
		data.createCb += (GameObject obj) => {
			if(obj == null) return;
			CmnWindow04 wnd = obj.GetComponent<CmnWindow04>();
			wnd.SetTitleText(title);
			wnd.SetBodyText(text);
			wnd.SetLeftButtonText(left_btn_text);
			wnd.SetCenterButtonText(center_btn_text);
			wnd.SetRightButtonText(right_btn_text);
			// The caller's action is subscribed before the close lambda, so on a press it runs
			// first and the window closes after it; a null action leaves only the auto-close.
			if(left_btn_event != null)
			{
				wnd.onLeftButtonFunc += left_btn_event;
			}
			wnd.onLeftButtonFunc += () => {
				wnd.Close();
			};
			if(center_btn_event != null)
			{
				wnd.onCenterButtonFunc += center_btn_event;
			}
			wnd.onCenterButtonFunc += () => {
				wnd.Close();
			};
			if(right_btn_event != null)
			{
				wnd.onRightButtonFunc += right_btn_event;
			}
			wnd.onRightButtonFunc += () => {
				wnd.Close();
			};
			if(open_event != null)
			{
				wnd.endedOpenAnimationFunc += open_event;
			}
			if(close_event != null)
			{
				wnd.endedCloseAnimationFunc += close_event;
			}
			// The window stays hidden and unopened until Open is called, which reactivates the
			// object; DontDestroyOnLoad keeps it alive across scene loads.
			obj.SetActive(false);
			GameObject.DontDestroyOnLoad(obj);
		};
		return data;
	}
	//--------------------------------
	// カードの所持数制限に達しているエラーダイアログのデータを生成
	//-------------------------------
	public static WindowMgr.CreateData createCardLimitErrorDialog()
	{
		// Unlike create, this dialog is ERROR kind, fills its body from the user's current card
		// count and maximum when the object arrives, and opens itself at the end of the callback.
		WindowMgr.CreateData cdata = new WindowMgr.CreateData {
			uiPrefabName = "Cmn_Window04",
			kind = WindowMgr.KIND.ERROR,
			createCb = (GameObject dialog_obj) => {
				if(dialog_obj == null) return;

				var wnd = dialog_obj.GetComponent<CmnWindow04>();

				GameObject.DontDestroyOnLoad(dialog_obj);
				proto.UserInfo ui = GameMgr.getIns().User;

				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 1));
				// The format entry takes card_num and card_max as its two arguments; the sphere
				// and buddy variants differ only in the entry number and the count pair.
				wnd.SetBodyText(StrTable.format(StrTable.MAIN_ID.CARD_COMMON, 20, 2, ui.card_num, ui.card_max));
				wnd.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 3));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 4));
				wnd.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 5));

				// Each button closes the window first and then switches scene through
				// pushNowAndChange: left goes to the card exp fusion scene, and center goes to the
				// card sell scene with 0 as the first argument.
				wnd.onLeftButtonFunc += () => {
					wnd.Close();
					scene.SimpleSceneMgr.getIns().pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDEXPFUSION, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, null);
				};

				wnd.onCenterButtonFunc += () => {
					wnd.Close();
					scene.SimpleSceneMgr.getIns().pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDSELL, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, null);
				};

				// Only the card variant enables the right button and gives it a handler, which
				// opens the card extension purchase.
				wnd.SetRightButtonEnabled(true);
				wnd.onRightButtonFunc += () => {
					wnd.Close();
					ExtendedPurchaseExecutor.getIns().Open(ExtendedPurchaseExecutor.Extension.Card);
				};

				// After the close animation the object is only deactivated; the handlers and texts
				// set above remain on it.
				wnd.endedCloseAnimationFunc += () => {
					dialog_obj.SetActive(false);
				};

				wnd.Open();
			}
		};
		return cdata;
	}
	
	//--------------------------------
	// スフィアの所持数制限に達しているエラーダイアログのデータを生成
	//-------------------------------
	public static WindowMgr.CreateData createSphrLimitErrorDialog()
	{
		WindowMgr.CreateData cdata = new WindowMgr.CreateData {
			uiPrefabName = "Cmn_Window04",
			kind = WindowMgr.KIND.ERROR,
			createCb = (GameObject dialog_obj) => {
				if(dialog_obj == null) return;

				var wnd = dialog_obj.GetComponent<CmnWindow04>();

				GameObject.DontDestroyOnLoad(dialog_obj);
				proto.UserInfo ui = GameMgr.getIns().User;

				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 1));
				wnd.SetBodyText(StrTable.format(StrTable.MAIN_ID.CARD_COMMON, 20, 42, ui.sphr_num, ui.sphr_max));
				wnd.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 3));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 4));
				wnd.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 5));

				wnd.onLeftButtonFunc += () => {
					wnd.Close();
					scene.SimpleSceneMgr.getIns().pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDEXPFUSION, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, null);
				};

				wnd.onCenterButtonFunc += () => {
					wnd.Close();
					// Opens the sell scene in sphere inventory mode: the view-kind bit for Sphere
					// plus Inventory is cast to int and passed where the card variant passes 0.
					int view_mode = (int)global::card_inve.CardInventoryDefs.getInventoryViewKindBit(
						global::card_inve.InventoryViewMode.Sphere,
						global::card_inve.InventoryStateKind.Inventory
					);
					scene.SimpleSceneMgr.getIns().pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDSELL, view_mode, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, null);
				};

				// The right button is disabled and gets no handler, so taps on it have no effect.
				wnd.SetRightButtonEnabled(false);

				wnd.endedCloseAnimationFunc += () => {
					dialog_obj.SetActive(false);
				};

				wnd.Open();
			}
		};
		return cdata;
	}

	//--------------------------------
	// フレンドの所持数制限に達しているエラーダイアログのデータを生成
	//-------------------------------
	public static WindowMgr.CreateData createBuddyLimitErrorDialog()
	{
		WindowMgr.CreateData cdata = new WindowMgr.CreateData {
			uiPrefabName = "Cmn_Window04",
			kind = WindowMgr.KIND.ERROR,
			createCb = (GameObject dialog_obj) => {
				if(dialog_obj == null) return;

				var wnd = dialog_obj.GetComponent<CmnWindow04>();

				GameObject.DontDestroyOnLoad(dialog_obj);
				proto.UserInfo ui = GameMgr.getIns().User;

				wnd.SetTitleText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 1));
				wnd.SetBodyText(StrTable.format(StrTable.MAIN_ID.CARD_COMMON, 20, 52, ui.buddy_num, ui.buddy_max));
				wnd.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 3));
				wnd.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 4));
				wnd.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.CARD_COMMON, 20, 5));

				wnd.onLeftButtonFunc += () => {
					wnd.Close();
					scene.SimpleSceneMgr.getIns().pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDEXPFUSION, 0, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, null);
				};

				wnd.onCenterButtonFunc += () => {
					wnd.Close();
					// Same as the sphere variant, but with the Buddy view mode.
					int view_mode = (int)global::card_inve.CardInventoryDefs.getInventoryViewKindBit(
						global::card_inve.InventoryViewMode.Buddy,
						global::card_inve.InventoryStateKind.Inventory
					);
					scene.SimpleSceneMgr.getIns().pushNowAndChange((int)scene.SCENE_ID.SCENE_CARDSELL, view_mode, 0, 0, scene.SimpleSceneMgr.RENDITION.DEFAULT, null);
				};

				wnd.SetRightButtonEnabled(false);

				wnd.endedCloseAnimationFunc += () => {
					dialog_obj.SetActive(false);
				};

				wnd.Open();
			}
		};
		return cdata;
	}

	public void SetTitleText(string text)
	{
		this.titleText.text = text;
	}

	public void SetBodyText(string text)
	{
		// Only the body text goes through StrTable.convTag; the title and the button labels are
		// set verbatim.
		this.bodyText.text = StrTable.convTag(text);
	}
	
	public void SetLeftButtonText(string text)
	{
		this.leftButtonText.text = text;
	}
	
	public void SetCenterButtonText(string text)
	{
		this.centerButtonText.text = text;
	}
	
	public void SetRightButtonText(string text)
	{
		this.rightButtonText.text = text;
	}
	private void OnLeftButton(GameObject obj)
	{
		// The null check covers an event with no subscribers; windows from this file's factories
		// always have at least the close lambda on the left button.
		if(this.onLeftButtonFunc != null)
		{
			this.onLeftButtonFunc();
		}
	}
	
	private void OnCenterButton(GameObject obj)
	{
		if(this.onCenterButtonFunc != null)
		{
			this.onCenterButtonFunc();
		}
	}
	
	private void OnRightButton(GameObject obj)
	{
		if(this.onRightButtonFunc != null)
		{
			this.onRightButtonFunc();
		}
	}

	private void OnCloseButton(GameObject obj)
	{
		if(this.onCloseButtonFunc != null)
		{
			this.onCloseButtonFunc();
		}
		// Close runs after the handlers whether or not any were subscribed.
		this.Close();
	}

	public void SetRightButtonEnabled(bool enabled)
	{
		// Turning off the collider stops taps from reaching the button, and the sprite swap gives
		// the visual cue; each part is skipped on its own if its component is absent.
		Collider col = this.rightButton.GetComponent<Collider>();
		if (col != null)
		{
			col.enabled = enabled;
		}

		UISprite sp = this.rightButton.GetComponentInChildren<UISprite>();
		if (sp != null)
		{
			sp.spriteName = enabled ? "Cmn_Btn21_00" : "Cmn_Btn21_02";
		}
	}
}
}
}
