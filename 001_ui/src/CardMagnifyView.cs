/*
 * Shows one card enlarged and fitted to the UI screen, turned 90 degrees on landscape screens, and
 * lets drags pan it over the part that overflows the screen. Every frame UpdateAll runs a chain of
 * dirty-flag steps in a fixed order, and each step sets the flags of the ones after it. A screen
 * size change marks scale, rotation and move range. A scale change marks card size. A size change
 * marks move range and position. Enough accumulated drag marks position. The card loads
 * asynchronously, so the steps that need card_root skip until the load callback sets it. The pan
 * offset is kept as a -1..1 ratio of the move range, so it keeps its relative place when sizes
 * change.
 */
using UnityEngine;

public class CardMagnifyView : INSMonoBehaviour
{
	protected UIRoot ui_root
	{
		get { return GameObject.FindObjectOfType(typeof(UIRoot)) as UIRoot; }
	}

	/// <summary>
	/// The zoom set through card_scale is clamped to this 1..2 range.
	/// </summary>
	private const float card_scale_min = 1.0f;
	private const float card_scale_max = 2.0f;
	/// <summary>
	/// Drag must build up to this length in UI units before the position is applied again.
	/// </summary>
	private const float card_move_margin = 3.0f;
	
	private GameObject card_root = null;
	private CardUIData card_ui_data = null;
	
	private Vector2 screen_size = Vector2.zero;
	
	/// <summary>
	/// Screen size in UI units: the height is UIRoot.manualHeight and the width is scaled by the
	/// pixel aspect ratio.
	/// </summary>
	private Vector3 ui_screen_size = Vector3.zero;
	
	private bool update_card_scale = true;
	/// <summary>
	/// Writing this field directly skips both the clamp and the update flag that the card_scale
	/// setter applies.
	/// </summary>
	public float m_card_scale = card_scale_min;
	
	private bool update_card_rotate = true;
	private bool update_card_size = true;
	private Vector2 card_size = Vector2.zero;
	
	private bool update_move_size = true;
	private Vector2 move_size = Vector2.zero;
	
	private bool update_move_pos = true;
	/// <summary>
	/// Pan offset as a fraction of move_size per axis. It is kept in the card's own axes, so in
	/// landscape x and y are swapped against the screen.
	/// </summary>
	private Vector2 move_ratio = Vector2.zero;
	
	/// <summary>
	/// Drag distance gathered since the last position update, in UI units.
	/// </summary>
	private Vector2 move_delta = Vector2.zero;
	
	protected UITexture card_texture
	{
		get
		{
			if (card_ui_data != null)
			{
				return card_ui_data.Dmy_chr;
			}
			else
			{
				return null;
			}
		}	
	}
	
	protected bool is_landscape
	{
		get
		{
			// Square screens count as portrait.
			return screen_size.x > screen_size.y && true;
		}
	}
	
	

	public float card_scale
	{
		set
		{
			float v = Mathf.Clamp(value, card_scale_min, card_scale_max);
			// The value is compared after clamping, so setting the same or an out-of-range value
			// again triggers no relayout.
			if(card_scale != v)
			{
				m_card_scale = v;
				update_card_scale = true;
			}
		}
		
		get
		{
			return m_card_scale;
		}
	}
	
	protected override void OnDestroy()
	{
		if (card_root != null)
		{
			GameObject.Destroy(card_root);
			card_root = null;
		}
		
		base.OnDestroy();
	}

	void Start()
	{
		// Start always shows this fixed card, centered.
		proto.CardInfo info = new proto.CardInfo();
		info.cardid = 10020050;
		info.hp = 30000;
		info.atkp = 1000;
		info.lv = 1;
		
		CreateCard(info, Global.ANCHOR.C);
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateAll();
	}
	
	void UpdateAll()
	{
		UpdateScreenSize();
		UpdateCardScale();
		UpdateCardSize();
		UpdateCardRotate();
		UpdateCardMoveSize();
		UpdateCardPosition();
	}
	
	void UpdateScreenSize()
	{
		// Recomputes only when the pixel size changes. For example, 1080x1920 pixels with
		// manualHeight 1280 gives a UI size of 720x1280.
		if (screen_size.x != Screen.width ||
			screen_size.y != Screen.height)
		{
			screen_size = new Vector2(Screen.width, Screen.height);
			
			// The height check avoids a division by zero on a zero-height screen.
			if (ui_root != null && screen_size.y > 0)
			{
				ui_screen_size = new Vector2(ui_root.manualHeight * screen_size.x / screen_size.y, ui_root.manualHeight);
			}
			else
			{
				ui_screen_size = screen_size;
			}
			update_card_scale = true;
			update_card_rotate = true;
			update_move_size = true;
		}
	}
	
