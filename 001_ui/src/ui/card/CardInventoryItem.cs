/*
 * One entry of a scrolling inventory list that shows a card, a sphere or a buddy for its list
 * position and turns taps, long presses and drags into selections in the shared inventory
 * settings. Start loads the three icon prefabs asynchronously, and each load callback calls
 * updateItem, which draws nothing until all three icons exist. updateItem picks a per-type
 * refresher by view mode. The refresher maps itemIndex through sortedCardIndexAry to the data
 * entry, sets the deck, selection and leader markers for the current inventory state kind, and
 * caches whether the entry is selectable. notifyClick, notifyPress and Update share the isOver,
 * isPress, drag-count and timer fields, and every path that selects something calls
 * CardSelectProcess and then the updater's OnClickItem.
 */
using UnityEngine;
using System;
using System.Linq;
using card_inve;
using proto;
using fusion;
using ui.common;
using ui.cardinfo;
using battle;

namespace ui.card
{
	/// <summary>
	/// Depends on the CardInventorySettings singleton for ViewMode, StateKind and the selection
	/// list, and on CardUtility.GetCardListInfo for the data shown. itemIndex is the position in
	/// the sorted list, not an index into the data arrays.
	/// </summary>
	public class CardInventoryItem : DynamicListItem
	{
		/// <summary> 選択機能使用時の実行間隔(秒) </summary>
		private const float INTERVAL_TIME = 0.05f;

		/// <summary> ドラッグ中の実行回数が多い場合の基準実行回数 </summary>
		private const int DRAG_EXEC_COUNT_BORDER = 20;

		/// <summary>
		/// Parent for both the card icon and the sphere icon, and also for the evolution-possible
		/// effect, including when a buddy is shown.
		/// </summary>
		[SerializeField]
		private Transform cardIconLink;	//カードアイコンのレイアウト
		[SerializeField]
		private Transform buddyIconLink;	//バディアイコンのレイアウト
		/// <summary>
		/// Used to open the info windows on a long press and, through isOpen, to decide whether
		/// mouse-over is accepted.
		/// </summary>
		[SerializeField]
		private CardInventory inventoryInstance;
		/// <summary>
		/// Told about the clicked position after each selection, from both a click and a drag
		/// repeat.
		/// </summary>
		[SerializeField]
		private CardInventoryUpdater inventoryUpdater;	//カード管理画面のデータのアップデーター
		//====変数フィールド開始

		private CardIcon20_00 cardIcon = null;		//カードアイコン
		/// <summary>
		/// Created under cardIconLink, beside the card icon; only one of the three icons is active
		/// at a time, chosen by the updateItem refresher.
		/// </summary>
		private Sphere20_00 sphereIcon = null;		//聖杯アイコン
		private BuddyIcon20_00 buddyIcon = null;	//バディアイコン
		/// <summary>
		/// Created asynchronously by EffectMgr. The load callback keeps only the first object and
		/// destroys any later one, and the refreshers destroy it when the state no longer calls for
		/// it.
		/// </summary>
		private GameObject evolutionPossibleEffect = null;	//進化可能エフェクト
		/// <summary>
		/// Set only by notifyMouseOver while the inventory is open; Update does nothing while it is
		/// false.
		/// </summary>
		private bool isOver = false;	//カーソルが乗っているかどうか
		/// <summary>
		/// Armed only by notifyPress, for stack cards in material or sell selection states; it lets
		/// Update repeat the selection while dragging.
		/// </summary>
		private bool isPress = false;	//ドラッグで選択機能を実行するかどうか
		/// <summary>
		/// Recomputed by each updateItemCard call; stays false outside the support-deck edit
		/// states.
		/// </summary>
		private bool isSupport = false;	//選択中アイテムがサポートかどうか
		/// <summary>
		/// Number of drag repeats since the last press. Below DRAG_EXEC_COUNT_BORDER each repeat
		/// selects 1, after that 10. A non-zero value makes the next notifyClick skip selecting and
		/// reset the count.
		/// </summary>
		private int m_drag_exec_count = 0;	//ドラッグ中に実行した回数
		/// <summary>
		/// Countdown to the next drag repeat. notifyPress resets it to 0, so the first repeat fires
		/// on the first dragging frame.
		/// </summary>
		private float m_interval_time = 0f;	//ドラッグ中の経過時間
		/// <summary>
		/// Cached result of IsSelectable, refreshed by the item refreshers and by notifyClick; the
		/// drag path in Update reads it without recomputing.
		/// </summary>
		private bool isSelectable = true;	//選択可能かどうか
		/// <summary>
		/// Pointer position at mouse-over, compared in notifyScroll to cancel a press once the
		/// pointer has moved too far.
		/// </summary>
		private Vector3 pressPos;

		//======================
		// 通常メソッド	通常メソッド	通常メソッド	通常メソッド	
		//======================

		/// <summary>
		/// OnDestroy
		/// </summary>
		protected override void OnDestroy()
		{
			// ロードしたものを破棄する
			if (cardIcon != null)
			{
				UnityEngine.Object.Destroy(cardIcon.gameObject);
				// Clearing the reference keeps later null checks, such as CanUpdateItem, from
				// using a destroyed icon.
				cardIcon = null;
			}
			// ロードしたものを破棄する
			if (sphereIcon != null)
			{
				UnityEngine.Object.Destroy(sphereIcon.gameObject);
				sphereIcon = null;
			}

			base.OnDestroy();
		}

		/// <summary> 開始処理 </summary>
		protected void Start()
		{
			// カードアイコン
			if (cardIcon == null)
			{
				// A null result leaves cardIcon null, so CanUpdateItem stays false and this item
				// never draws.
				UIMgr.create2DAsync(
					"Card/Card20_00",
					cardIconLink,
					(result) =>
					{
						if (result == null)
						{
							return;
						}

						// 実体
						cardIcon = result.GetComponentInChildren<CardIcon20_00>();

						// コライダを全てオフにする
						var childColliderList = gameObject.GetComponentsInChildren<Collider>();
						// GetComponentsInChildren also returns components on this GameObject, so
						// the loop can switch off the item's own collider too. m_boxcolider is
						// switched back on afterwards, leaving it as the only collider on the item
						// that stays enabled.
						for (var childColliderIndex = 0; childColliderIndex < childColliderList.Length; ++childColliderIndex)
						{
							var childCollider = childColliderList[childColliderIndex];
							childCollider.enabled = false;
						}
						// 表示がされているので自分のコライダをオンにする
						m_boxcolider.enabled = true;
						// Shares the inventory's icon cache so that list items reuse loaded
						// images.
						cardIcon.IconCache = CardInventory.Instance.IconCache;

						// Whichever of the three loads finishes last does the real draw, because
						// CanUpdateItem fails until all three icons are set.
						updateItem();
					},
					this
				);
			}

			// 聖杯アイコン
			if (sphereIcon == null)
			{
				UIMgr.create2DAsync(
					"Sphere/Sphere20_00",
					cardIconLink,
					(result) =>
					{
						if (result == null)
						{
							return;
						}

						// 実体
						sphereIcon = result.GetComponentInChildren<Sphere20_00>();

						// コライダを全てオフにする
						var childColliderList = gameObject.GetComponentsInChildren<Collider>();
						for (var childColliderIndex = 0; childColliderIndex < childColliderList.Length; ++childColliderIndex)
						{
							var childCollider = childColliderList[childColliderIndex];
							childCollider.enabled = false;
						}
						// 表示がされているので自分のコライダをオンにする
						m_boxcolider.enabled = true;
						// The cost and select overlays start hidden; SetSphereIcon later turns the
						// select frame on per state.
						sphereIcon.setVisibleCost(false);
						sphereIcon.setVisibleSelect(false);
						updateItem();
					},
					this
				);
			}
			// バディアイコン
			if (buddyIcon == null)
			{
				// Buddy icons go under their own link, unlike the card and sphere icons.
				UIMgr.create2DAsync(
					"Buddy/Buddy20_00",
					buddyIconLink,
					(result) =>
					{
						if (result == null)
						{
							return;
						}

						// 実体
						buddyIcon = result.GetComponentInChildren<BuddyIcon20_00>();

						// コライダを全てオフにする
						var childColliderList = gameObject.GetComponentsInChildren<Collider>();
						for (var childColliderIndex = 0; childColliderIndex < childColliderList.Length; ++childColliderIndex)
						{
							var childCollider = childColliderList[childColliderIndex];
							childCollider.enabled = false;
						}
						buddyIcon.IconCache = CardInventory.Instance.IconCache;
						// 表示がされているので自分のコライダをオンにする
						m_boxcolider.enabled = true;
						updateItem();
					},
					this
				);
			}
		}

