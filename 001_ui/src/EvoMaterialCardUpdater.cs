/*
 * Drives the evolution-material panel: it loads one card icon per slot, fills the material arrays
 * of the shared fusion data pool, and draws each slot from those arrays. Awake starts an
 * asynchronous icon load for every slot, and each load callback asks for a redraw. Drawing and
 * auto-fill both wait until every slot holds an icon. AutoSetMaterial picks a fill routine by the
 * pool's BaseType: sphere, buddy, or card for any other value. UpdateMaterialDisp reads
 * EvoMaterialUniqueIDArray, EvoMaterialCardIDArray and EvoMaterialSelectCardIDArray as arrays
 * indexed by slot, and either shows placeholders, refreshes a picker list, or calls a renderer for
 * the evolution type.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using ui.common;


/// <summary>
/// Per-slot state lives in arrays that share one slot index: materialLinkSlots, materialHaveLabels,
/// materialBackObject, iconObjects and materialCardIconList. Each of these must have at least as
/// many entries as materialLinkSlots.
/// </summary>
public class EvoMaterialCardUpdater : INSMonoBehaviour
{

	/// <summary>
	/// Sprite names that KnightsEvoDisp and GodEvoDisp write into iconObjects on every draw.
	/// </summary>
	private readonly string KnightsEvoIconSproteNameString	= "Deck_CardIcon";
	private readonly string GodEvoIconSproteNameString 		= "Fusion_Fame";

	/// <summary>
	/// The length of this array sets the slot count: Awake sizes materialCardIconList from it, and
	/// every display loop walks that list.
	/// </summary>
	[SerializeField]
	Transform[] materialLinkSlots;

	[SerializeField]
	UILabel[] materialHaveLabels;

	[SerializeField]
	GameObject[] materialBackObject;

	[SerializeField]
	UISprite[] iconObjects;

	[SerializeField]
	GameObject cardMaterialObject;
	
	[SerializeField]
	ui.common.DynamicPicker sphereMaterialList;

	[SerializeField]
	ui.common.DynamicPicker buddyMaterialList;

	/// <summary>
	/// Filled by the async load callbacks, one entry per slot. A null entry means the load has not
	/// finished or returned nothing, and AutoSetMaterial and UpdateMaterialDisp return early while
	/// any entry is null.
	/// </summary>
	GameObject[] materialCardIconList;



	/// <summary>
	/// Starts one icon load per slot. There is no ordering between the callbacks, so each one
	/// writes only its own index.
	/// </summary>
	void Awake()
	{
		this.materialCardIconList = new GameObject[this.materialLinkSlots.Length];

		foreach (var tmp in this.materialLinkSlots.Select( (slot, slotIndex) =>
			new {
				slot,
				slotIndex = slotIndex
			}
		)) {

			// Copies the index into a local that the delegate below captures, so each callback
			// stores its icon in its own slot.
			int index = tmp.slotIndex;

			// The result is stored even when it is null. A null result leaves the slot empty, so
			// the display gates never pass for this component.
			UIMgr.create2DAsync("Card/Card20_00", this.materialLinkSlots[index].transform, delegate(GameObject go)
			{ 
				this.materialCardIconList[index] = go;

				if(go == null ) return;

				CardIcon20_00 cardIcon = go.GetComponent<CardIcon20_00>();

				// Setting viewMode to None is skipped when the loaded object has no CardIcon20_00
				// component. The display methods later call GetComponent<CardIcon20_00>() on it
				// without a check.
				if(cardIcon != null )
					cardIcon.viewMode = CardIcon20_00.ViewMode.None;

				// GetComponents checks only the icon's root object, so colliders on child objects
				// stay enabled.
				foreach (Collider collider in go.GetComponents<Collider>())
				{
					collider.enabled = false;
				}
				// Every finished load requests a redraw, but only the last one to finish gets past
				// the null checks in UpdateMaterialDisp. The first full draw therefore happens
				// once all icons exist.
				this.UpdateMaterial();
			}
			,  this);
		}
	}

	/// <summary>
	/// Destroys the icons this component created and clears their entries, then runs the base
	/// cleanup. The null check covers a destroy that happens before Awake set up the list.
	/// </summary>
	protected override void OnDestroy()
	{
		if( materialCardIconList != null )
		{
			for( int i= 0, nMax = materialCardIconList.Length;  i <nMax; ++ i )
			{
				if( materialCardIconList[i] != null )
				{
					UnityEngine.Object.Destroy(materialCardIconList[i]);
					materialCardIconList[i] = null;
				}
			}
		}

		base.OnDestroy();
	}

	/// <summary>
	/// Passes through the sphere picker's current selection. The selection is kept across redraws
	/// by UpdateMaterialDisp as long as it stays in range.
	/// </summary>
	public int GetSphereMaretialIndex()
	{
		return sphereMaterialList.item_select_index;
	}
	
	/// <summary>
	/// Reports the sphere picker's scroll-end state straight from the DynamicPicker.
	/// </summary>
	public bool IsSphereMaretialScrollEnd()
	{
		return sphereMaterialList.isScrollEnd();
	}

	/// <summary>
	/// Buddy counterparts of the two sphere accessors above, read from buddyMaterialList.
	/// </summary>
	public int GetBuddyMaretialIndex()
	{
		return buddyMaterialList.item_select_index;
	}
	
	public bool IsBuddyMaretialScrollEnd()
	{
		return buddyMaterialList.isScrollEnd();
	}

	/// <summary>
	/// Public entry that the icon-load callbacks also use. It only redraws and does not change the
	/// pool's arrays.
	/// </summary>
	public void UpdateMaterial()
	{
		this.UpdateMaterialDisp();
	}

	/// <summary>
	/// Needs every icon loaded, like the display does. When EvoBaseUniqueID is 0, no fill runs, but
	/// the redraw still happens and shows the placeholder state.
	/// </summary>
	public void AutoSetMaterial()
	{
		if( materialCardIconList == null ) return;
		if( materialCardIconList.Any( icon => (icon == null)  )) return;

		fusion.CardFusionDataPool	cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		if( cardFusionDataPool_instance == null )
			return;

		if( cardFusionDataPool_instance.EvoBaseUniqueID != 0 ) {
			switch( cardFusionDataPool_instance.BaseType )
			{
			case fusion.CardFusionDataPool.BASE_TYPE.SPHERE:
				AutoSetSphereMaterial();
				break;
			case fusion.CardFusionDataPool.BASE_TYPE.BUDDY:
				AutoSetBuddyMaterial();
				break;
			default:
				AutoSetCardMaterial();
				break;
			}
		}
		
		this.UpdateMaterialDisp();
	}
	
	/// <summary>
	/// Card evolution: the required material card IDs come from the chosen EvoInfo's mat_infos and
	/// go into EvoMaterialSelectCardIDArray. EvoMaterialCardIDArray is filled by a separate
	/// CardUtility call, and the display later compares the two per slot to decide whether a slot
	/// is selectable. Unlike the display path, these lookups are not null-checked.
	/// </summary>
	public void AutoSetCardMaterial()
	{
		fusion.CardFusionDataPool	cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		if( cardFusionDataPool_instance == null )
			return;

		// EvoIndex must be a valid index into evo_infos.
		int 				baseCardID = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid;
		CardEvoCsvData 		evoCsvData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(baseCardID);
		CardEvoCsvData.EvoInfo evoInfo = evoCsvData.evo_infos[ cardFusionDataPool_instance.EvoIndex ];

		long[] 		baseMaterialUniqIDs = CardUtility.GetEvoMatUniqueIDs(evoInfo.mat_infos, cardFusionDataPool_instance.EvoBaseUniqueIDArray);
		int[] 		baseMaterialCardIDs = CardUtility.GetEvoMatCardIDs(evoInfo.mat_infos);

		cardFusionDataPool_instance.EvoMaterialUniqueIDArray = baseMaterialUniqIDs;
		cardFusionDataPool_instance.EvoMaterialSelectCardIDArray = baseMaterialCardIDs;

		cardFusionDataPool_instance.EvoMaterialCardIDArray = CardUtility.GetEvolutionMaterialCardIDs( CardUtility.GetCardIDFromUniqID(cardFusionDataPool_instance.EvoBaseUniqueID) ,cardFusionDataPool_instance.EvoIndex );
	}

	/// <summary>
	/// Sphere evolution builds slot 0 from another owned sphere chosen below and appends stack
	/// materials after it. The three pool arrays end up with the same length.
	/// </summary>
	public void AutoSetSphereMaterial()
	{
		fusion.CardFusionDataPool	cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		if( cardFusionDataPool_instance == null )
			return;

		int sphereId = TSingleton<CardMgr>.Instance.GetSphereInfo(cardFusionDataPool_instance.EvoBaseUniqueID).sphrid;
		proto.SphrInfo[] sphereInfos = TSingleton<CardMgr>.Instance.GetSphrInfoArrayFromSameSphrID(sphereId);

		var baseMaterialUniqIDs = new List<long>();
		var baseMaterialCardIDs = new List<int>();
		// Slot 0 starts with unique ID 0 and the base's sphere ID. The unique ID stays 0 when no
		// candidate other than the base is found.
		baseMaterialUniqIDs.Add(0);
		baseMaterialCardIDs.Add(sphereId);
		if (sphereInfos != null)
		{
			// 進化素材のスフィア属性を優先し、進化素材のインデックスを保持する
			var evoSphereInfoDict = new SortedList<int, proto.SphrInfo>();
			for (int index = 0; index < sphereInfos.Length; index++)
			{
				// The base sphere itself can never be its own material.
				if (cardFusionDataPool_instance.EvoBaseUniqueID == sphereInfos[index].uniqid)
				{
					continue;
				}

				var deckSetting = TSingleton<CardMgr>.Instance.isUseSphereDeck(sphereInfos[index].uniqid, sphereInfos[index].sphrid);
				var setSphereInfo = TSingleton<SphrContainer>.Instance.getData(sphereInfos[index].sphrid);
				// A later candidate with the same evo_count replaces the current holder under
				// three rules, tried in order. It wins if it is unlocked and the holder is locked.
				// It also wins if it is unlocked and out of the deck while the holder is in the
				// deck. Otherwise it wins only with the same lock and deck state and a lower lv.
				// Example: holder locked at lv 10, candidate unlocked at lv 30, so the candidate
				// wins. Both unlocked and out of the deck at lv 20 versus lv 12, so lv 12 wins. An
				// in-deck candidate with the same lock state never replaces a holder that is out
				// of the deck.
				if (evoSphereInfoDict.ContainsKey(setSphereInfo.evo_count))
				{
					var selectedSphereInfo = evoSphereInfoDict[setSphereInfo.evo_count];
					// Once a rule sets adopt, the later checks are skipped, so rules earlier in
					// the order take precedence.
					bool adopt = false;
					var selectedDeckSetting = TSingleton<CardMgr>.Instance.isUseSphereDeck(selectedSphereInfo.uniqid, selectedSphereInfo.sphrid);

					// ロックのない素材を採用
					if (!adopt && selectedSphereInfo.is_lock == 1 && sphereInfos[index].is_lock == 0)
					{
						adopt = true;
					}
					// デッキ非使用かつロックなし素材を採用
					if (!adopt && selectedDeckSetting && !deckSetting && sphereInfos[index].is_lock == 0)
					{
						adopt = true;
					}
					// デッキ使用状態・ロック状態の一致により、レベルの低い素材を採用
					if (!adopt && sphereInfos[index].lv < selectedSphereInfo.lv && selectedSphereInfo.is_lock == sphereInfos[index].is_lock && deckSetting == selectedDeckSetting)
					{
						adopt = true;
					}
					if (adopt)
					{
						evoSphereInfoDict[setSphereInfo.evo_count] = sphereInfos[index];
					}
				}
				else
				{
					evoSphereInfoDict.Add(setSphereInfo.evo_count, sphereInfos[index]);
				}
			}

			// Holds the first entry, in ascending key order, that is both in a deck and unlocked.
			// It is the fallback when no free unlocked entry exists.
			long lockedSphereUniqId = 0;
			// 進化素材のスフィアの中で使用・未使用、ロック・未ロック状態を考慮してデフォルト値を設定する
			if (evoSphereInfoDict.Count != 0)
			{
				IList<int> keys = evoSphereInfoDict.Keys;
				// Walks the keys in ascending order and stops at the first entry that is unlocked
				// and out of the deck. Example: key 1 locked, key 2 unlocked and in a deck, key 3
				// unlocked and free gives key 3. Without key 3 it gives key 2. If all entries are
				// locked it gives key 1.
				for (int keyIndex = 0; keyIndex < keys.Count; keyIndex++)
				{
					bool deckSetting = TSingleton<CardMgr>.Instance.isUseSphereDeck(evoSphereInfoDict[keys[keyIndex]].uniqid, evoSphereInfoDict[keys[keyIndex]].sphrid);
					if (lockedSphereUniqId == 0 && deckSetting && evoSphereInfoDict[keys[keyIndex]].is_lock == 0)
					{
						lockedSphereUniqId = evoSphereInfoDict[keys[keyIndex]].uniqid;
					}

					// 使用していないスフィアのロック無しを優先
					if (!deckSetting && evoSphereInfoDict[keys[keyIndex]].is_lock == 0)
					{
						baseMaterialUniqIDs[0] = evoSphereInfoDict[keys[keyIndex]].uniqid;
						break;
					}
				}

				// This check works only while a real uniqid is never 0.
				if (baseMaterialUniqIDs[0] == 0)
				{
					// 最低限使用中のスフィアを採取
					if (lockedSphereUniqId != 0)
					{
						baseMaterialUniqIDs[0] = lockedSphereUniqId;
					}
					else
					{
						// 最後の最後はリストの先頭の要素
						baseMaterialUniqIDs[0] = evoSphereInfoDict[keys[0]].uniqid;
					}
				}
			}
		}

		// Stack materials are added after slot 0 with uniq ID 0, one entry per stack card. This
		// keeps EvoMaterialUniqueIDArray and EvoMaterialCardIDArray the same length. Example: 3 stack
		// cards give arrays of length 4.
		proto.CardInfo[] cardInfos = TSingleton<CardMgr>.Instance.GetStackCardInfoArray(CARD_MATERIAL_TYPE.SPHR_EVOLUTION);
		if (cardInfos != null)
		{
			for (int index = 0; index < cardInfos.Length; index++)
			{
				baseMaterialCardIDs.Add(cardInfos[index].cardid);
				baseMaterialUniqIDs.Add(0);
			}
		}

		// Each array comes from its own ToArray call, so the card-ID array and the select array
		// start equal but are separate arrays.
		cardFusionDataPool_instance.EvoMaterialUniqueIDArray = baseMaterialUniqIDs.ToArray();
		cardFusionDataPool_instance.EvoMaterialCardIDArray     = baseMaterialCardIDs.ToArray();
		// スフィア進化では素材が入れ替え可能のため、素材が能動的に変更される
		cardFusionDataPool_instance.EvoMaterialSelectCardIDArray = baseMaterialCardIDs.ToArray();
	}
	
	/// <summary>
	/// Same selection as AutoSetSphereMaterial, applied to buddies: candidates are grouped by the
	/// buddy master data's limit_count, and the stack materials come from BUDDY_EVOLUTION.
	/// </summary>
	public void AutoSetBuddyMaterial()
	{
		fusion.CardFusionDataPool	cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		if( cardFusionDataPool_instance == null )
			return;

		int buddyId = TSingleton<CardMgr>.Instance.GetBuddyInfo(cardFusionDataPool_instance.EvoBaseUniqueID).buddyid;
		proto.BuddyInfo[] buddyInfos = TSingleton<CardMgr>.Instance.GetBuddyInfoArrayFromSameBuddyID(buddyId);

		var baseMaterialUniqIDs = new List<long>();
		var baseMaterialCardIDs = new List<int>();
		baseMaterialUniqIDs.Add(0);
		// Slot 0 holds the base's buddy ID with unique ID 0 until a candidate is chosen. The
		// unique ID stays 0 when there is no candidate other than the base.
		baseMaterialCardIDs.Add(buddyId);
		if (buddyInfos != null)
		{
			// 進化素材のバディ属性を優先し、進化素材のインデックスを保持する
			var evoBuddyInfoDict = new SortedList<int, proto.BuddyInfo>();
			for (int index = 0; index < buddyInfos.Length; index++)
			{
				if (cardFusionDataPool_instance.EvoBaseUniqueID == buddyInfos[index].uniqid)
				{
					continue;
				}

				var deckSetting = TSingleton<CardMgr>.Instance.isUseBuddyDeck(buddyInfos[index].uniqid, buddyInfos[index].buddyid);
				var setBuddyInfo = TSingleton<BuddyDataContainer>.Instance.getBuddyCsvData(buddyInfos[index].buddyid);
				// The same three replacement rules as in the sphere method, in the same order. An
				// unlocked candidate beats a locked one, then an unlocked one out of the deck
				// beats one in the deck, then the lower lv wins when both states match.
				if (evoBuddyInfoDict.ContainsKey(setBuddyInfo.limit_count))
				{
					var selectedBuddyInfo = evoBuddyInfoDict[setBuddyInfo.limit_count];
					bool adopt = false;
					var selectedDeckSetting = TSingleton<CardMgr>.Instance.isUseBuddyDeck(selectedBuddyInfo.uniqid, selectedBuddyInfo.buddyid);

					// ロックのない素材を採用
					if (!adopt && selectedBuddyInfo.is_lock == 1 && buddyInfos[index].is_lock == 0)
					{
						adopt = true;
					}
					// デッキ非使用かつロックなし素材を採用
					if (!adopt && selectedDeckSetting && !deckSetting && buddyInfos[index].is_lock == 0)
					{
						adopt = true;
					}
					// デッキ使用状態・ロック状態の一致により、レベルの低い素材を採用
					if (!adopt && buddyInfos[index].lv < selectedBuddyInfo.lv && selectedBuddyInfo.is_lock == buddyInfos[index].is_lock && deckSetting == selectedDeckSetting)
					{
						adopt = true;
					}
					if (adopt)
					{
						evoBuddyInfoDict[setBuddyInfo.limit_count] = buddyInfos[index];
					}
				}
				else
				{
					evoBuddyInfoDict.Add(setBuddyInfo.limit_count, buddyInfos[index]);
				}
			}

			// Fallback order matches the sphere path: first free unlocked entry, then first
			// in-deck unlocked entry, then the entry with the lowest key.
			long lockedBuddyUniqId = 0;
			// 進化素材のバディの中で使用・未使用、ロック・未ロック状態を考慮してデフォルト値を設定する
			if (evoBuddyInfoDict.Count != 0)
			{
				IList<int> keys = evoBuddyInfoDict.Keys;
				for (int keyIndex = 0; keyIndex < keys.Count; keyIndex++)
				{
					bool deckSetting = TSingleton<CardMgr>.Instance.isUseBuddyDeck(evoBuddyInfoDict[keys[keyIndex]].uniqid, evoBuddyInfoDict[keys[keyIndex]].buddyid);
					if (lockedBuddyUniqId == 0 && deckSetting && evoBuddyInfoDict[keys[keyIndex]].is_lock == 0)
					{
						lockedBuddyUniqId = evoBuddyInfoDict[keys[keyIndex]].uniqid;
					}

					// 使用していないバディのロック無しを優先
					if (!deckSetting && evoBuddyInfoDict[keys[keyIndex]].is_lock == 0)
					{
						baseMaterialUniqIDs[0] = evoBuddyInfoDict[keys[keyIndex]].uniqid;
						break;
					}
				}

				if (baseMaterialUniqIDs[0] == 0)
				{
					// 最低限使用中のバディを採取
					if (lockedBuddyUniqId != 0)
					{
						baseMaterialUniqIDs[0] = lockedBuddyUniqId;
					}
					else
					{
						// 最後の最後はリストの先頭の要素
						baseMaterialUniqIDs[0] = evoBuddyInfoDict[keys[0]].uniqid;
					}
				}
			}
		}

		// Stack materials follow slot 0 with unique ID 0, one entry per stack card, so all three
		// arrays keep the same length.
		proto.CardInfo[] cardInfos = TSingleton<CardMgr>.Instance.GetStackCardInfoArray(CARD_MATERIAL_TYPE.BUDDY_EVOLUTION);
		if (cardInfos != null)
		{
			for (int index = 0; index < cardInfos.Length; index++)
			{
				baseMaterialCardIDs.Add(cardInfos[index].cardid);
				baseMaterialUniqIDs.Add(0);
			}
		}

		cardFusionDataPool_instance.EvoMaterialUniqueIDArray = baseMaterialUniqIDs.ToArray();
		cardFusionDataPool_instance.EvoMaterialCardIDArray     = baseMaterialCardIDs.ToArray();
		// バディ進化では素材が入れ替え可能のため、素材が能動的に変更される
		cardFusionDataPool_instance.EvoMaterialSelectCardIDArray = baseMaterialCardIDs.ToArray();
	}

	/// <summary>
	/// Redraws from the pool alone. The arrays must already be filled for the current base, so call
	/// AutoSetMaterial first, or set the arrays elsewhere, after the base changes.
	/// </summary>
	void UpdateMaterialDisp()
	{
		if( materialCardIconList == null ) return;
		if( materialCardIconList.Any( icon => (icon == null)  )) return;

		fusion.CardFusionDataPool	cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		if( cardFusionDataPool_instance == null )
			return;

		// With no base selected, every slot hides its card icon and type sprite and shows its back
		// object and a common label. The card panel stays visible and both pickers are hidden.
		if( cardFusionDataPool_instance.EvoBaseUniqueID == 0 ) 
		{
			foreach( var tmp in materialCardIconList.Select((icon,index) => new { icon, index }) ) {

				if( tmp.icon == null ) break;
				
				tmp.icon.SetActive(false);
				materialHaveLabels[ tmp.index ].gameObject.SetActive(true );
				materialHaveLabels[ tmp.index ].text = StrTable.getString( StrTable.MAIN_ID.COMMON, 10, 10 );
				
				materialBackObject[tmp.index ].SetActive(true);
				iconObjects[ tmp.index ].gameObject.SetActive(false);
			}

			cardMaterialObject.SetActive(true);
			sphereMaterialList.gameObject.SetActive(false);
			buddyMaterialList.gameObject.SetActive(false);
		}
		else {
			switch( cardFusionDataPool_instance.BaseType )
			{
			case fusion.CardFusionDataPool.BASE_TYPE.SPHERE:
				// Keeps the selection before changing the item count, and puts it back only if it
				// is still in range. Example: index 3 with a new length of 2 resets to 0.
				int tempSphereIndex = sphereMaterialList.item_select_index;
				sphereMaterialList.setItemCount(cardFusionDataPool_instance.EvoMaterialCardIDArray.Length);
				sphereMaterialList.updateItems();
				sphereMaterialList.setItemIndex(tempSphereIndex < cardFusionDataPool_instance.EvoMaterialCardIDArray.Length ? tempSphereIndex : 0);
				break;
			case fusion.CardFusionDataPool.BASE_TYPE.BUDDY:
				int tempBuddyIndex = buddyMaterialList.item_select_index;
				buddyMaterialList.setItemCount(cardFusionDataPool_instance.EvoMaterialCardIDArray.Length);
				buddyMaterialList.updateItems();
				buddyMaterialList.setItemIndex(tempBuddyIndex < cardFusionDataPool_instance.EvoMaterialCardIDArray.Length ? tempBuddyIndex : 0);
				break;
			default:
				
				// A missing card or missing evolution data leaves the slot visuals as the previous
				// draw left them. The panel switches below still run.
				proto.CardInfo baseCardInfo = TSingleton<CardMgr>.Instance.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ); 

				if( baseCardInfo == null ) break;

				CardEvoCsvData		evoCsvData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData( baseCardInfo.cardid );

				if( evoCsvData == null ) break;

				// EvoIndex must index evo_infos. Unlike in the null checks above, an
				// out-of-range value throws here.
				CardEvoCsvData.EvoInfo evoInfo =  evoCsvData.evo_infos[cardFusionDataPool_instance.EvoIndex];

				// Evolution types not listed here leave the slot visuals unchanged. LIMIT is drawn
				// the same way as KNIGHTS.
				switch( evoInfo.type )
				{
				case EVOLUTION_TYPE.NORMAL:
					NormalEvoDisp();
					break;
				case EVOLUTION_TYPE.GOD:
					GodEvoDisp();
					break;
				case EVOLUTION_TYPE.KNIGHTS:
					KnightsEvoDisp();
					break;
				case EVOLUTION_TYPE.LIMIT:
					LimitEvoDisp();
					break;
				}

				break;
			}

			// At most one of the three containers is active. A BaseType that is not CARD, SPHERE
			// or BUDDY still draws the slots through the default branch, but all three containers
			// are hidden.
			cardMaterialObject.SetActive(cardFusionDataPool_instance.BaseType == fusion.CardFusionDataPool.BASE_TYPE.CARD && true);
			sphereMaterialList.gameObject.SetActive(cardFusionDataPool_instance.BaseType == fusion.CardFusionDataPool.BASE_TYPE.SPHERE && true);
			buddyMaterialList.gameObject.SetActive(cardFusionDataPool_instance.BaseType == fusion.CardFusionDataPool.BASE_TYPE.BUDDY && true);
		}
	}

	/// <summary>
	/// Each slot falls into one of three cases. The first is a concrete card: a nonzero unique ID,
	/// or a stack card by ID. The second is a required card ID with no owned instance chosen, which
	/// is drawn from its ID alone. The third is an empty slot, which is hidden. The label shows how
	/// many copies are owned.
	/// </summary>
	void NormalEvoDisp()
	{
		fusion.CardFusionDataPool	cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		long[] 						materialCardUniqIds = cardFusionDataPool_instance.EvoMaterialUniqueIDArray;
		int[] 						materialCardIds = cardFusionDataPool_instance.EvoMaterialCardIDArray;
		CardMgr						cardMgr = TSingleton<CardMgr>.Instance;

		foreach( var tmp in materialCardIconList.Select((icon,index) => new { icon, index }) ) {

			if( (tmp.index < materialCardUniqIds.Length && materialCardUniqIds[tmp.index] != 0) || (tmp.index < materialCardIds.Length && materialCardIds[tmp.index] != 0 && cardMgr.isStackCard(materialCardIds[tmp.index]) ) ) {

				tmp.icon.SetActive(true);
				
				// Defaults to 0 when the select array is shorter than the slot index. A stack card
				// in that slot then can never match it.
				int baseMaterialCardID = ( tmp.index < cardFusionDataPool_instance.EvoMaterialSelectCardIDArray.Length ) ? cardFusionDataPool_instance.EvoMaterialSelectCardIDArray[tmp.index] : 0; 
				
				// For a stack card the unique ID here can be 0, so the card info is looked up from
				// both IDs.
				proto.CardInfo cardInfo = CardUtility.GetCardInfoFromID(materialCardUniqIds[tmp.index], materialCardIds[tmp.index]);
				int cardID = cardInfo.cardid;
				
				CardIcon20_00 	comp = tmp.icon.GetComponent<CardIcon20_00>();

				comp.setDataFromID( materialCardUniqIds[tmp.index], cardID );
				comp.setWarehouseIconVisible( false );

				int masterCardNum = cardMgr.GetCardNum( cardID );

				// The base card is not counted as its own material. Example: owning 3 copies with
				// the base among them shows 2.
				if( cardMgr.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid == cardID )
				{
					--masterCardNum;
				}

				materialHaveLabels[tmp.index].gameObject.SetActive(true );

				// A locked card is never selectable and uses the format pair 2/4 instead of 1/3.
				// For either pair, a count at or above MAX_STACK_CARD_NUM shows that maximum
				// rather than the count.
				if( cardInfo.is_lock != 0 ) {
					comp.setLockIconVisible( true );
					comp.setSelectable( false );
					if( masterCardNum < CardUtility.MAX_STACK_CARD_NUM ) {
						materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 2, masterCardNum );
					}
					else {
						materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 4, CardUtility.MAX_STACK_CARD_NUM);
					}
				}
				else {
					comp.setLockIconVisible( false );
					comp.setSelectIconVisible( false );

					bool	stackCardFlag = cardMgr.isStackCard(cardID);
					// Non-stack cards are always selectable. A stack card is selectable only when
					// its ID equals the required ID in the select array.
					comp.setSelectable(stackCardFlag == false || cardID == baseMaterialCardID);
					comp.setDeckSelectIconVisible( cardMgr.isUseCard( materialCardUniqIds[tmp.index], cardID ) );

					if( masterCardNum < CardUtility.MAX_STACK_CARD_NUM ) {
						materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 1, masterCardNum );
					}
					else {
						materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 3, CardUtility.MAX_STACK_CARD_NUM);
					}
				}
			}
			else if(tmp.index < materialCardIds.Length && materialCardIds[tmp.index] != 0)
			{
				// A slot with only a required ID is selectable only if that ID matches the select
				// array. Its count also leaves out the base card when the IDs are equal.
				int currentMasterMatNum = cardMgr.GetCardNum( cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index] );
				int selectedCardID = cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index];
				int baseMaterialCardID = ( tmp.index < cardFusionDataPool_instance.EvoMaterialSelectCardIDArray.Length ) ? cardFusionDataPool_instance.EvoMaterialSelectCardIDArray[tmp.index] : 0; 
				tmp.icon.SetActive(true);

				CardIcon20_00 comp = tmp.icon.GetComponent<CardIcon20_00>();

				comp.setDataFromID(selectedCardID);

				comp.setSelectable(selectedCardID == baseMaterialCardID);
				comp.setSelectIconVisible( false );
				comp.setDeckSelectIconVisible( false );
				comp.setWarehouseIconVisible( false );
				comp.setLockIconVisible( false );

				if( cardMgr.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid == selectedCardID )
				{
					--currentMasterMatNum;
				}

				materialHaveLabels[tmp.index].gameObject.SetActive(true );
				if( currentMasterMatNum < CardUtility.MAX_STACK_CARD_NUM ) {
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 2, currentMasterMatNum );
				}
				else {
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 4, CardUtility.MAX_STACK_CARD_NUM);
				}
			}
			else
			{
				tmp.icon.SetActive(false);
				materialHaveLabels[tmp.index].gameObject.SetActive(false );
			}
			// Every branch hides the back object and the type sprite. Normal evolution never shows
			// the sprite that the God and Knights renderers use.
			materialBackObject[tmp.index ].SetActive(false);
			iconObjects[ tmp.index ].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Renders slots by comparing each material's fame with mat_infos[slot].fame. Every slot index,
	/// including hidden slots, reads the chosen EvoInfo, and slots with a card also read its fame
	/// requirement.
	/// </summary>
	void GodEvoDisp()
	{
		CardMgr							cardMgr				= TSingleton<CardMgr>.Instance;
		CardWarehouseMgr				cardWarehouseMgr	= TSingleton<CardWarehouseMgr>.Instance;
		fusion.CardFusionDataPool		cardFusionDataPool_instance	= TSingleton<fusion.CardFusionDataPool>.Instance;

		long[] 					materialCardUniqIds = cardFusionDataPool_instance.EvoMaterialUniqueIDArray;
		int[] 					materialCardIds		= cardFusionDataPool_instance.EvoMaterialCardIDArray;

		int 					baseCardID 			= cardMgr.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid; 

		CardEvoCsvData			evoCsvData			= TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData( baseCardID );
		CardEvoCsvData.EvoInfo	evoInfo 			=  evoCsvData.evo_infos[cardFusionDataPool_instance.EvoIndex];

		foreach( var tmp in materialCardIconList.Select((icon,index) => new { icon, index }) ) {

			iconObjects[tmp.index].spriteName = GodEvoIconSproteNameString;

			if( (tmp.index < materialCardUniqIds.Length && materialCardUniqIds[tmp.index] != 0) || (tmp.index < materialCardIds.Length && materialCardIds[tmp.index] != 0 && cardMgr.isStackCard(materialCardIds[tmp.index])) ) {
				
				tmp.icon.SetActive(true);

				proto.CardInfo		cardInfo = CardUtility.GetCardInfoFromID(materialCardUniqIds[tmp.index], materialCardIds[tmp.index]);

				CardIcon20_00 		comp = tmp.icon.GetComponent<CardIcon20_00>();

				comp.setDataFromID( materialCardUniqIds[tmp.index], materialCardIds[tmp.index] );

				bool				isAvailable = false;

				materialHaveLabels[tmp.index].gameObject.SetActive(true );
				// The lock check sets isAvailable first, but the fame comparison below assigns it
				// again. The final selectable state comes from the fame result.
				if( cardInfo.is_lock != 0 ) {
					comp.setLockIconVisible(true);
					isAvailable = false;
				}
				else {
					comp.setLockIconVisible(false);
					comp.setSelectIconVisible(false);
					comp.setDeckSelectIconVisible( cardMgr.isUseCard( materialCardUniqIds[tmp.index], materialCardIds[tmp.index] ) );
					isAvailable = true;
				}

				// The warehouse icon depends on whether CardWarehouseMgr holds this card's uniqid,
				// whatever the lock state.
				comp.setWarehouseIconVisible( cardWarehouseMgr.isHaveCard(cardInfo.uniqid ));

				// Lower fame than required uses format 20 and makes the slot unavailable. Equal
				// fame uses 21 and higher fame uses 22, and both of those make it available.
				if( cardInfo.fame < evoInfo.mat_infos[tmp.index].fame ) {
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 20, cardInfo.fame, evoInfo.mat_infos[tmp.index].fame );
					isAvailable = false;
				}
				else if( cardInfo.fame == evoInfo.mat_infos[tmp.index].fame ) {
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 21, cardInfo.fame, evoInfo.mat_infos[tmp.index].fame );
					isAvailable = true;
				}
				else if( cardInfo.fame > evoInfo.mat_infos[tmp.index].fame ) {
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 22, cardInfo.fame, evoInfo.mat_infos[tmp.index].fame );
					isAvailable = true;
				}

				comp.setSelectable(isAvailable);
				iconObjects[ tmp.index ].gameObject.SetActive(true);
			}
			else if(tmp.index < cardFusionDataPool_instance.EvoMaterialCardIDArray.Length && cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index] != 0)
			{
				int selectedCardID = cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index];
				// Falls back to -1 instead of 0. In this branch selectedCardID is nonzero, so a
				// missing entry cannot match either way.
				int baseMaterialCardID = ( tmp.index < cardFusionDataPool_instance.EvoMaterialSelectCardIDArray.Length ) ? cardFusionDataPool_instance.EvoMaterialSelectCardIDArray[tmp.index] : -1; 
				tmp.icon.SetActive(true);

				CardIcon20_00 comp = tmp.icon.GetComponent<CardIcon20_00>();
				
				comp.setDataFromID(selectedCardID);
				comp.setSelectable(selectedCardID == baseMaterialCardID);
				comp.setSelectIconVisible( false );
				comp.setDeckSelectIconVisible( false );
				comp.setWarehouseIconVisible( false );
				comp.setLockIconVisible( false );

				materialHaveLabels[tmp.index].gameObject.SetActive(true );
				// With no concrete card chosen, the label shows only the fame the slot requires.
				materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 23, evoInfo.mat_infos[tmp.index].fame );
				iconObjects[ tmp.index ].gameObject.SetActive(true);
			}
			else
			{
				tmp.icon.SetActive(false);
				materialHaveLabels[tmp.index].gameObject.SetActive(false );
				iconObjects[ tmp.index ].gameObject.SetActive(false);
			}

			materialBackObject[tmp.index ].SetActive(false);
		}
	}

	/// <summary>
	/// Renders count requirements: mat_infos[slot].num is the needed count, compared against the
	/// owned count. LimitEvoDisp reuses this method.
	/// </summary>
	void KnightsEvoDisp()
	{
		fusion.CardFusionDataPool		cardFusionDataPool_instance = TSingleton<fusion.CardFusionDataPool>.Instance;

		long[] 	materialCardUniqIds = cardFusionDataPool_instance.EvoMaterialUniqueIDArray;
		int[] 	materialCardIds = cardFusionDataPool_instance.EvoMaterialCardIDArray;
		CardMgr cardMgr = TSingleton<CardMgr>.Instance;

		int baseCardID =  cardMgr.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid; 
		CardEvoCsvData evoCsvData = TSingleton<CardEvoDataContainer>.Instance.getCardEvoCsvData(baseCardID);
		CardEvoCsvData.EvoInfo evoInfo =  evoCsvData.evo_infos[cardFusionDataPool_instance.EvoIndex];

		foreach( var tmp in materialCardIconList.Select((icon,index) => new { icon, index }) ) {

			// Read before the branch for every slot index, so mat_infos needs an entry for each
			// slot, including slots that end up hidden.
			int needFame = evoInfo.mat_infos[tmp.index].num;
			iconObjects[tmp.index].spriteName = KnightsEvoIconSproteNameString;

			if( (tmp.index < materialCardUniqIds.Length && materialCardUniqIds[tmp.index] != 0) || (tmp.index < materialCardIds.Length && materialCardIds[tmp.index] != 0 && cardMgr.isStackCard(materialCardIds[tmp.index])) ) {
				
				tmp.icon.SetActive(true);
				
				int baseMaterialCardID = ( tmp.index < cardFusionDataPool_instance.EvoMaterialSelectCardIDArray.Length ) ? cardFusionDataPool_instance.EvoMaterialSelectCardIDArray[tmp.index] : 0; 
				
				proto.CardInfo cardInfo = CardUtility.GetCardInfoFromID(materialCardUniqIds[tmp.index], materialCardIds[tmp.index]);
				int cardID = cardInfo.cardid;
				
				CardIcon20_00 	comp = tmp.icon.GetComponent<CardIcon20_00>();

				comp.setDataFromID( materialCardUniqIds[tmp.index], cardID );
				comp.setWarehouseIconVisible( false );

				// The count is capped before the base copy is removed. Example: with the base
				// sharing the ID and more copies than MAX_STACK_CARD_NUM, the label shows that
				// maximum minus one.
				int masterCardNum = Mathf.Min(cardMgr.GetCardNum( cardID ), CardUtility.MAX_STACK_CARD_NUM);

				if( cardMgr.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid == cardID )
				{
					--masterCardNum;
				}

				materialHaveLabels[tmp.index].gameObject.SetActive(true );
				
				// A locked card always uses format 20 and is not selectable, even when the count
				// is enough.
				if( cardInfo.is_lock != 0 ) {
					comp.setLockIconVisible( true );
					comp.setSelectable( false );
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, 20, masterCardNum, needFame );
				}
				else {
					comp.setLockIconVisible( false );
					comp.setSelectIconVisible( false );
					
					bool	stackCardFlag = cardMgr.isStackCard(cardID);
					comp.setSelectable(stackCardFlag == false || cardID == baseMaterialCardID);

					comp.setDeckSelectIconVisible( cardMgr.isUseCard( materialCardUniqIds[tmp.index], cardID ) );
					
					// Format 22 when the count covers the need, otherwise 20. Example: 4 owned
					// with the base among them gives 3, so a need of 3 shows 22 and a need of 4
					// shows 20.
					materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, ((masterCardNum >= needFame) ? 22 : 20), masterCardNum, needFame);
				}
				
				iconObjects[ tmp.index ].gameObject.SetActive(true);
			}
			else if(tmp.index < cardFusionDataPool_instance.EvoMaterialCardIDArray.Length && cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index] != 0)
			{
				// This branch does not apply the MAX_STACK_CARD_NUM cap. It only leaves out the
				// base card when its ID matches.
				int currentMasterMatNum = cardMgr.GetCardNum( cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index] );
				int selectedCardID = cardFusionDataPool_instance.EvoMaterialCardIDArray[tmp.index];
				int baseMaterialCardID = ( tmp.index < cardFusionDataPool_instance.EvoMaterialSelectCardIDArray.Length ) ? cardFusionDataPool_instance.EvoMaterialSelectCardIDArray[tmp.index] : 0; 
				
				tmp.icon.SetActive(true);
				
				CardIcon20_00 comp = tmp.icon.GetComponent<CardIcon20_00>();
				
				comp.setDataFromID(selectedCardID);
				
				comp.setSelectable(selectedCardID == baseMaterialCardID);
				comp.setSelectIconVisible( false );
				comp.setDeckSelectIconVisible( false );
				comp.setWarehouseIconVisible( false );
				comp.setLockIconVisible( false );

				if( cardMgr.GetCardInfoFromUniqID( cardFusionDataPool_instance.EvoBaseUniqueID ).cardid == selectedCardID )
				{
					--currentMasterMatNum;
				}
				
				materialHaveLabels[tmp.index].gameObject.SetActive(true );
				materialHaveLabels[tmp.index].text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 10, ((currentMasterMatNum >= needFame) ? 22 : 20), currentMasterMatNum, needFame);
				iconObjects[ tmp.index ].gameObject.SetActive(true);
			}
			else
			{
				tmp.icon.SetActive(false);
				materialHaveLabels[tmp.index].gameObject.SetActive(false );
				iconObjects[ tmp.index ].gameObject.SetActive(false);
			}
			materialBackObject[tmp.index ].SetActive(false);
		}
	}

	/// <summary>
	/// Limit evolution shares the Knights layout, sprite and count rules.
	/// </summary>
	void LimitEvoDisp()
	{
		KnightsEvoDisp();
	}
}