	void UpdateCardScale()
	{
		if (card_root != null && update_card_scale)
		{
			// The fit ratio makes the texture fill the screen on its tighter axis, and the zoom
			// (1..2) is multiplied on top.
			var scale_ratio = GetCardScaleRatio(ui_screen_size);
			var new_scale = scale_ratio * m_card_scale;
			Debug.Log(new_scale + " " + ui_screen_size);
			card_root.transform.localScale = new Vector3(new_scale,new_scale,card_root.transform.localScale.z);
			
			update_card_scale = false;
			update_card_size = true;
		}
	}
	
	void UpdateCardSize()
	{
		if (card_root != null && card_texture != null && update_card_size)
		{
			// The size uses the same texture scales that GetCardScaleRatio divides by. At zoom 1
			// the card therefore exactly meets the screen edge on its tighter axis.
			card_size.x = card_root.transform.localScale.x * card_texture.transform.localScale.x;
			card_size.y = card_root.transform.localScale.y * card_texture.transform.localScale.y;
			update_card_size = false;
			update_move_size = true;
			update_move_pos = true;	
		}
	}
	
	void UpdateCardRotate()
	{
		if (card_root != null && update_card_rotate == true)
		{
			// On landscape the card turns 90 degrees about z, so its height runs along the screen
			// width.
			card_root.transform.rotation = GetUIScreenRotate(ui_screen_size);
			update_card_rotate = false;
		}
	}
	
	void UpdateCardMoveSize()
	{
		if (update_move_size)
		{
			// move_size is half the overflow on each axis. For example, a card 1600 tall on a
			// landscape screen 1280 wide may shift 160 either way. In landscape the card's height
			// lies along screen x because of the rotation. When an axis fits, its range becomes 0
			// and the ratio stored for that axis is reset.
			if (is_landscape == true)
			{
				//Horizontal
				move_size.x = (card_size.y - ui_screen_size.x) * 0.5f;
				if (move_size.x <= 0)
				{
					move_size.x = 0;
					move_ratio.y = 0;
				}
				move_size.y = (card_size.x - ui_screen_size.y) * 0.5f;
				if (move_size.y <= 0)
				{
					move_size.y = 0;
					move_ratio.x = 0;
				}
			}
			else
			{
				//Vertical
				move_size.x = (card_size.x - ui_screen_size.x) * 0.5f;
				if (move_size.x <= 0)
				{
					move_size.x = 0;
					move_ratio.x = 0;
				}
				move_size.y = (card_size.y - ui_screen_size.y) * 0.5f;
				if (move_size.y <= 0)
				{
					move_size.y = 0;
					move_ratio.y = 0;
				}
			}
		
			update_move_size = false;
		}
	}

	void UpdateCardPosition()
	{
		if (card_root != null && update_move_pos == true)
		{
			// The current offset is rebuilt as range times ratio. The drag is added, the result is
			// clamped to ±move_size, and the ratio is worked back out. For example, with range 160
			// and ratio 0.5 the offset is 80; a drag of +100 clamps to 160, so the ratio becomes
			// 1. In landscape, screen x uses ratio.y. In portrait, y is negated.
			var new_pos = move_size;
			move_ratio.x = Mathf.Clamp(move_ratio.x, -1, 1);
			move_ratio.y = Mathf.Clamp(move_ratio.y, -1, 1);
			if (ui_screen_size.x >= ui_screen_size.y)
			{
				new_pos.x *= move_ratio.y;
				new_pos.y *= move_ratio.x;
			}
			else
			{
				new_pos.x *= move_ratio.x;
				new_pos.y *= -move_ratio.y;
			}
			new_pos.x = Mathf.Clamp(new_pos.x + move_delta.x, -move_size.x, move_size.x);
			new_pos.y = Mathf.Clamp(new_pos.y + move_delta.y, -move_size.y, move_size.y);
			if (ui_screen_size.x >= ui_screen_size.y)
			{
				if(move_size.x > 0)
				{
					move_ratio.y = new_pos.x / move_size.x;
				}
				else
				{
					move_ratio.y = 0;
				}
				
				if (move_size.y > 0)
				{
					move_ratio.x = new_pos.y / move_size.y;
				}
				else
				{
					move_ratio.x = 0;
				}
			}
			else
			{
				if (move_size.x > 0)
				{
					move_ratio.x = new_pos.x / move_size.x;
				}
				else
				{
					move_ratio.x = 0;
				}
				
				if(move_size.y > 0)
				{
					move_ratio.y = -new_pos.y / move_size.y;
				}
				else
				{
					move_ratio.y = 0;
				}
			}
			// Clearing the consumed drag keeps it from being applied twice.
			move_delta = Vector2.zero;
			
			card_root.transform.localPosition = new Vector3(new_pos.x, new_pos.y, card_root.transform.localPosition.z);
			update_move_pos = false;
		}	
	}