		/// <summary> 更新処理 </summary>
		private void Update()
		{
			// Both the drag-repeat path and the long-press path require the pointer to be over
			// this item.
			if (!isOver)
			{
				return;
			}

			// The repeat path needs isPress from notifyPress and an active drag. Otherwise the
			// long-press check below runs instead.
			if (isPress && TSingleton<InputMgr>.Instance.isDrag())
			{
				//選択機能使用中
				//ドラッグ中は連続して実行する

				m_interval_time -= Time.deltaTime;

				// With INTERVAL_TIME 0.05 at 60 fps (deltaTime about 0.0167), the timer goes 0.05,
				// 0.0333, 0.0167, then just below 0, so a repeat fires about every third frame.
				if (m_interval_time <= 0f)
				{
					// Returns without resetting the timer, so the check is repeated every frame
					// until isSelectable changes through a refresh or a click.
					if (!isSelectable)
					{
						return;
					}

					CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

					//情報取得
					CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(inventorySettings.ViewMode);

					// Reads cardInfoAry directly, which matches notifyPress: it arms isPress only
					// after finding cardInfoAry non-null.
					int cardIndex = cardListInfo.sortedCardIndexAry[this.itemIndex];
					long uniqid = cardListInfo.cardInfoAry[cardIndex].uniqid;
					int cardid = cardListInfo.cardInfoAry[cardIndex].cardid;

					//選択処理呼び出し
					inventorySettings.CardSelectProcess(
						new CardIDPair()
						{
							uniqid = uniqid,
							cardid = cardid,
						},
						m_drag_exec_count < DRAG_EXEC_COUNT_BORDER ? 1 : 10
					);

					//表示を更新
					inventoryUpdater.OnClickItem(this.itemIndex);

					//次の実行時間をセット
					m_interval_time = INTERVAL_TIME;
					// The count passed above is 1 while this counter is 0 to 19, so the first 20
					// repeats select one each. From the 21st repeat on, about one second into a
					// drag, each repeat selects 10.
					m_drag_exec_count++;
				}
			}
			else
			{
				// A hold of 0.3 seconds or more opens the info window that matches the view mode.
				// The default branch covers Normal, Material and Warehouse.
				if (TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
				{
					//情報を表示
					switch (TSingleton<CardInventorySettings>.Instance.ViewMode)
					{
						case InventoryViewMode.Sphere:
							inventoryInstance.OpenSphereInfo(this.itemIndex);
							break;
						case InventoryViewMode.Buddy:
							inventoryInstance.OpenBuddyInfo(this.itemIndex);
							break;
						default:
							inventoryInstance.OpenCardInfo(this.itemIndex);
							break;
					}

					// Clearing both flags stops Update from reopening the window every frame
					// during the same hold.
					isOver = false;
					isPress = false;
				}
			}
		}

		/// <summary>
		/// クリック処理
		/// </summary>
		public override void notifyClick(bool ifFirstClick)
		{
			// All the guards below run only for the first click; later ones return here.
			if (!ifFirstClick)
			{
				//１個目のアイテムが流れるよう指定
				return;
			}

			//インベントリーの状態を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//聖杯GOHOME対応
			if (inventorySettings.ViewMode == InventoryViewMode.Sphere)
			{
				// While the sphere or buddy info scene reports IsGoingHome, clicks are ignored so
				// that no selection starts during that transition.
				if (TSceneBaseBehaviourSingleton<SphrInfoScene>.Instance.IsGoingHome)
				{
					return;
				}
			}

			//バディGOHOME対応
			if (inventorySettings.ViewMode == InventoryViewMode.Buddy)
			{
				if (TSceneBaseBehaviourSingleton<BuddyInfoScene>.Instance.IsGoingHome)
				{
					return;
				}
			}

			// カード機能が多すぎると変になるので、表示中はクリック禁止にする
			if (TMonoBehaviourSingleton<CardInfoWindow>.Instance.isOpen())
			{
				return;
			}

			//情報取得
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(inventorySettings.ViewMode);

			// The -1 values are always overwritten, because the switch's default branch covers
			// every view mode not named.
			long uniqid = -1;
			int id = -1;
			switch (inventorySettings.ViewMode)
			{
				case InventoryViewMode.Sphere:
					// Each branch goes through sortedCardIndexAry to the matching data array and
					// reads that kind's id field (sphrid, buddyid or cardid). The id is later
					// placed in the matching CardIDPair field.
					uniqid = cardListInfo.sphrInfoAry[cardListInfo.sortedCardIndexAry[this.itemIndex]].uniqid;
					id = cardListInfo.sphrInfoAry[cardListInfo.sortedCardIndexAry[this.itemIndex]].sphrid;
					break;
				case InventoryViewMode.Buddy:
					uniqid = cardListInfo.buddyInfoAry[cardListInfo.sortedCardIndexAry[this.itemIndex]].uniqid;
					id = cardListInfo.buddyInfoAry[cardListInfo.sortedCardIndexAry[this.itemIndex]].buddyid;
					break;
				default:
					uniqid = cardListInfo.cardInfoAry[cardListInfo.sortedCardIndexAry[this.itemIndex]].uniqid;
					id = cardListInfo.cardInfoAry[cardListInfo.sortedCardIndexAry[this.itemIndex]].cardid;
					break;
			}

			//クリック時も選択可能状態を更新しておく
			isSelectable = IsSelectable(inventorySettings.StateKind, uniqid, id);

			// isSelectable is refreshed before this return, so a click that ends a drag still
			// updates the cache. Resetting the count lets the next plain click select normally.
			if (m_drag_exec_count != 0)
			{
				//ドラッグで実行したカウントがあったので選択機能の処理スキップ
				m_drag_exec_count = 0;
				return;
			}

			// 選択不可能
			if (!isSelectable)
			{
				return;
			}

			//クリック時は聖杯使用時の聖杯選択状態のカードを上書きしておく
			switch (inventorySettings.StateKind)
			{
				case InventoryStateKind.DeckOneEdit:
				case InventoryStateKind.SupportDeckOneEdit:
				case InventoryStateKind.BuddyDeckOneEdit:
					// In the one-slot edit states a non-zero KeeperUniqId wins over the clicked
					// item. For example, with keeper 0 and a click on uniqid 42, EditTargetUniqId
					// becomes 42.
					if (inventorySettings.KeeperUniqId != 0L)
					{
						inventorySettings.EditTargetUniqId = inventorySettings.KeeperUniqId;
					}
					else
					{
						inventorySettings.EditTargetUniqId = uniqid;
					}
					break;
			}

			//選択処理呼び出し
			switch (inventorySettings.ViewMode)
			{
				// Each view mode fills a different id field of the pair and leaves the count
				// argument out, unlike the drag path, which passes 1 or 10.
				case InventoryViewMode.Sphere:
					inventorySettings.CardSelectProcess(
						new CardIDPair()
						{
							uniqid = uniqid,
							sphrid = id,
						}
					);
					break;
				case InventoryViewMode.Buddy:
					inventorySettings.CardSelectProcess(
						new CardIDPair()
						{
							uniqid = uniqid,
							buddyid = id,
						}
					);
					break;
				default:
					inventorySettings.CardSelectProcess(
						new CardIDPair()
						{
							uniqid = uniqid,
							cardid = id,
						}
					);
					break;
			}

			//表示を更新
			inventoryUpdater.OnClickItem(this.itemIndex);
		}

		/// <summary>
		/// Arms drag-repeat selection on press. Only the three experience-material states and
		/// SellSelect qualify, and only when the pressed card is a stack card.
		/// </summary>
		public override void notifyPress(bool ifFirstClick)
		{
			if (!ifFirstClick)
			{
				//１個目のアイテムが流れるよう指定
				return;
			}

			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//ドラッグで実行可能な状況のみドラッグで選択機能を呼び出すフラグをオンにする
			switch (inventorySettings.StateKind)
			{
				case InventoryStateKind.ExpMaterialSelect:
				case InventoryStateKind.SphereExpMaterialSelect:
				case InventoryStateKind.BuddyExpMaterialSelect:
				case InventoryStateKind.SellSelect:
					//情報取得
					CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(inventorySettings.ViewMode);

					//カードの情報を取得
					int cardIndex = cardListInfo.sortedCardIndexAry[this.itemIndex];
					// When the list info has no card array, isPress and the drag counters are left
					// as they were.
					if (cardListInfo.cardInfoAry != null)
					{
						int cardid = cardListInfo.cardInfoAry[cardIndex].cardid;
						if (CardMgr.Instance.isStackCard(cardid))
						{
							//ドラッグで実行できるフラグをオンにする
							isPress = true;
							// Zeroing the count and the timer makes the first repeat fire at once
							// and start in the one-per-repeat range.
							m_drag_exec_count = 0;
							m_interval_time = 0f;
						}
					}
					break;
			}
		}

		/// <summary>
		/// マウスオーバー
		/// </summary>
		public override void notifyMouseOver()
		{
			// With the inventory closed, isOver stays false, so Update ignores long presses and
			// drags on this item.
			if (!inventoryInstance.isOpen)
			{
				return;
			}
			isOver = true;
			// Stored for notifyScroll, which cancels the press when the pointer later moves at
			// least 10 units from here.
			pressPos = InputMgr.Instance.getLastPos();
		}

		/// <summary>
		/// マウスアウト
		/// </summary>
		public override void notifyMouseOut()
		{
			isOver = false;
			isPress = false;
		}

		/// <summary>
		/// リリース
		/// </summary>
		/// <param name="ifFirstClick"></param>
		public override void notifyRelease(bool ifFirstClick)
		{
			// m_drag_exec_count is left alone; it is read and reset in notifyClick.
			isOver = false;
			isPress = false;
		}

		public override void notifyScroll()
		{
			base.notifyScroll();
			// Applies only while hovering with nothing held according to InputMgr.isPush.
			if (isOver && !TSingleton<InputMgr>.Instance.isPush())
			{
				var diff = this.pressPos - TSingleton<InputMgr>.Instance.getLastPos();
				// Compares squared distance, so a 10-unit radius becomes 100. For example, a move
				// of (6, 8) gives 36 + 64 = 100 and cancels the press.
				if (diff.sqrMagnitude >= 100.0f)
				{
					isOver = false;
					isPress = false;
				}
			}
		}

		/// <summary>
		/// Returns false when the view mode is unlisted, when the icons are not ready, or when the
		/// index falls outside the data; the refreshers return true after drawing.
		/// </summary>
		protected override bool updateItem()
		{
			switch (TSingleton<CardInventorySettings>.Instance.ViewMode)
			{
				case InventoryViewMode.Normal:
				case InventoryViewMode.Material:
				case InventoryViewMode.Warehouse:
					return this.updateItemCard();
				case InventoryViewMode.Sphere:
					return this.updateItemSphere();
				case InventoryViewMode.Buddy:
					return this.updateItemBuddy();
			}
			return false;
		}

		///<summary>アイテムの更新が可能な状態か</summary>
		private bool CanUpdateItem()
		{
			// All three icons are needed because every refresher switches all three GameObjects on
			// or off.
			if (buddyIcon == null)
			{
				return false;
			}
			if (sphereIcon == null)
			{
				return false;
			}
			if (cardIcon == null)
			{
				return false;
			}

			// When BattlePlugin.IsEnableWebSkillInfo is set, drawing also waits until the
			// CardInventory scene singleton exists and is open.
			if (BattlePlugin.IsEnableWebSkillInfo)
			{
				if (!this.HasOopenedInverntory())
				{
					return false;
				}
			}

			return true;
		}
		///<summary>インベントリが開かれているか</summary>
		private bool HasOopenedInverntory()
		{
			// Unity's object-to-bool conversion gives false for a null or destroyed singleton, so
			// isOpen is read only on a live instance.
			return TSceneBaseBehaviourSingleton<CardInventory>.Instance && TSceneBaseBehaviourSingleton<CardInventory>.Instance.isOpen;
		}
		///<summary>カード用アイテムの更新</summary>
		private bool updateItemCard()
		{
			if (!CanUpdateItem())
			{
				return false;
			}

			// 違うのを表示している可能性があるので、表示を正しくする
			cardIcon.gameObject.SetActive(true);
			sphereIcon.gameObject.SetActive(false);
			buddyIcon.gameObject.SetActive(false);

			//インベントリーの状態を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//情報取得
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(inventorySettings.ViewMode);

			// Returns false without drawing when itemIndex is past the sorted list or the mapped
			// index is past the card array. The icons have already been switched to card mode at
			// this point.
			if (this.itemIndex >= cardListInfo.sortedCardIndexAry.Length)
			{
				return false;
			}
			int cardIndex = cardListInfo.sortedCardIndexAry[this.itemIndex];
			if (cardIndex >= cardListInfo.cardInfoAry.Length)
			{
				return false;
			}
			var info = cardListInfo.cardInfoAry[cardIndex];

			long uniqid = info.uniqid;
			int cardid = info.cardid;

			// Starts with no bits set; bits are added only in the support-deck edit states while
			// the extra deck-equip view is open.
			var arthurDeckMask = default(CardIcon20_00.EquipArthurTypeMask);
			isSupport = false;
			switch (inventorySettings.StateKind)
			{
				case InventoryStateKind.SupportDeckEdit:
				case InventoryStateKind.SupportDeckOneEdit:
				{
					var context = DeckSl.Instance;
					DeckInfo deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);
					isSupport = DeckUtility.IsUseCardFromSupportDeck(uniqid, deckInfo);
					if (inventorySettings.isOpenExDeckEquip)
					{
						// Visits each ARTHUR_TYPE value from MERCENARY while its int value is
						// below 5 and sets bit 1 << value when that type's selected deck uses the
						// card. For example, a type value of 2 sets bit 4.
						for (var arthur = ARTHUR_TYPE.MERCENARY; (int)arthur < 5; ++arthur)
						{
							deckInfo = context.GetDeckInfoProxy(arthur, context.GetArthurSelectedDeckIndex(arthur));
							// カードデッキの場合はサポートカードが選択されているかを参照する
							if (DeckUtility.IsUseSupportCardFromSupportDeck(info, deckInfo))
							{
								arthurDeckMask |= (CardIcon20_00.EquipArthurTypeMask)(1 << (int)arthur);
							}
						}
					}
					break;
				}
				default:
					break;
			}

			// setDataFromID runs after these two calls, and SetCardIcon runs after setDataFromID.
			// The experience-material display reads cardIcon.Info and cardIcon.Data, so that order
			// matters.
			cardIcon.setSupport(isSupport);
			cardIcon.setSupportEquipArthurTypeMask(arthurDeckMask, false);

			//カードアイコンにデータをセット
			cardIcon.setDataFromID(uniqid, cardid);

			//吹き出しアイコンのオンオフ
			cardIcon.setLoveIconVisible(true);

			//選択状態アイコンの表示設定
			SetCardIcon(uniqid, cardid);

			//選択可能判定
			isSelectable = IsSelectable(inventorySettings.StateKind, uniqid, cardid);

			cardIcon.setSelectable(isSelectable);

			if (isSelectable)
			{
				//インベントリのオプション設定により表示色を指定
				if (inventorySettings.ColorFilterIndexes != null)
				{
					// Compares the data index cardIndex, not the list position, against
					// ColorFilterIndexes. When the item is not selectable or the list is null,
					// setColorFilter is not called here.
					cardIcon.setColorFilter(inventorySettings.ColorFilterIndexes.ToList().Contains(cardIndex));
				}
			}
			return true;
		}
		///<summary>聖杯用アイテムの更新</summary>
		private bool updateItemSphere()
		{
			if (!CanUpdateItem())
			{
				return false;
			}

			// 違うのを表示している可能性があるので、表示を正しくする
			cardIcon.gameObject.SetActive(false);
			// The sphere view switches the card and buddy icons off before reading data, so a
			// bounds failure below leaves the sphere icon showing whatever it showed before.
			sphereIcon.gameObject.SetActive(true);
			buddyIcon.gameObject.SetActive(false);

			//インベントリーの状態を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//情報取得
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(inventorySettings.ViewMode);

			if (this.itemIndex >= cardListInfo.sortedCardIndexAry.Length)
			{
				return false;
			}
			int cardIndex = cardListInfo.sortedCardIndexAry[this.itemIndex];
			if (cardIndex >= cardListInfo.sphrInfoAry.Length)
			{
				return false;
			}
			var info = cardListInfo.sphrInfoAry[cardIndex];

			// Filled per ARTHUR_TYPE below in the same way as the card mask, using
			// IsUseSphererFromSphererDeck.
			var equipDeckMask = default(Sphere20_00.EquipArthurTypeMask);

			//カードアイコンにデータをセット
			this.sphereIcon.setDataFromSphrInfo(info);

			//選択状態アイコンの表示設定
			switch (inventorySettings.StateKind)
			{
				// The evolution effect appears only in EvoBaseSelect, and only when FusionChecker
				// reports that an evolution is possible for this sphere (second argument true).
				case InventoryStateKind.EvoBaseSelect:
					if (FusionChecker.IsEvolutionPossible(info.uniqid, true))
					{
						if (this.evolutionPossibleEffect != null)
						{
							// 既に表示済み
							break;
						}

						// 準備
						// エフェクトを表示する
						TSingleton<EffectMgr>.Current.create2DAsync(
							"ef_Cmn_EvolutionMark00",
							this.cardIconLink,
							0.0f,
							(efcObj) =>
							{
								// Two refreshes can start two loads before either finishes; the
								// first result is kept and any later one is destroyed, so at most
								// one effect is held.
								if (this.evolutionPossibleEffect == null)
								{
									// 保持
									this.evolutionPossibleEffect = efcObj;
								}
								else
								{
									// 解放
									GameObject.Destroy(efcObj);
								}
							}
						);
					}
					else
					{
						UnityEngine.Object.Destroy(this.evolutionPossibleEffect);
						this.evolutionPossibleEffect = null;
					}
					break;
				default:
					// Any state other than EvoBaseSelect removes an effect left over from an
					// earlier state.
					if (this.evolutionPossibleEffect != null)
					{
						UnityEngine.Object.Destroy(this.evolutionPossibleEffect);
						this.evolutionPossibleEffect = null;
					}
					break;
			}

			if (inventorySettings.isOpenExDeckEquip)
			{
				var context = DeckSl.Instance;
				for (var arthur = ARTHUR_TYPE.MERCENARY; (int)arthur < 5; ++arthur)
				{
					var deckInfo = context.GetDeckInfoProxy(arthur, context.GetArthurSelectedDeckIndex(arthur));
					if (DeckUtility.IsUseSphererFromSphererDeck(info, deckInfo))
					{
						equipDeckMask |= (Sphere20_00.EquipArthurTypeMask)(1 << (int)arthur);
					}
				}
			}

			//選択可能判定
			isSelectable = IsSelectable(inventorySettings.StateKind, info.uniqid, info.sphrid);

			this.sphereIcon.setEquipArthurTypeMask( equipDeckMask, false );
			// Non-selectable spheres are tinted through setFilterColor, while the card path uses
			// setSelectable.
			this.sphereIcon.setFilterColor(!isSelectable);

			//アイコンの表示切替
			SetSphereIcon(info.uniqid, info.sphrid);
			return true;
		}

