/*
 * Loads card, sphere and buddy icon prefabs asynchronously and shows at most one of them for the
 * fusion base, chosen by CardFusionDataPool.BaseType. Awake starts the three loads, and each
 * callback stores its object, deactivates it and disables its colliders. UpdateBaseCard hides the
 * other two icons. It also hides the chosen icon when the id is 0, and otherwise fills it from
 * CardMgr data looked up by unique id. An icon whose load has not finished is skipped, so it stays
 * blank until a later update. OnDestroy destroys the card object before the base teardown.
 */
using UnityEngine;
using ui;
using ui.common;
using fusion;

public class EvoBaseCardUpdater : BaseCardUpdater
{
	protected override void OnDestroy()
	{
		if(baseCardObject != null)
		{
			Destroy(baseCardObject);
			baseCardObject = null;
		}
		base.OnDestroy();
	}

	protected override void Awake()
	{
		// Each load parents its result under a link slot. A null result means the load failed, and
		// the field stays null, which UpdateBaseCard treats as not yet loaded.
		UIMgr.create2DAsync("Card/Card20_00", baseLinkSlot.transform, delegate(GameObject tgt)
		{
			if( tgt == null )
			{
				return;
			}

			baseCardObject = tgt;
			baseCardObject.SetActive(false);

			// GetComponents reads only the root object, so colliders on child objects stay
			// enabled.
			Collider[] colliders = baseCardObject.GetComponents<Collider>();
			foreach(var item in colliders)
			{
				item.enabled = false;
			}
		}, this);

		UIMgr.create2DAsync("Sphere/Sphere20_00", baseLinkSlot.transform, delegate(GameObject tgt)
		{
			if( tgt == null )
			{
				return;
			}

			baseSphereObject = tgt;
			baseSphereObject.SetActive(false);

			Collider[] colliders = baseSphereObject.GetComponents<Collider>();
			foreach(var item in colliders)
			{
				item.enabled = false;
			}
		}, this);

		UIMgr.create2DAsync("Buddy/Buddy20_00", buddyLinkSlot.transform, delegate(GameObject tgt)
		{
			if( tgt == null )
			{
				return;
			}

			baseBuddyObject = tgt;
			baseBuddyObject.SetActive(false);

			Collider[] colliders = baseBuddyObject.GetComponents<Collider>();
			foreach(var item in colliders)
			{
				item.enabled = false;
			}
		}, this);
	}

	/// <summary>
	/// tgt is a unique id, and 0 means nothing is selected for the current base type.
	/// </summary>
	public override void UpdateBaseCard(long tgt)
	{
		CardFusionDataPool poolinst = CardFusionDataPool.Inst;

		switch(poolinst.BaseType)
		{
			// The other two icons are hidden only if they have already loaded.
			case CardFusionDataPool.BASE_TYPE.SPHERE:
				// カードを非表示
				if(baseCardObject != null) baseCardObject.SetActive(false);
				// バディアイコンを非表示
				if(baseBuddyObject != null) baseBuddyObject.SetActive(false);

				if(baseSphereObject == null)
				{
					break;
				}

				// Example: with BaseType SPHERE and tgt 0, all three icons end up hidden.
				if(tgt == 0)
				{
					baseSphereObject.SetActive(false);
					break;
				}
		
				baseSphereObject.SetActive(true);
		
				// seqnum管理を任せるためにuniqIdから情報を取ってくる
				proto.SphrInfo info = CardMgr.Inst.GetSphereInfo(tgt);
				Sphere20_00 script = baseSphereObject.GetComponent<Sphere20_00>();
				script.setDataFromSphrInfo(info);
				break;
			case CardFusionDataPool.BASE_TYPE.BUDDY:
				// カードを非表示
				if(baseCardObject != null) baseCardObject.SetActive(false);
				// スフィアアイコンを非表示
				if(baseSphereObject != null) baseSphereObject.SetActive(false);

				if(baseBuddyObject == null)
				{
					break;
				}

				if(tgt == 0)
				{
					baseBuddyObject.SetActive(false);
					break;
				}
		
				baseBuddyObject.SetActive(true);
		
				// seqnum管理を任せるためにuniqIdから情報を取ってくる
				proto.BuddyInfo buddyInfo = CardMgr.Inst.GetBuddyInfo(tgt);
				BuddyIcon20_00 buddyScript = baseBuddyObject.GetComponent<BuddyIcon20_00>();
				buddyScript.setDataFromBuddyInfo(buddyInfo);
				break;
			// Any BaseType other than SPHERE or BUDDY is shown as a card.
			default:
				// スフィアアイコンを非表示
				if(baseSphereObject != null) baseSphereObject.SetActive(false);
				// バディアイコンを非表示
				if(baseBuddyObject != null) baseBuddyObject.SetActive(false);

				if(baseCardObject == null)
				{
					break;
				}

				if(tgt == 0)
				{
					baseCardObject.SetActive(false);
					break;
				}
		
				baseCardObject.SetActive(true);
		
				// seqnum管理を任せるためにuniqIdから情報を取ってくる
				proto.CardInfo cardInfo = CardMgr.Inst.GetCardInfoFromUniqID(tgt);
				CardIcon20_00 cardScript2 = baseCardObject.GetComponent<CardIcon20_00>();
				cardScript2.setDataFromCardInfo(cardInfo);
				break;
		}
	}
}