	/// <summary>
	/// Returns true at once. The card only exists after the async load calls back, so the result
	/// does not report whether loading succeeded.
	/// </summary>
	bool CreateCard(proto.CardInfo card_info, Global.ANCHOR anchor_type)
	{
		var base_anchor = anchor_type;
		var cinfo = card_info;
		
		GameObjectMgr.create2DAsync("00_000_01z_Card10", "Card/00_000_01z_Card10", null, (GameObject go0) =>
		{
			if (go0 == null)
			{
				return;
			}
			
			//Create
			card_root = Instantiate(go0);
			if (card_root == null)
			{
				return;
			}
			
			var anchor = Global.getAnchor(base_anchor);
			if (anchor != null)
			{
				card_root.transform.parent = anchor.transform;
			}
			
			// Setting the parent keeps the world transform, so the prefab's local values are
			// copied back after reparenting.
			card_root.transform.localPosition = go0.transform.localPosition;
			card_root.transform.localScale = go0.transform.localScale;
			card_root.transform.rotation = go0.transform.rotation;
			
			card_ui_data = card_root.GetComponent<CardUIData>();
			if (card_ui_data != null)
			{
				if (cinfo != null)
				{
					card_ui_data.SetParam(cinfo, false);
				}

				SetActive(card_ui_data.Dmy_leader, false);
				SetActive(card_ui_data.Dmy_mode, false);
				SetActive(card_ui_data.new_dw, false);
				SetActive(card_ui_data.new_up, false);
			}
			
			// The callback component on the card routes drags on the card to DragCallback.
			CardMagnifyCallback card_callback = card_root.AddComponent<CardMagnifyCallback>();
			if (card_callback != null)
			{
				card_callback.dragCallback = DragCallback;
			}
			
			// Lays the card out right away instead of waiting for the next Update.
			UpdateAll();
		}, this, AssetBundleDef.RESOURCE_TYPE.GameObject);

		return true;
	}
	
	/// <summary>
	/// Same pixel-to-UI conversion as UpdateScreenSize, but taken straight from the current Screen
	/// size.
	/// </summary>
	Vector2 GetUIScreenSize()
	{
		if (ui_root != null)
		{
			return new Vector2(ui_root.manualHeight * Screen.width / Screen.height, ui_root.manualHeight);
		}
		return new Vector2(Screen.width, Screen.height);
	}
	
	Quaternion GetUIScreenRotate(Vector2 size)
	{
		if (size.x > size.y)
		{
			return Quaternion.AngleAxis(90.0f, Vector3.forward);
		}
		return Quaternion.identity;
	}

	/// <summary>
	/// In landscape the texture axes are swapped to match the rotated card. For example, a UI of
	/// 720x1280 and a texture of 600x900 give min(1.2, 1.42) = 1.2. With no texture yet the ratio
	/// is 1.
	/// </summary>
	float GetCardScaleRatio(Vector2 size)
	{
		if (card_texture == null)
		{
			return 1;
		}
		
		if (size.x > size.y)
		{
			return Mathf.Min(size.x / card_texture.transform.localScale.y, size.y / card_texture.transform.localScale.x);
		}
		return Mathf.Min(size.x / card_texture.transform.localScale.x, size.y / card_texture.transform.localScale.y);
	}
	
	private void SetActive(UISprite sprite, bool active)
	{
        if (sprite != null)
        {
			sprite.gameObject.SetActive(active);
        }
	}

	private void DragCallback(Vector2 delta)
	{
		if (ui_root != null)
		{
			// Converts the pixel drag to UI units. For example, 30 px on a 1920-pixel-high screen
			// with manualHeight 1280 gives 20 units. The float cast avoids integer division.
			delta *= ((float)ui_root.manualHeight / Screen.height);
		}
		move_delta += delta;
		// Small drags keep adding up until the total reaches the margin, and only then is a
		// position update requested.
		if (move_delta.magnitude >= card_move_margin)
		{
			update_move_pos = true;	
		}
	}
}