		///<summary>バディ用アイテムの更新</summary>
		private bool updateItemBuddy()
		{
			if (!CanUpdateItem())
			{
				return false;
			}

			// 違うのを表示している可能性があるので、表示を正しくする
			cardIcon.gameObject.SetActive(false);
			sphereIcon.gameObject.SetActive(false);
			// The buddy refresh follows the same steps as the sphere one, but with buddyInfoAry,
			// buddy deck checks and the buddy icon.
			buddyIcon.gameObject.SetActive(true);

			//インベントリーの状態を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//情報取得
			CardUtility.CardListInfo cardListInfo = CardUtility.GetCardListInfo(inventorySettings.ViewMode);
			if (this.itemIndex >= cardListInfo.sortedCardIndexAry.Length)
			{
				return false;
			}
			int cardIndex = cardListInfo.sortedCardIndexAry[this.itemIndex];
			if (cardIndex >= cardListInfo.buddyInfoAry.Length)
			{
				return false;
			}
			var info = cardListInfo.buddyInfoAry[cardIndex];

			//選択状態アイコンの表示設定  
			var equipDeckMask = default(BuddyIcon20_00.EquipArthurTypeMask);
			//カードアイコンにデータをセット
			buddyIcon.setDataFromBuddyInfo(info);

			switch (inventorySettings.StateKind)
			{
				case InventoryStateKind.EvoBaseSelect:
					// IsBuddyEvolutionPossible decides the effect, which is still parented to
					// cardIconLink.
					if (FusionChecker.IsBuddyEvolutionPossible(info.uniqid))
					{
						if (this.evolutionPossibleEffect != null)
						{
							// 既に表示済み
							break;
						}

						// 準備
						// エフェクトを表示する
						TSingleton<EffectMgr>.Current.create2DAsync(
							"ef_Cmn_EvolutionMark00",
							this.cardIconLink,
							0.0f,
							(efcObj) =>
							{
								if (this.evolutionPossibleEffect == null)
								{
									// 保持
									this.evolutionPossibleEffect = efcObj;
								}
								else
								{
									// 解放
									GameObject.Destroy(efcObj);
								}
							}
						);
					}
					else
					{
						UnityEngine.Object.Destroy(this.evolutionPossibleEffect);
						this.evolutionPossibleEffect = null;
					}
					break;
				default:
					if (this.evolutionPossibleEffect != null)
					{
						UnityEngine.Object.Destroy(this.evolutionPossibleEffect);
						this.evolutionPossibleEffect = null;
					}
					break;
			}

			// Sets one mask bit for each ARTHUR_TYPE whose selected deck contains this buddy.
			if (inventorySettings.isOpenExDeckEquip)
			{
				var context = DeckSl.Instance;
				for (var arthur = ARTHUR_TYPE.MERCENARY; (int)arthur < 5; ++arthur)
				{
					var deckInfo = context.GetDeckInfoProxy(arthur, context.GetArthurSelectedDeckIndex(arthur));
					if (DeckUtility.IsUseBuddyFromBuddyDeck(info, deckInfo))
					{
						equipDeckMask |= (BuddyIcon20_00.EquipArthurTypeMask)(1 << (int)arthur);
					}
				}
			}

			//選択可能判定
			isSelectable = IsSelectable(inventorySettings.StateKind, info.uniqid, info.buddyid);

			this.buddyIcon.setEquipArthurTypeMask(equipDeckMask, false);
			// Dims the buddy icon when it cannot be selected, then SetBuddyIcon sets the markers
			// for the state.
			this.buddyIcon.setFilterColor(!isSelectable);

			//アイコンの表示切替
			SetBuddyIcon(info.uniqid, info.buddyid);
			return true;
		}

