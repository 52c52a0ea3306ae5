/*
 * Draws one page of the card collection, with Const.CARD_COLLECTION_MAX_PER_PAGE card slots. Each
 * slot pairs a serialized CardClCardControl with a card icon that Start loads asynchronously under
 * it. Until every icon has loaded, updateItem returns false, and each load calls updateItem again.
 * A page's cards come from CardCl.cardinfo_list, starting at the page index times the per-page
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ui.common;

namespace ui
{
	namespace cardcl
	{
		public class CardClPageListItem : DynamicListItem
		{
			//=====================================================
			// メンバ
			//=====================================================
			/// <summary>
			/// カード操作
			/// </summary>
			[SerializeField]
			private CardClCardControl[] m_cardctrls;
			/// <summary>
			/// カードアイコン
			/// </summary>
			private CardIcon10_00[] m_cardicons = new CardIcon10_00[Const.CARD_COLLECTION_MAX_PER_PAGE];


			//=====================================================
			// イベント
			//=====================================================
			/// <summary>
			/// 初期化
			/// </summary>
			protected void Start()
			{
				for (int i = 0; i < Const.CARD_COLLECTION_MAX_PER_PAGE; i++) {
					// Each callback gets its own copy of the loop index, so it fills the right
					// slot.
					int idx = i;
					UIMgr.create2DAsync( "Card/Card10_00", m_cardctrls[idx].transform, (GameObject _go) => {
						if (_go != null) {
							m_cardicons[idx] = _go.GetComponent<CardIcon10_00>();
							// クローンのコライダーを無効化。
							Collider[] coiilders = _go.GetComponents<Collider>();
							foreach( Collider col in coiilders ) {
								col.enabled = false;
							}
						}
						// Also runs when a load fails. In that case the slot stays null, and
						// updateItem keeps returning false.
						updateItem();
					}, this);
				}
			}

			/// <summary>
			/// Destroyed
			/// </summary>
			protected override void OnDestroy()
			{
				// The icons are separate objects loaded at runtime, so they are destroyed here
				// along with the page.
				for( int i = 0, max = m_cardicons.Length ; i < max ; i++ ) {
					if( m_cardicons[i] != null ) {
						Destroy( m_cardicons[i].gameObject );
						m_cardicons[i] = null;
					}
				}
				base.OnDestroy();
			}
			public override void notifyScroll()
			{
				// まだ全て初期化されていない
				if (m_cardctrls.Any(_ctrl => _ctrl == null))
				{
					return;
				}

				base.notifyScroll();

				foreach (var ctrl in m_cardctrls)
				{
					ctrl.notifyScroll();
				}
			}

			/// <summary>
			/// アイテム更新
			/// </summary>
			/// <returns>更新出来た場合はtrue、出来なかった場合はfalse</returns>
			protected override bool updateItem()
			{
				if (TSceneBaseBehaviourSingleton<CardCl>.inst == null)
				{
					return false;
				}

				// 全て初期化されていない。
				if (m_cardicons.Any(_icon => _icon == null))
				{
					return false;
				}

				// 表示データがない。
				int item_start_idx = Const.CARD_COLLECTION_MAX_PER_PAGE*index;
				if (item_start_idx >= TSceneBaseBehaviourSingleton<CardCl>.inst.cardinfo_list.Count)
				{
					return false;
				}
				// 表示設定
				List<proto.CardCollectionCardInfo> list = TSceneBaseBehaviourSingleton<CardCl>.inst.cardinfo_list;
				for (int i = 0; i < Const.CARD_COLLECTION_MAX_PER_PAGE; i++)
				{
					// ページに属するデータのインデックス
					var icon			= m_cardicons[i];
					var ctrl			= m_cardctrls[i];
					WidgetChildColorChange	v_icon_change	= icon.GetComponent<WidgetChildColorChange>();
					// Slots past the end of the list get null info.
					proto.CardCollectionCardInfo info = item_start_idx + i < list.Count ? list[ item_start_idx + i ] : null;

					// カードデータを格納

					if (info != null && info.cardid > 0)
					{
						ctrl.info = info;
						icon.setDataFromID( info.cardid );

						icon.gameObject.SetActive(true);
						
						// ミッションクリアか
						if( Global.bit_and( info.state_bit, proto.enums.CardCollectionCardState.ON )){
							v_icon_change.color = UnityEngine.Color.white;			// 色元に戻す
						}
						else{
							v_icon_change.color = UnityEngine.Color.gray;			// 見えてないカードのカラーは変更
						}
					}
					else
					{
						ctrl.info = null;
						icon.gameObject.SetActive(false);
						v_icon_change.color = UnityEngine.Color.white;			// 色元に戻す
					}
				}
				return true;
			}
		}
	}
}
