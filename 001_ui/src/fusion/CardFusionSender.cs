/*
 * Sends card, sphere and buddy fusion and evolution requests through ProtoMgr and routes each
 * reply to a one-shot static event. A screen subscribes to the event for the request it makes and
 * then calls the matching Send method. The receive method invokes every handler attached to that
 * event once and then clears it, so each request needs a fresh subscription. ClearEvent drops
 * every pending handler at once.
 */
using UnityEngine;
using proto;
using proto_cl;
using ui.common;
using fusion;

namespace fusion
{
	public static class CardFusionSender
	{
		public static event System.Action< CardFusion2ReceiveData, CommonReceiveData > expFusionReceiveFunc;
		public static event System.Action< SphrFusion2ReceiveData, CommonReceiveData > sphereExpFusionReceiveFunc;
		public static event System.Action< BuddyFusionReceiveData, CommonReceiveData > buddyExpFusionReceiveFunc;
		public static event System.Action< CardEvolutionReceiveData, CommonReceiveData > evoFusionReceiveFunc;
		public static event System.Action< SphrEvolutionReceiveData, CommonReceiveData > sphereEvoFusionReceiveFunc;
		public static event System.Action< BuddyEvolutionReceiveData, CommonReceiveData > buddyEvoFusionReceiveFunc;
		
		public static void ClearEvent()
		{
			expFusionReceiveFunc = null;
			sphereExpFusionReceiveFunc = null;
			buddyExpFusionReceiveFunc = null;
			evoFusionReceiveFunc = null;
			sphereEvoFusionReceiveFunc = null;
			buddyEvoFusionReceiveFunc = null;
		}


		//========================================================================================
		//
		// 経験値強化
		//
		//========================================================================================
		// フュージョン	カードの経験値強化
		public static void ExpFusionSend( long baseUniqid, long[] addUniqids, long[] addContainerUniqids, int[] addCardids )
		{
			CardFusion2SendData wk = new CardFusion2SendData();
			wk.base_uniqid = baseUniqid;
			wk.add_uniqids = addUniqids;
			wk.add_container_uniqids = addContainerUniqids;
			wk.add_cardids = addCardids;

			ProtoMgr.instance.CardFusion2Send(wk);
		}
		// フュージョン	球の経験値強化
		public static void SphereExpFusionSend( long baseUniqid, SphrFusionInput[] add_inputs )
		{
			SphrFusion2SendData wk = new SphrFusion2SendData();
			wk.base_uniqid = baseUniqid;
			wk.add_inputs = add_inputs;
			ProtoMgr.instance.SphrFusion2Send(wk);
		}
		// フュージョン	あくまAIの経験値強化
		public static void BuddyExpFusionSend( long baseUniqid, BuddyFusionInput[] add_inputs )
		{
			BuddyFusionSendData wk = new BuddyFusionSendData();
			wk.base_uniqid = baseUniqid;
			wk.add_inputs = add_inputs;
			ProtoMgr.instance.BuddyFusionSend( wk );
		}
		public static void OnExpFusionReceive( CardFusion2ReceiveData res, CommonReceiveData commonData )
		{
			// The event is cleared after the call, so any handler added while it fires, even one
			// for a follow-up request, is dropped as well.
			if( expFusionReceiveFunc != null )
				expFusionReceiveFunc( res, commonData );
			expFusionReceiveFunc = null;
		}
		/// <summary>
		/// Overloads on the reply type; the sphere and buddy replies each clear only their own
		/// event.
		/// </summary>
		public static void OnExpFusionReceive( SphrFusion2ReceiveData res, CommonReceiveData commonData )
		{
			if( sphereExpFusionReceiveFunc != null )
				sphereExpFusionReceiveFunc( res, commonData );
			sphereExpFusionReceiveFunc = null;
		}
		public static void OnExpFusionReceive( BuddyFusionReceiveData res, CommonReceiveData commonData )
		{
			if( buddyExpFusionReceiveFunc != null )
				buddyExpFusionReceiveFunc( res, commonData );
			buddyExpFusionReceiveFunc = null;
		}



		//========================================================================================
		//
		// 進化
		//
		//========================================================================================
		// カード進化
		public static void EvoFusionSend( long baseUniqid, int to_cardid, long[] addUniqids, long[] addContainerUniqids, int[] addCardids )
		{
			CardEvolutionSendData wk = new CardEvolutionSendData();
			wk.base_uniqid = baseUniqid;
			wk.to_cardid = to_cardid;
			wk.add_uniqids = addUniqids;
			wk.add_container_uniqids = addContainerUniqids;
			wk.add_cardids = addCardids;
			ProtoMgr.instance.CardEvolutionSend(wk);
		}
		// 球進化
		public static void SphrEvoFusionSend( long base_uniqid, long add_uniqid, int add_cardid )
		{
			SphrEvolutionSendData wk = new SphrEvolutionSendData();
			wk.base_uniqid = base_uniqid;
			wk.add_uniqid = add_uniqid;
			// The card ID is set only when no unique ID is given. The material is therefore named
			// either by an item's unique ID or, with add_uniqid 0, by card ID; a non-zero
			// add_uniqid leaves add_cardid unset.
			if( add_uniqid == 0L )
				wk.add_cardid = add_cardid;

			ProtoMgr.instance.SphrEvolutionSend( wk );
		}
		public static void BuddyEvoFusionSend( long base_uniqid, long add_buddy_uniqid, int add_cardid )
		{
			BuddyEvolutionSendData wk = new BuddyEvolutionSendData();
			wk.base_uniqid = base_uniqid;
			wk.add_buddy_uniqid = add_buddy_uniqid;
			// Follows the same rule as SphrEvoFusionSend: add_cardid is set only when
			// add_buddy_uniqid is 0.
			if( add_buddy_uniqid == 0L )
				wk.add_cardid = add_cardid;
			
			ProtoMgr.instance.BuddyEvolutionSend( wk );
		}
		public static void OnEvoFusionReceive( CardEvolutionReceiveData response, CommonReceiveData commonData )
		{
			if( evoFusionReceiveFunc != null )
				evoFusionReceiveFunc( response, commonData );
			evoFusionReceiveFunc = null;
		}
		public static void OnSphereEvoFusionReceive( SphrEvolutionReceiveData res, CommonReceiveData commonData )
		{
			if( sphereEvoFusionReceiveFunc != null )
				sphereEvoFusionReceiveFunc( res, commonData );
			sphereEvoFusionReceiveFunc = null;
		}
		public static void OnBuddyEvoFusionReceive( BuddyEvolutionReceiveData res, CommonReceiveData commonData )
		{
			if( buddyEvoFusionReceiveFunc != null )
				buddyEvoFusionReceiveFunc( res, commonData );
			buddyEvoFusionReceiveFunc = null;
		}
	}
}