		/// <summary> 選択状態アイコンの表示設定 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetCardIcon(long uniq_id, int id)
		{
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;
			// Called only from updateItemCard, so states reached here are seen in the Normal,
			// Material or Warehouse view. States not listed leave the markers as they were.
			switch (instance.StateKind)
			{
				case InventoryStateKind.ExpBaseSelect:
					this.SetExpBaseSelectIconDisplay(uniq_id, id);
					break;

				case InventoryStateKind.ExpMaterialSelect:
					this.SetExpMaterialSelectIconDisplay(uniq_id, id);
					break;
				// The sphere and buddy material states also land here when their material cards
				// are shown in a card-type view, and use the card material display.
				case InventoryStateKind.SphereExpMaterialSelect:
				case InventoryStateKind.BuddyExpMaterialSelect:
					this.SetExpMaterialSelectIconDisplay(uniq_id, id);
					break;

				case InventoryStateKind.EvoBaseSelect:
					this.SetEvoBaseSelectIconDisplay(uniq_id, id);
					break;
				// HowToGetCardSelect shares the evolution-base display, including the
				// evolution-possible effect.
				case InventoryStateKind.HowToGetCardSelect:
					this.SetEvoBaseSelectIconDisplay(uniq_id, id);
					break;

				case InventoryStateKind.EvoMaterialSelect:
					this.SetEvoMaterialSelectIconDisplay(uniq_id, id);
					break;



				case InventoryStateKind.DeckEdit:
					this.SetDeckAllEditIconDisplay(uniq_id, id, false);
					break;
				case InventoryStateKind.DeckOneEdit:
					this.SetDeckOneEditIconDisplay(uniq_id, id, false);
					break;
				case InventoryStateKind.SupportDeckEdit:
					this.SetDeckAllEditIconDisplay(uniq_id, id, true);
					break;
				case InventoryStateKind.SupportDeckOneEdit:
					this.SetDeckOneEditIconDisplay(uniq_id, id, true);
					break;

				// Sell and card-move selection share one display: a deck-use marker and the slot
				// index.
				case InventoryStateKind.SellSelect:
				case InventoryStateKind.CardMoveSelect:
					this.SetSellSelectIconDisplay(uniq_id, id);
					break;

				case InventoryStateKind.Inventory:
					this.SetInventoryIconDisplay(uniq_id, id);
					break;

				case InventoryStateKind.Exchange:
					this.SetExchangeIconDisplay(uniq_id, id);
					break;
				case InventoryStateKind.AutoFusionSelect:
					this.SetAutoFusionSelectIconDisplay(uniq_id, id);
					break;
				case InventoryStateKind.AutoLoveUpSelect:
					this.SetAutoLoveUpSelectIconDisplay(uniq_id, id);
					break;
			}
		}

		/// <summary> 表示設定：カード強化の基礎カード選択の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetExpBaseSelectIconDisplay(long uniq_id, int id)
		{
			// While the card is selected the select bar shows and the index is left as is;
			// otherwise the bar is hidden and the slot index from FindCardIndex is shown.
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//絆ランクアップ非表示
			this.cardIcon.setFameUpIconVisible(false);

			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			//強化対象
			if (IsNowSelected(uniq_id, id))
			{
				//選択バーを表示する
				this.cardIcon.setSelectIconVisible(true);
			}
			else
			{
				//選択アイコンを非表示にする
				this.cardIcon.setSelectIconVisible(false);

				//並び替え中は現在中どのロックにあるか表示する 
				this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));
			}

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：カード強化の素材カード選択の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetExpMaterialSelectIconDisplay(long uniq_id, int id)
		{
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			// The select icon here marks the fusion base, not a selected material; chosen
			// materials show through the slot index.
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//強化ベースパネル
			this.cardIcon.setSelectIconVisible(IsBaseSelect(uniq_id, id));

			//並び替え中は現在中どのロックにあるか表示する
			this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));

			//スタックカード設定
			SettingsStackCard(uniq_id, id);

			CardFusionDataPool pool = CardFusionDataPool.Instance;

			//合成前
			if (pool.BaseUniqId == 0)
			{
				// A BaseUniqId of 0 means no base has been chosen, and the fame-up icon keeps
				// whatever state it had.
				return;
			}

			//選択されているカードは置いておく（スキップ）
			bool visibleFameUp = false;
			if (pool.IsCardFusion)
			{
				var baseCard = CardMgr.Instance.GetCardInfoFromUniqID(pool.BaseUniqId);
				CardCsvData baseCardCsv = CardDataContainer.Instance.getCardCsvData(baseCard.cardid);
				// Compares against the icon's own Info, which setDataFromID filled before
				// SetCardIcon ran. The base card itself never gets the fame-up mark.
				if (this.cardIcon.Info.uniqid != baseCard.uniqid)
				{
					// 自分と基礎のカードが違う
					visibleFameUp = FusionChecker.IsFameUpCard( baseCard.cardid, this.cardIcon.Data.id );
					// The mark is dropped once the base is at its fame cap. For example, base fame
					// 5 with fame_max 5 hides it even for a matching card.
					if( baseCard.fame >= baseCardCsv.fame_max )
					{
						// 且つ、最大値
						visibleFameUp = false;
					}				
				}
			}
			//絆アップ表示
			this.cardIcon.setFameUpIconVisible(visibleFameUp);
		}

		/// <summary> 表示設定：進化の基礎カード選択の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetEvoBaseSelectIconDisplay(long uniq_id, int id)
		{
			//絆ランクアップ非表示
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			// Same selection display as the experience-base state, plus the evolution-possible
			// effect. Here IsEvolutionPossible is called with false, while the sphere refresh
			// passes true.
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			if (IsNowSelected(uniq_id, id))
			{
				//選択バーを表示する
				this.cardIcon.setSelectIconVisible(true);
			}
			else
			{
				//選択アイコンを非表示にする
				this.cardIcon.setSelectIconVisible(false);

				//並び替え中は現在中どのロックにあるか表示する
				this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));
			}

			//スタックカード設定
			SettingsStackCard(uniq_id, id);

			// 進化可能判定
			if (FusionChecker.IsEvolutionPossible(uniq_id, false))
			{
				// Returns early so that a second effect is not loaded while one is already shown.
				if (this.evolutionPossibleEffect != null)
				{
					// 既に表示済み
					return;
				}

				// 準備
				// エフェクトを表示する
				TSingleton<EffectMgr>.Current.create2DAsync(
					"ef_Cmn_EvolutionMark00",
					this.cardIconLink,
					0.0f,
					(efcObj) =>
					{
						if (this.evolutionPossibleEffect == null)
						{
							// 保持
							this.evolutionPossibleEffect = efcObj;
						}
						else
						{
							// 解放
							GameObject.Destroy(efcObj);
						}
					}
				);
			}
			else
			{
				UnityEngine.Object.Destroy(this.evolutionPossibleEffect);
				this.evolutionPossibleEffect = null;
			}
		}

		/// <summary> 表示設定：進化の素材カード選択の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetEvoMaterialSelectIconDisplay(long uniq_id, int id)
		{
			//絆ランクアップ非表示
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			// Stack cards never show the select bar even when selected; their selection shows
			// through the stack count from SettingsStackCard.
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			if (IsNowSelected(uniq_id, id) && (!CardMgr.Instance.isStackCard(id)))
			{
				//選択バーを表示する
				this.cardIcon.setSelectIconVisible(true);
			}
			else
			{
				//選択アイコンを非表示にする
				this.cardIcon.setSelectIconVisible(false);

				//並び替え中は現在中どのロックにあるか表示する
				this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));
			}

			// カードの進化可能表示を非表示に
			if (this.evolutionPossibleEffect != null)
			{
				UnityEngine.Object.Destroy(this.evolutionPossibleEffect);
				this.evolutionPossibleEffect = null;
			}

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：カードデッキ編集の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetDeckAllEditIconDisplay(long uniq_id, int id, bool ifSupportDeck)
		{
			//インベントリの情報を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			var context = DeckSl.Instance;
			var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);

			var isStackCard = CardMgr.Instance.isStackCard(id);

			// Both flags swap with ifSupportDeck. When editing the support deck, membership in the
			// main deck shows the deck-use marker and membership in the support deck shows the
			// select icon, and the other way round for the main deck. Stack cards get neither.
			bool isUsingDeck = isStackCard ? false :
				ifSupportDeck ? DeckUtility.IsUseCardFromDeck(uniq_id, deckInfo) :
				DeckUtility.IsUseCardFromSupportDeck(uniq_id, deckInfo);
			
			var isUseSupportDeck = isStackCard ? false :
					ifSupportDeck ? DeckUtility.IsUseCardFromSupportDeck(uniq_id, deckInfo) :
					DeckUtility.IsUseCardFromDeck(uniq_id, deckInfo);

			// Leader, index and select are reset first. The leader test compares this card with
			// SelectedList[EditDeckInfo.leader_card_idx], only for the main deck, non-stack cards
			// and a non-empty list. In the last branch the select icon is turned off again,
			// overriding the earlier deck-based value.
			this.cardIcon.setLeaderIconVisible(false);
			this.cardIcon.setSelectIndex(-1);
			this.cardIcon.setSelectIconVisible(isUseSupportDeck);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(isUsingDeck);

			//選択画像の表示
			if (IsNowSelected(uniq_id, id))
			{
				// カードデッキのリーダーか調べる
				if (!ifSupportDeck && !isStackCard && inventorySettings.SelectedList.Count != 0 && uniq_id == inventorySettings.SelectedList[inventorySettings.EditDeckInfo.leader_card_idx].UniqId)
				{
					// リーダーアイコンを表示
					this.cardIcon.setLeaderIconVisible(true);
				}
				else
				{
					//選択バーを表示する
					this.cardIcon.setSelectIconVisible(true);
				}
			}
			// カードデッキのリーダーか調べる
			else if (!ifSupportDeck && !isStackCard && inventorySettings.SelectedList.Count != 0 && uniq_id == inventorySettings.SelectedList[inventorySettings.EditDeckInfo.leader_card_idx].UniqId)
			{
				// リーダーアイコンを表示
				this.cardIcon.setLeaderIconVisible(true);
			}
			else
			{
				//選択アイコンを非表示にする
				this.cardIcon.setSelectIconVisible(false);
				//並び替え中は現在中どのロックにあるか表示する
				this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));
			}

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：カードデッキ一枚編集の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetDeckOneEditIconDisplay(long uniq_id, int id, bool ifSupportDeck)
		{
			// Kept separate from uniq_id so that the lambda below captures a local.
			var targetUniqId = uniq_id;
			//インベントリの情報を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//デッキデータ取得
			var context = DeckSl.Instance;
			var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);

			// A stack card is never treated as being in the deck. Otherwise membership in
			// SelectedList counts first, then the deck the edit is not aimed at, swapped by
			// ifSupportDeck as in the all-edit display.
			var isStackCard = CardMgr.Instance.isStackCard(id);

			// デッキの中にいるか調べる
			bool existInTargetDeck = isStackCard ? false :
				inventorySettings.SelectedList.Exists((data) => { return data.UniqId == targetUniqId; }) ? true :
				ifSupportDeck ? DeckUtility.IsUseCardFromDeck(uniq_id, deckInfo) :
				DeckUtility.IsUseCardFromSupportDeck(uniq_id, deckInfo);


			// All four markers are cleared first, so a card outside the deck ends with none.
			// Inside the deck, the keeper shows the leader icon or the select bar, and other cards
			// show the leader icon or the deck-use bar.
			this.cardIcon.setLeaderIconVisible(false);
			this.cardIcon.setSelectIndex(-1);
			this.cardIcon.setSelectIconVisible(false);
			this.cardIcon.setDeckSelectIconVisible(false);

			//選択画像の表示
			if (existInTargetDeck)
			{
				//デッキ中の時キーパーカードを判定する
				if (targetUniqId == inventorySettings.KeeperUniqId)
				{
					// カードデッキのリーダーか調べる
					if (!ifSupportDeck && !isStackCard && inventorySettings.SelectedList.Count != 0 && targetUniqId == inventorySettings.SelectedList[inventorySettings.EditDeckInfo.leader_card_idx].UniqId)
					{
						//リーダーアイコンを表示
						this.cardIcon.setLeaderIconVisible(true);
					}
					else
					{
						//選択バーを表示する
						this.cardIcon.setSelectIconVisible(true);
					}
				}
				// カードデッキのリーダーか調べる
				else if (!ifSupportDeck && !isStackCard && inventorySettings.SelectedList.Count != 0 && targetUniqId == inventorySettings.SelectedList[inventorySettings.EditDeckInfo.leader_card_idx].UniqId)
				{
					// リーダーアイコンを表示
					this.cardIcon.setLeaderIconVisible(true);
				}
				else
				{
					//デッキ使用中のバーを表示する
					this.cardIcon.setDeckSelectIconVisible(true);
				}
			}

			//スタックカード設定
			SettingsStackCard(targetUniqId, id);
		}

		/// <summary> 表示設定：売却素材カード選択の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetSellSelectIconDisplay(long uniq_id, int id)
		{
			//絆ランクアップ非表示
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：インベントリの場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetInventoryIconDisplay(long uniq_id, int id)
		{
			//絆ランクアップ非表示
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			this.cardIcon.setSelectIconVisible(false);
			this.cardIcon.setSelectIndex(-1);

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：交換面の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetExchangeIconDisplay(long uniq_id, int id)
		{
			//絆ランクアップ非表示
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance != null && CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：カード自動合成の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetAutoFusionSelectIconDisplay(long uniq_id, int id)
		{
			//絆ランクアップ非表示
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary> 表示設定：絆ランク自動上昇の場合 </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		private void SetAutoLoveUpSelectIconDisplay(long uniq_id, int id)
		{
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			this.cardIcon.setFameUpIconVisible(false);
			//デッキ使用中のオンオフ
			this.cardIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseCard(uniq_id, id));

			//選択画像の表示
			this.cardIcon.setSelectIndex(inventorySettings.FindCardIndex(uniq_id, id));

			//スタックカード設定
			SettingsStackCard(uniq_id, id);
		}

		/// <summary>
		/// Non-stack cards get 0 for both counters. Stack cards show the owned count from
		/// GetCardNum, and the value from FindCardIndex is passed as the selected-count display.
		/// </summary>
		private void SettingsStackCard(long uniq_id, int id)
		{
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			//スタックカードの表示設定
			if (CardMgr.Instance.isStackCard(id))
			{
				//アイテムを持っている数
				this.cardIcon.setVisibleStackCardNum(CardMgr.Instance.GetCardNum(id));
				//選択中の数を表示
				this.cardIcon.setVisibleStackCardSelect(inventorySettings.FindCardIndex(uniq_id, id));
			}
			else
			{
				//アイテムを持っている数
				this.cardIcon.setVisibleStackCardNum(0);
				//選択中の数を表示
				this.cardIcon.setVisibleStackCardSelect(0);
			}
		}

		/// <summary>
		/// 聖杯アイコンを設定します
		/// </summary>
		private void SetSphereIcon(long uniq_id, int id)
		{
			//インベントリの情報を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;
			// States not listed leave the sphere markers as they are.
			switch (inventorySettings.StateKind)
			{
				case InventoryStateKind.ExpBaseSelect:
				case InventoryStateKind.EvoBaseSelect:
				case InventoryStateKind.EvoMaterialSelect:
					//選択アイコンの表示
					if (IsNowSelected(uniq_id, id))
					{
						//選択薄枠を表示する
						this.sphereIcon.setVisibleSelect(true);
					}
					else
					{
						//選択アイコンを非表示にする
						this.sphereIcon.setVisibleSelect(false);
					}
					//デッキ使用中のオンオフ
					this.sphereIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseSphereDeck(uniq_id, id));
					//並び替え中は現在中どのロックにあるか表示する
					this.sphereIcon.setVisibleIndex(-1);
					break;
				// In sphere experience selection the select frame marks the fusion base, and
				// chosen materials show through FindSphereIndex.
				case InventoryStateKind.SphereExpMaterialSelect:
					// ベース選択ならば表示処理を行う
					this.sphereIcon.setVisibleSelect(IsBaseSelect(uniq_id, id));
					//並び替え中は現在中どのロックにあるか表示する
					this.sphereIcon.setVisibleIndex(inventorySettings.FindSphereIndex(uniq_id, id));
					//デッキ使用中のオンオフ
					this.sphereIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseSphereDeck(uniq_id, id));
					break;
				// The held sphere is the one matching KeeperUniqId. Its deck-use marker is
				// suppressed so that it shows only the select frame.
				case InventoryStateKind.SphereDeckOneEdit:
					//使用中判定
					var context = DeckSl.Instance;
					var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);
					var isUsingDeck = DeckUtility.IsUseSphereFromSphererDeck(uniq_id, deckInfo);
					//現在選択中判定
					var isNowSelected = (inventorySettings.KeeperUniqId == uniq_id);
					//選択表示判定
					sphereIcon.setVisibleSelect(isNowSelected);
					//デッキ使用中判定
					sphereIcon.setDeckSelectIconVisible(isUsingDeck && !isNowSelected);
					break;
				case InventoryStateKind.SphereDeckEdit:
					//装備中のデッキスロットを検索
					int setIndex = inventorySettings.FindSphereIndex(uniq_id, id);
					//デッキ中の表示
					sphereIcon.setDeckSelectIconVisible(false);
					// Slot 0 is the main sphere and gets the main-select frame. Any other
					// non-negative slot shows the normal frame, and -1 shows none.
					if (setIndex == 0)
					{
						// メイン聖杯
						sphereIcon.setVisibleMainSelect(true);
					}
					else
					{
						sphereIcon.setVisibleSelect(setIndex >= 0);
					}
					break;
				case InventoryStateKind.SellSelect:
					// セット先のスロットを探す
					int showIndex = inventorySettings.FindSphereIndex(uniq_id, id);
					sphereIcon.setVisibleIndex(showIndex);
					//デッキ使用中のオンオフ
					sphereIcon.setDeckSelectIconVisible (CardMgr.Instance.isUseSphereDeck(uniq_id, id));
					break;
				case InventoryStateKind.Inventory:
					//デッキ使用中のオンオフ
					sphereIcon.setDeckSelectIconVisible (CardMgr.Instance.isUseSphereDeck(uniq_id, id));
					//並び替え中は現在中どのロックにあるか表示する
					sphereIcon.setVisibleIndex(-1);
					break;
			}
		}

		/// <summary>
		/// バディアイコンを設定します
		/// </summary>
		private void SetBuddyIcon(long uniq_id, int id)
		{
			//インベントリの情報を取得
			CardInventorySettings inventorySettings = TSingleton<CardInventorySettings>.Instance;

			
			// States not listed leave the buddy markers as they are.
			switch (inventorySettings.StateKind)
			{
				case InventoryStateKind.ExpBaseSelect:
				case InventoryStateKind.EvoBaseSelect:
				case InventoryStateKind.EvoMaterialSelect:
					//選択アイコンの表示
					this.buddyIcon.setVisibleSelect(IsNowSelected(uniq_id, id));
					//並び替え中は現在中どのロックにあるか表示する
					this.buddyIcon.setVisibleIndex(-1);
					//デッキ使用中のオンオフ
					this.buddyIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseBuddyDeck(uniq_id, id));
					break;
				case InventoryStateKind.BuddyExpMaterialSelect:
					// ベース選択ならば表示処理を行う
					this.buddyIcon.setVisibleSelect(IsBaseSelect(uniq_id, id));
					//並び替え中は現在中どのロックにあるか表示する
					int cardIndex = inventorySettings.FindBuddyIndex(uniq_id, id);
					this.buddyIcon.setVisibleIndex(cardIndex);
					//デッキ使用中のオンオフ
					this.buddyIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseBuddyDeck(uniq_id, id));
					break;
				// All three markers are cleared first. In one-slot edit the leader is the deck's
				// first buddy slot, buddy_uniqid[0], not the first entry of SelectedList.
				case InventoryStateKind.BuddyDeckOneEdit:
					var context = DeckSl.Instance;
					DeckInfo deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);
					this.buddyIcon.setLeaderIconVisible(false);
					this.buddyIcon.setVisibleSelect(false);
					this.buddyIcon.setDeckSelectIconVisible(false);
					if (inventorySettings.SelectedList.Exists((data) => { return data.UniqId == uniq_id; }))
					{
						// デッキの中にいる
						if (uniq_id == inventorySettings.KeeperUniqId)    // デッキ中の時キーパーカードを判定する
						{
							// The keeper shows the leader icon if it sits in slot 0 and the select
							// bar otherwise. Other deck members show the leader icon or the
							// deck-use bar.
							if (inventorySettings.SelectedList.Count != 0 && uniq_id == deckInfo.buddy_uniqid[0])
							{
								//リーダーアイコンを表示
								this.buddyIcon.setLeaderIconVisible(true);
							}
							else
							{
								//選択バーを表示する
								this.buddyIcon.setVisibleSelect(true);
							}
						}
						else if (inventorySettings.SelectedList.Count != 0 && uniq_id == deckInfo.buddy_uniqid[0])
						{
							// リーダーアイコンを表示
							this.buddyIcon.setLeaderIconVisible(true);
						}
						else
						{
							//デッキ使用中のバーを表示する
							this.buddyIcon.setDeckSelectIconVisible(true);
						}
					}
					break;
				// In full buddy-deck edit the leader is SelectedList[0], and every other selected
				// buddy gets the select frame.
				case InventoryStateKind.BuddyDeckEdit:
					this.buddyIcon.setLeaderIconVisible(false);
					this.buddyIcon.setVisibleSelect(false);
					this.buddyIcon.setDeckSelectIconVisible(false);
					if (inventorySettings.SelectedList.Exists((data) => { return data.UniqId == uniq_id; }))
					{
						// デッキの中にいる
						if (inventorySettings.SelectedList.Count != 0 && uniq_id == inventorySettings.SelectedList[0].UniqId)
						{
							//リーダーアイコンを表示
							this.buddyIcon.setLeaderIconVisible(true);
						}
						else
						{
							//選択薄枠を表示する
							this.buddyIcon.setVisibleSelect(true);
						}
					}
					break;
				case InventoryStateKind.SellSelect:
					// 並び替え中は現在どのロックにあるか表示する
					int showIndex = inventorySettings.FindBuddyIndex(uniq_id, id);
					this.buddyIcon.setVisibleIndex(showIndex);
					//デッキ使用中のオンオフ
					this.buddyIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseBuddyDeck(uniq_id, id));
					break;
				case InventoryStateKind.Inventory:
					//デッキ使用中のオンオフ
					this.buddyIcon.setDeckSelectIconVisible(CardMgr.Instance.isUseBuddyDeck(uniq_id, id));
					//並び替え中は現在中どのロックにあるか表示する
					this.buddyIcon.setVisibleIndex(-1);
					break;
			}
		}

		/// <summary> 選択可能かどうかの判定をまとめた処理 </summary>
		/// <param name="inventoryState"></param>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool IsSelectable(InventoryStateKind inventoryState, long uniq_id, int id)
		{
			// Inventory and any state not listed are always selectable.
			switch (inventoryState)
			{
				case InventoryStateKind.ExpBaseSelect:
					return IsSelectableForBaseSelect(uniq_id, id);
				case InventoryStateKind.ExpMaterialSelect:
					return IsSelectableForMaterialSelect(uniq_id, id);
				case InventoryStateKind.SphereExpMaterialSelect:
					return IsSelectableForShprExpMaterialSelect(uniq_id, id);
				case InventoryStateKind.BuddyExpMaterialSelect:
					return IsSelectableForBuddyExpMaterialSelect(uniq_id, id);

				case InventoryStateKind.EvoBaseSelect:
				case InventoryStateKind.HowToGetCardSelect:
					return IsSelectableForEvoBaseSelect(uniq_id, id);
				case InventoryStateKind.EvoMaterialSelect:
					return IsSelectableForEvoMaterialSelect(uniq_id, id);

				case InventoryStateKind.DeckEdit:
					return IsSelectableForDeckEdit(uniq_id, id, false);
				case InventoryStateKind.DeckOneEdit:
					return IsSelectableForDeckOneEdit(uniq_id, id, false);
				case InventoryStateKind.SupportDeckEdit:
					return IsSelectableForDeckEdit(uniq_id, id, true);
                case InventoryStateKind.SupportDeckOneEdit:
                    return IsSelectableForDeckOneEdit(uniq_id, id, true);
                // The buddy and sphere full-deck edits go through IsSelectableForDeckEdit with
                // ifSupportDeck false; that method branches again on the view mode.
                case InventoryStateKind.BuddyDeckEdit:
					return IsSelectableForDeckEdit(uniq_id, id, false);

				case InventoryStateKind.BuddyDeckOneEdit:
					return IsSelectableForBuddyDeckOneEdit(uniq_id, id);
				case InventoryStateKind.SphereDeckEdit:
					return IsSelectableForDeckEdit(uniq_id, id, false);
				case InventoryStateKind.SphereDeckOneEdit:
					return IsSelectableForSphereDeckOneEdit(uniq_id, id);

				case InventoryStateKind.SellSelect:
					return IsSelectableForSellSelect(uniq_id, id);

				case InventoryStateKind.CardMoveSelect:
					return IsSelectableForCardMoveSelect(uniq_id, id);

				case InventoryStateKind.Exchange:
					return IsSelectableForExhangeSelect(uniq_id, id);
				case InventoryStateKind.AutoFusionSelect:
					return IsSelectableForAutoFusionSelect(uniq_id, id);
				case InventoryStateKind.AutoLoveUpSelect:
					return IsSelectableForAutoLoveUpSelect(uniq_id, id);

				case InventoryStateKind.Inventory:
					return true;
				default:
					return true;
			}
		}

		/// <summary> 基礎カード選択時の処理 </summary>
		private bool IsSelectableForBaseSelect(long uniq_id, int id)
		{
			// The Warehouse view accepts every item. Sphere, buddy and card views then each ask
			// FusionChecker whether a power-up is possible.
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
			{
				return true;
			}
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return FusionChecker.IsPowerupPossible(uniq_id, id, true);
			}
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				return FusionChecker.IsBuddyPowerupPossible(uniq_id, id);
			}
			return FusionChecker.IsPowerupPossible(uniq_id, id, false);
		}

		/// <summary> 進化ベースカード選択時の処理 </summary>
		private bool IsSelectableForEvoBaseSelect(long uniq_id, int id)
		{
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
			{
				return true;
			}
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return FusionChecker.IsExistFutureEvolutionSphere(uniq_id);
			}
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				return FusionChecker.IsExistFutureEvolutionBuddy(uniq_id);
			}
			return FusionChecker.IsExistFutureEvolutionCard(uniq_id, id);
		}

		/// <summary> カード強化の素材カードの選択処理 </summary>
		private bool IsSelectableForMaterialSelect(long uniq_id, int id)
		{
			// 聖杯はだめ
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return false;
			}
			// バディはだめ
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				return false;
			}
			// 選択済みならOK
			if (IsNowSelected(uniq_id, id))
			{
				// Returning true before the lock and capacity checks keeps an already chosen
				// material selectable even when the selection is full or the base is maxed.
				return true;
			}
			// 基礎なのはNG
			if( IsBaseSelect(uniq_id, id))
			{
				return false;
			}
			// カードは素材にできないのでだめ
			if (CardMgr.Instance.isSphereMaterialCard(id))
			{
				return false;
			}
			// カードは素材にできないのでだめ
			if (CardMgr.Instance.isBuddyMaterialCard(id))
			{
				return false;
			}
			// ロックされていたらだめ
			if (CardUtility.GetCardInfoFromID(uniq_id, id).is_lock != 0)
			{
				return false;
			}
			//素材数が満杯ならだめ
			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}

			// 絆もLvも限界
			if (TSingleton<CardInventorySettings>.Instance.IsBaseCardLvMax() && TSingleton<CardInventorySettings>.Instance.IsBaseCardFameMax(id))
			{
				// Rejects only when the base is at both its level cap and its fame cap for this
				// card; with either below its cap the card is still accepted.
				return false;
			}

			return true;
		}

		/// <summary> 聖杯強化素材カードの選択処理 </summary>
		private bool IsSelectableForShprExpMaterialSelect(long uniq_id, int id)
		{
			//既に選択されたものならOK
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}
			// ベース選択なのでだめ
			if (IsBaseSelect(uniq_id, id))
			{
				return false;
			}

			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;

			// The lock check depends on the view mode. Card views check the card's lock, the
			// Sphere view checks the sphere's lock, and the Material view requires a sphere
			// experience material. The Buddy view gets none of these checks.
			switch (instance.ViewMode)
			{
				case InventoryViewMode.Normal:
				case InventoryViewMode.Warehouse:
					//ロックされていたらだめ
					if (CardUtility.GetCardInfoFromID(uniq_id, id).is_lock != 0)
					{
						return false;
					}
					break;
				case InventoryViewMode.Sphere:
					//ロックされていたらだめ
					var sphrInfo = CardMgr.Instance.GetSphereInfo(uniq_id);
					if (sphrInfo.is_lock != 0)
					{
						return false;
					}
					break;
				case InventoryViewMode.Material:
					//聖杯強化素材でなければだめ
					if (!CardMgr.Instance.isSphereExpMaterialCard(id))
					{
						return false;
					}
					break;
			}

			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}

			//基礎聖杯がＬｖＭＡＸならだめ
			if (CardInventorySettings.Instance.IsBaseSphrLvMax())
			{
				return false;
			}

			//選択OK
			return true;
		}

		/// <summary> バディ強化素材カードの選択処理 </summary>
		private bool IsSelectableForBuddyExpMaterialSelect(long uniq_id, int id)
		{
			//既に選択されたものならOK
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}
			// ベース選択なのでだめ
			if (IsBaseSelect(uniq_id, id))
			{
				return false;
			}

			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;

			// The Buddy view checks the buddy's lock and the Material view requires a buddy
			// experience material. Other views skip to the capacity check.
			switch (instance.ViewMode)
			{
				case InventoryViewMode.Buddy:
					//ロックされていたらだめ
					var buddyInfo = CardMgr.Instance.GetBuddyInfo(uniq_id);
					if (buddyInfo.is_lock != 0)
					{
						return false;
					}
					break;
				case InventoryViewMode.Material:
					//バディ強化素材でなければだめ
					if (!CardMgr.Instance.isBuddyExpMaterialCard(id))
					{
						return false;
					}
					break;
			}
			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}

			//基礎バディがＬｖＭＡＸならだめ
			if (CardInventorySettings.Instance.IsBaseBuddyLvMax())
			{
				return false;
			}

			//選択OK
			return true;
		}

		/// <summary> 進化素材カードの選択処理 </summary>
		private bool IsSelectableForEvoMaterialSelect(long uniq_id, int id)
		{
			// The sphere and buddy branches treat only MaterialUniqIds[0] as the current material,
			// while the card branch uses MaterialIndex.
			CardFusionDataPool context = CardFusionDataPool.Instance;

			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				// ベースがだめ
				if (context.EvoBaseUniqId == uniq_id)
				{
					return false;
				}

				// 選択中の素材ならOK
				if (context.MaterialUniqIds[0] == uniq_id)
				{
					return true;
				}

				// ロックされていないか
				var sphrInfo = TSingleton<CardMgr>.Current.GetSphereInfo(uniq_id);
				if (sphrInfo.is_lock != 0)
				{
					return false;
				}

				// 聖杯か
				var csv = SphrContainer.Instance.getData(id);
				// Besides the base and lock checks, a sphere material must be a chalice according
				// to its CSV data.
				if (!csv.isChalice())
				{
					return false;
				}
				return true;
			}
			// 聖杯ではないとしたら

			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				// ベースがだめ
				if (context.EvoBaseUniqId == uniq_id)
				{
					return false;
				}

				// 選択中の素材ならOK
				if (context.MaterialUniqIds[0] == uniq_id)
				{
					return true;
				}

				// ロックされていないか
				var buddyInfo = TSingleton<CardMgr>.Current.GetBuddyInfo(uniq_id);
				if (buddyInfo.is_lock != 0)
				{
					return false;
				}
				return true;
			}

			// カード
			bool isStackCard = CardMgr.Instance.isStackCard(id);

			// スタックを検索
			if (context.MaterialUniqIds == null || context.MaterialIds == null || context.MaterialNums == null)
			{
				// If any of the three material arrays is null, every card is accepted without the
				// checks below.
				return true;
			}
			else if (context.MaterialUniqIds.Length <= context.MaterialIndex || context.MaterialIds.Length <= context.MaterialIndex || context.MaterialNums.Length <= context.MaterialIndex)
			{
				// A MaterialIndex past the end of any material array also accepts every card.
				return true;
			}
			// 以前の選択状態ならOK
			else if (context.MaterialUniqIds[context.MaterialIndex] != 0 && context.MaterialUniqIds[context.MaterialIndex] == uniq_id && !isStackCard)
			{
				// A non-stack card already in the slot being edited stays selectable, so it can be
				// picked again or swapped out.
				return true;
			}

			//選択ずみならだめ
			if (IsNowSelected(uniq_id, id) && (!CardMgr.Instance.isStackCard(id)))
			{
				// Any other selected non-stack card is refused, so one card cannot fill two
				// material slots. Stack cards skip this check.
				return false;
			}

			// ベースはだめ
			if (IsBaseSelect(uniq_id, id))
			{
				return false;
			}

			// ほかカードの条件
			CardInfo cardinfo = CardUtility.GetCardInfoFromID(uniq_id, id);

			// ロックされていたらだめ
			if (cardinfo == null)
			{
				return false;
			}
			if (cardinfo.is_lock != 0)
			{
				return false;
			}

			//素材できる個数に達っしていたらだめ
			if (!FusionChecker.IsUsableEvoMaterialCardNum(cardinfo.cardid))
			{
				// Refuses a card id once FusionChecker reports that no more of it can be used as
				// evolution material.
				return false;
			}

			//選択OK
			return true;
		}

		/// <summary> カードデッキ選択時の処理 </summary>
		private bool IsSelectableForDeckEdit(long uniq_id, int id, bool ifSupportDeck)
		{
			//インベントリの情報を取得
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;

			// 押せるかどうか
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
			{
				// The Warehouse view accepts every item, and items already selected are accepted
				// before any deck check.
				return true;
			}

			//既に選択されたものならOK
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}


			var context = DeckSl.Instance;
			var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);

			if (deckInfo == null)
			{
				return false;
			}

			//現在開いているインベントリの種類で判定を切り替える
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				var sphereInfo = CardMgr.Instance.GetSphereInfo(uniq_id);
				var csv = SphrContainer.Instance.getData(id);

				// 装備可能条件がだめ
				if (!csv.is_equip_limit[deckInfo.arthur_type - 1])
				{
					// is_equip_limit is indexed by arthur_type minus one, so arthur_type 1 reads
					// element 0.
					return false;
				}
				// デッキに入っている
				long[] groupAry = instance.GroupUniqIdAry;
				// A sphere matching one in GroupUniqIdAry by IsSameSphereFromGroup's test (a
				// result above 0) is refused.
				if (CardUtility.IsSameSphereFromGroup(sphereInfo, csv, groupAry) > 0)
				{
					return false;
				}
			}
			else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				var buddyInfo = CardMgr.Instance.GetBuddyInfo(uniq_id);
				var csv = BuddyDataContainer.Instance.getBuddyCsvData(id);

				// デッキに入っている
				long[] groupAry = instance.GroupUniqIdAry;
				if (CardUtility.IsSameBuddyFromGroup(buddyInfo, csv, groupAry) > 0)
				{
					return false;
				}
			}
			else
			{
				CardInfo cardInfo = CardUtility.GetCardInfoFromID(uniq_id, id);

				var csv = cardInfo != null ? CardDataContainer.Instance.getCardCsvData(cardInfo.cardid) : null;

				//魔法書は選択不可
				if (CardMgr.Instance.isStackCard(csv))
				{
					return false;
				}

				// Starts at 1 so that only a zero or negative result from the DeckUtility checks
				// can refuse the card.
				int isSet = 1;
				long[] groupAry = instance.GroupUniqIdAry;

				if (!ifSupportDeck)
				{
					isSet = DeckUtility.IsSetMainDeck(cardInfo, csv, groupAry, deckInfo.support_card_uniqid);
				}
				else
				{
					var arthurCardSlotInfo = CardMgr.Instance.OwnData.getSupportCardSlotInfo((ARTHUR_TYPE)deckInfo.arthur_type);
					// Uses the unlocked support-slot count for this arthur type, or 0 when there
					// is no slot info.
					sbyte lockSlotNum = arthurCardSlotInfo != null ? arthurCardSlotInfo.unlock_slot_num : (sbyte)0;
					isSet = DeckUtility.IsSetSupportDeck(cardInfo, csv, deckInfo.card_uniqid, groupAry, lockSlotNum);
				}

				// 選択できないパターンか
				if (isSet <= 0)
				{
					// A result of 0 or any negative value refuses the card, except -5 and -2.
					// Those two continue to the deck-size check; for example, -2 passes here while
					// -1 returns false.
					switch (isSet)
					{
						case -5:
						case -2:
							break;
						default:
							return false;
					}
				}
			}

			// 枚数オーバーしているか
			if (instance.IsSelectedDeckCardMaximum())
			{
				return false;
			}

			//選択OK
			return true;
		}

		/// <summary> カードデッキに入っているカード一枚編集の処理 </summary>
		private bool IsSelectableForDeckOneEdit(long uniq_id, int id, bool ifSupportDeck)
		{
			//インベントリの情報を取得
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;

			//編集したカードを取得
			CardInfo cardInfo = CardUtility.GetCardInfoFromID(uniq_id, id);
			CardCsvData cardCsv = cardInfo != null ? CardDataContainer.Instance.getCardCsvData(cardInfo.cardid) : null;

			// 押せるかどうか
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Warehouse))
			{
				// Warehouse accepts before the deck lookup, and the Sphere view always refuses in
				// card one-slot edit.
				return true;
			}

			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				// The stack-card check further down uses cardCsv, which is null when the card info
				// could not be found.
				return false;
			}

			//対象カードリストの情報を取得
			var context = DeckSl.Instance;
			var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);

			if (deckInfo == null)
			{
				return false;
			}

			if (CardMgr.Instance.isStackCard(cardCsv))
			{
				return false;
			}


			//既に選択されたものならOK
			long selectCardUniqId = instance.nowSelectedDeckCardUniqueID;
			// The card currently held for editing (a non-zero nowSelectedDeckCardUniqueID) stays
			// selectable.
			if (selectCardUniqId != 0L && selectCardUniqId == uniq_id)
			{
				return true;
			}

			//現在選択中のキーパーカードユニークＩＤがデッキにはいっているか取得
			if (selectCardUniqId != 0L)
			{
				CardInfo keeperCardInfo = CardMgr.Instance.GetCardInfoFromUniqID(selectCardUniqId);
				//交換可能かどうかを判断する
				var setCardInfo = cardInfo;
				var isNotUseSameIncludeLock = true;
				// While a card is held, IsSameCard is called with mode 1 for the main deck or 2
				// for the support deck; a non-zero result means the two cards can be exchanged.
				var setIncludelockslotmode = !ifSupportDeck ? 1 : 2;
				if (CardUtility.IsSameCard(keeperCardInfo, setCardInfo, isNotUseSameIncludeLock, setIncludelockslotmode) != 0)
				{
					if (!ifSupportDeck)
					{
						// For the main deck the swap is allowed only when IsSameCardFromGroup
						// against the support deck returns 0 or 2. The support deck allows it
						// without that check.
						int isSameGroup = CardUtility.IsSameCardFromGroup(cardInfo, cardCsv, deckInfo.support_card_uniqid, false, 2);
						//「0 / 0」 /「2 / 0」の場合はＯＫ
						if (isSameGroup == 0 || isSameGroup == 2 )
						{
							return true;
						}
						return false;
					}
					return true;
				}
			}

			int isSet = 1;
			long[] groupAry = instance.GroupUniqIdAry;

			if (!ifSupportDeck)
			{
				//デッキにはまるかどうか？
				isSet = DeckUtility.IsSetMainDeck(cardInfo, cardCsv, groupAry, deckInfo.support_card_uniqid);
			}
			else
			{
				var arthurCardSlotInfo = CardMgr.Instance.OwnData.getSupportCardSlotInfo((ARTHUR_TYPE)deckInfo.arthur_type);
				sbyte lockSlotNum = arthurCardSlotInfo != null ? arthurCardSlotInfo.unlock_slot_num : (sbyte)0;
				isSet = DeckUtility.IsSetSupportDeck(cardInfo, cardCsv, deckInfo.card_uniqid, groupAry, lockSlotNum);
			}

			//選択できないパターンならはねる
			if (isSet <= 0)
			{
				switch (isSet)
				{
					case -5:
					case -2:
						break;
					default:
						return false;
				}
			}

			//選択OK
			return true;
		}

		/// <summary> バディデッキに入っているカード一枚編集の処理 </summary>
		private bool IsSelectableForBuddyDeckOneEdit(long uniq_id, int id)
		{
			// Copied to a local so that the Array.Find lambda captures it.
			var targetUniqId = uniq_id;
			//インベントリの情報を取得
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;
			
			//バディ以外ならはねる
			if (!CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				// Buddy one-slot edit accepts nothing outside the Buddy view and nothing the
				// player does not own.
				return false;
			}

			//編集したバディを取得
			var buddyInfo = System.Array.Find(CardMgr.Instance.OwnData.BuddyInfoAry, (info) => info.uniqid == targetUniqId);
			if (buddyInfo == null)
			{
				return false;
			}
			var buddyCSV = BuddyDataContainer.Instance.getBuddyCsvData(id);

			//対象カードリストの情報を取得
			var context = DeckSl.Instance;
			var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);

			if (buddyCSV == null)
			{
				// 有り得ないとは
				return false;
			}
			if (deckInfo == null)
			{
				return false;
			}

			// The buddy in slot EditSlotIndex is looked up. Replacing it with one of the same
			// same_cardid is always allowed.
			var otherBuddyInfo = CardMgr.Instance.GetBuddyInfo(deckInfo.buddy_uniqid[instance.EditSlotIndex]);
			if (otherBuddyInfo != null)
			{
				// 編集中のスロットに同じ種類が入っている場合は選択可能としておく
				var otherBuddyCSV = BuddyDataContainer.Instance.getBuddyCsvData(otherBuddyInfo.buddyid);
				// The check runs before the duplicate test below, so a buddy of the same kind as
				// the slot's buddy is accepted even when its id is already in the deck.
				if (buddyCSV != null && buddyCSV.same_cardid == otherBuddyCSV.same_cardid)
				{
					return true;
				}
			}

			// デッキの中にいるかどうか
			var isUseId = DeckUtility.IsUseBuddyFromBuddyDeck(targetUniqId, deckInfo);
			// A buddy already in the deck is accepted. One that is not in the deck is refused when
			// the deck already holds a buddy with the same id.
			if (!isUseId)
			{
				var isUseSameId = DeckUtility.IsUseSameBuddyFromBuddyDeck(id, deckInfo);
				// 同じものが既にデッキに入っているか
				if (isUseSameId)
				{
					return false;
				}
			}

			//選択OK
			return true;
		}

		/// <summary> 聖杯デッキのセットカードの変更 </summary>
		private bool IsSelectableForSphereDeckOneEdit(long uniq_id, int id)
		{
			// The same steps as the buddy one-slot check, plus the arthur equip limit, with
			// same_sphrid deciding the same-kind case.
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;

			//編集したカードを取得
			var sphrInfo = System.Array.Find(CardMgr.Instance.OwnData.SphrInfoAry, (info) => info.uniqid == uniq_id);
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere) == false)
			{
				return false;
			}
			if (sphrInfo == null)
			{
				return false;
			}
			//編集したカードを取得
			var sphrCSV = SphrContainer.Instance.getData(id);

			//対象カードデッキの情報を取得
			var context = DeckSl.Instance;
			var deckInfo = context.GetDeckInfoProxy(context.ArthurType, context.DeckIndex);

			if (sphrCSV == null)
			{
				//有りえないとは思うけど、装備不可にする
				return false;
			}
			if (deckInfo == null)
			{
				return false;
			}
			// Indexed by arthur_type minus one, as in the full deck edit.
			if (!sphrCSV.is_equip_limit[deckInfo.arthur_type - 1])
			{
				//装備条件を満たしていないのでだめ
				return false;
			}

			//編集中のスロットの聖杯と同じ種類か調べる
			var instance2 = CardMgr.Instance.GetSphereInfo(deckInfo.sphr_uniqid[instance.EditSlotIndex]);
			// The sphere in slot EditSlotIndex is looked up. Replacing it with one of the same
			// same_sphrid is accepted before the duplicate test.
			if (instance2 != null)
			{
				var sphrCSV2 = SphrContainer.Instance.getData(instance2.sphrid);
				//同じものが既にセットされていたらＯＫ
				if (sphrCSV != null && sphrCSV.same_sphrid == sphrCSV2.same_sphrid)
				{
					return true;
				}
			}

			// A sphere not yet in the deck is refused when the deck already holds a sphere with
			// the same id.
			var isUseId = DeckUtility.IsUseSphereFromSphererDeck(uniq_id, deckInfo);
			if (!isUseId)
			{
				var isUseSameId = DeckUtility.IsUseSameSphereFromSphererDeck(id, deckInfo);
				// 同じものが既にデッキに入っているか
				if(isUseSameId)
				{
				return false;
				}
			}

			//選択OK
			return true;
		}

		/// <summary> 売却選択時の処理 </summary>
		private bool IsSelectableForSellSelect(long uniq_id, int id)
		{
			//すでに選択済みならＯＫ
			if (IsNowSelected(uniq_id, id))
			{
				// Selected items stay selectable so they can be deselected, even when the list is
				// full.
				return true;
			}

			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				//聖杯売却
				var sphrInfo = System.Array.Find(CardMgr.Instance.OwnData.SphrInfoAry, (info) => info.uniqid == uniq_id);
				if (sphrInfo.is_lock != 0)
				{
					return false;
				}
				var sphrCsv = SphrContainer.Instance.getData(sphrInfo.sphrid);
				// Only spheres of type CHALICE can be sold, and only when unlocked and the
				// selection is not full.
				if (sphrCsv.type != SPHR_TYPE.CHALICE)
				{
					return false;
				}
				if (CardInventorySettings.Instance.IsSelectedMaximum())
				{
					return false;
				}
				return true;
			}
			else if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Buddy))
			{
				//バディ売却
				var buddyInfo = System.Array.Find(CardMgr.Instance.OwnData.BuddyInfoAry, (info) => info.uniqid == uniq_id);
				// Buddies need only to be unlocked and fit in the selection; no type check
				// applies.
				if (buddyInfo.is_lock != 0)
				{
					return false;
				}
				var buddyCsv = BuddyDataContainer.Instance.getBuddyCsvData(buddyInfo.buddyid);
				if (CardInventorySettings.Instance.IsSelectedMaximum())
				{
					return false;
				}
				return true;
			}
			else
			{
				//カード売却
				CardInfo cardInfo = CardUtility.GetCardInfoFromID(uniq_id, id);
				if (cardInfo == null)
				{
					return false;
				}


				//ロックされていたらだめ
				if (cardInfo.is_lock != 0)
				{
					return false;
				}

				//素材数が満杯ならだめ
				if (CardInventorySettings.Instance.IsSelectedMaximum())
				{
					return false;
				}
			}

			//選択OK
			return true;
		}

		/// <summary> カードアイテム移動時の処理 </summary>
		private bool IsSelectableForCardMoveSelect(long uniq_id, int id)
		{
			// The Sphere view is refused; buddies and cards need only a free place in the
			// selection unless they are already selected.
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return false;
			}

			//すでに選択済みならＯＫ
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}

			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}
			//選択OK
			return true;
		}

		/// <summary> カード交換時の処理 </summary>
		private bool IsSelectableForExhangeSelect(long uniq_id, int id)
		{
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return false;
			}

			//すでに選択済みならＯＫ
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}

			CardInfo cardInfo = CardUtility.GetCardInfoFromID(uniq_id, id);
			if (cardInfo == null)
			{
				return false;
			}

			//ロックされていたらだめ
			if (cardInfo.is_lock != 0)
			{
				return false;
			}

			//素材数が満杯ならだめ
			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}

			//選択OK
			return true;
		}

		/// <summary>
		/// Refuses the Sphere view, then accepts selected cards, and otherwise requires card info,
		/// CSV data and room in the selection.
		/// </summary>
		private bool IsSelectableForAutoFusionSelect(long uniq_id, int id)
		{
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return false;
			}

			//すでに選択済みならＯＫ
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}

			//カード情報取得
			CardInfo cardInfo = CardUtility.GetCardInfoFromID(uniq_id, id);
			if (cardInfo == null)
			{
				return false;
			}

			//カードデータ取得
			CardCsvData cardCsv = CardDataContainer.Instance.getCardCsvData(id);
			if (cardCsv == null)
			{
				return false;
			}

			//限界以上の物な場合は選択できない
			if (cardInfo.lv >= cardInfo.lv_max && cardInfo.fame >= cardCsv.fame_max)
			{
				// Refuses only when both level and fame are at their caps. For example, level 50
				// of 50 with fame 3 of 5 is still selectable.
				return false;
			}

			//素材数が満杯ならだめ
			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}

			//選択OK
			return true;
		}

		private bool IsSelectableForAutoLoveUpSelect(long uniq_id, int id)
		{
			if (CardInventoryDefs.isInventoryViewMode(InventoryViewMode.Sphere))
			{
				return false;
			}

			//すでに選択済みならＯＫ
			if (IsNowSelected(uniq_id, id))
			{
				return true;
			}

			//カード情報取得
			CardInfo cardInfo = CardUtility.GetCardInfoFromID(uniq_id, id);
			if (cardInfo == null)
			{
				return false;
			}

			//カードデータ取得
			CardCsvData cardCsv = CardDataContainer.Instance.getCardCsvData(id);
			if (cardCsv == null)
			{
				return false;
			}

			//限界以上の物な場合は選択できない
			if (cardInfo.love >= cardCsv.love_max)
			{
				// A card whose love has reached love_max is refused; level and fame are not
				// checked here.
				return false;
			}

			//素材数が満杯ならだめ
			if (CardInventorySettings.Instance.IsSelectedMaximum())
			{
				return false;
			}

			//選択OK
			return true;
		}

		/// <summary> 基礎カードかどうかを判定する </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool IsBaseSelect(long uniq_id, int id)
		{
			var pool = CardFusionDataPool.Instance;
			// During card fusion a stack card never counts as the base, whatever BaseUniqId holds;
			// otherwise only the uniq id is compared.
			if (pool.IsCardFusion && CardMgr.Instance.isStackCard(id))
			{
				return false;
			}

			return pool.BaseUniqId == uniq_id;
		}

		/// <summary> 現在選択中のカードかどうか </summary>
		/// <param name="uniq_id"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private bool IsNowSelected(long uniq_id, int id)
		{
			//インベントリの情報を取得
			CardInventorySettings instance = TSingleton<CardInventorySettings>.Instance;

			bool isNowSelected = false;
			bool isStackCard = false;
			// Sphere and buddy views never treat an entry as a stack card, so their ids never
			// reach isStackCard.
			switch (instance.ViewMode)
			{
				case InventoryViewMode.Sphere:
				case InventoryViewMode.Buddy:
					break;
				default:
					isStackCard = CardMgr.Instance.isStackCard(id);
					break;
			}
			if (isStackCard)
			{
				// A stack card counts as selected when any stack entry with the same Id is in the
				// list, so every copy of that id shows as selected; other entries match by UniqId.
				isNowSelected = instance.SelectedList.Exists((data) => { return (data.IsStack == true && data.Id == id); });
			}
			else
			{
				isNowSelected = instance.SelectedList.Exists((data) => { return data.UniqId == uniq_id; });
			}

			return isNowSelected;
		}
	}
}
