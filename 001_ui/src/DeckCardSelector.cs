/*
 * Builds a recommended deck as an array of card unique IDs from every card the player owns, using
 * weights and filter lists from an auto-allotment table. Unusable cards are dropped, and cards hit
 * by the table's reject filters are set aside as a last resort. Each remaining named filter in
 * turn fills its quota through the priority predicates in filterFunc, and any shortage carries to
 * the next filter. createValueList scores and sorts each batch of candidates and drops same-card
 * duplicates. Gaps are filled from the other owned cards and then from the rejected ones, the
 * leader is moved to the front, and the result is padded to Const.DECK_CARD_MAX.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using skill_filter;
using battle;
using proto;

public static class DeckCardSelector
{
	////////////////////////////////////////////////////////////////
	public class CardValueData
	{
		/// <summary>
		/// Index into CardMgr's cardshow_data.card_array, which every lookup helper in this class
		/// resolves through.
		/// </summary>
		public int card_ary_idx;
		public long cardid;
		public long uniqid;
		/// <summary>
		/// Skill strength times the table weight for the skill's cost, further multiplied by
		/// weight_target_all for all-target skills; added to bonus_param_value to give the sort
		/// key.
		/// </summary>
		public int skill_value = 0;
		/// <summary>
		/// Weighted sum of hp, atk, int and mnd from CardParamCalc; also used on its own to pick
		/// the leader.
		/// </summary>
		public int bonus_param_value = 0;
		/// <summary>
		/// Compared against Const.CARD_FAME_MAX to decide which cards may become leader.
		/// </summary>
		public int fame;
	};
	/// <summary>
	/// Lets Distinct collapse different owned copies that CardUtility.IsSameCard treats as one
	/// card, so a deck never gets two of them.
	/// </summary>
	public class SameCardComparer : EqualityComparer<CardValueData>
	{
		public override bool Equals( CardValueData x, CardValueData y )
		{
			if( x == null || y == null ){
				return false;
			}

			// A null on either side is never equal; otherwise any comparison result other than
			// None counts as the same card.
			return( CardUtility.IsSameCard( GetCardInfo( x.card_ary_idx ), GetCardInfo( y.card_ary_idx ), false, (int)CardUtility.EQUIP_CARD_CATEGORIE.MAIN ) != (int)card_inve.CardCmpType.None );
		}
		public override int GetHashCode( CardValueData obj )
		{
			// Cards that can match share a same_cardid, so they land in the same hash bucket and
			// Equals gets to compare them.
			return GetCardCsvData(obj.card_ary_idx).same_cardid;
		}
	}
	public class Desc {
		/// <summary>
		/// Key for the DeckAutoAllotmentCsvData row that supplies the filters and weights; arthur
		/// and attr feed the priority predicates.
		/// </summary>
		public int           table_id;
		public ARTHUR_TYPE   arthur;
		public ATTR          attr;
	};

	/// <summary>
	/// デッキ編成カットインで使う絞込み関数
	/// </summary>
	private static System.Func<CardCsvData,SkillCsvData,Desc,bool>[] filterFunc = new []{
			// スキル効果↑＆属性一致　★6以上
			( CardCsvData Card, SkillCsvData Skill, Desc Param )=>
			{
				// Skill type must equal the requested type; the skill comes from GetSkillCsvData,
				// which takes the bonus skill when the card's type matches.
				var is_same_arthur = ( Skill.GetArthurType() == Param.arthur );
				// Attributes are compared as bit masks, so any shared bit counts as a match.
				var is_same_attr   = ( ( CardUtility.toAttrBit(Skill.attr) & CardUtility.toAttrBit(Param.attr) ) != 0 );
				// The first two predicates take rarity 6 and up, split by attribute; matched cards
				// are removed from the candidates before the rarity 5 predicates run.
				var is_SS   = ( Card.rarity >= 6 );
				return is_same_arthur && is_same_attr && is_SS;
			},
			// スキル効果↑＆属性不一致　★6以上
			( CardCsvData Card, SkillCsvData Skill, Desc Param )=>
			{
				var is_same_arthur = ( Skill.GetArthurType() == Param.arthur );
				var is_same_attr   = ( ( CardUtility.toAttrBit(Skill.attr) & CardUtility.toAttrBit(Param.attr) ) != 0 );
				var is_SS   = ( Card.rarity >= 6 );
				return is_same_arthur && !is_same_attr && is_SS;
			},
			// スキル効果↑＆属性一致　★5以上
			( CardCsvData Card, SkillCsvData Skill, Desc Param )=>
			{
				var is_same_arthur = ( Skill.GetArthurType() == Param.arthur );
				var is_same_attr   = ( ( CardUtility.toAttrBit(Skill.attr) & CardUtility.toAttrBit(Param.attr) ) != 0 );
				var is_S    = ( Card.rarity >= 5 );
				return is_same_arthur && is_same_attr && is_S;
			},
			// スキル効果↑＆属性不一致　★5以上
			( CardCsvData Card, SkillCsvData Skill, Desc Param )=>
			{
				var is_same_arthur = ( Skill.GetArthurType() == Param.arthur );
				var is_same_attr   = ( ( CardUtility.toAttrBit(Skill.attr) & CardUtility.toAttrBit(Param.attr) ) != 0 );
				var is_S    = ( Card.rarity >= 5 );
				return is_same_arthur && !is_same_attr && is_S;
			},
			// 属性一致
			( CardCsvData Card, SkillCsvData Skill, Desc Param )=>
			{
				// The last two predicates split on attribute alone, so between them they accept
				// every candidate still left.
				var is_same_attr   = ( ( CardUtility.toAttrBit(Skill.attr) & CardUtility.toAttrBit(Param.attr) ) != 0 );
				return is_same_attr;
			},
			// 属性不一致
			( CardCsvData Card, SkillCsvData Skill, Desc Param )=>
			{
				var is_same_attr   = ( ( CardUtility.toAttrBit(Skill.attr) & CardUtility.toAttrBit(Param.attr) ) != 0 );
				return !is_same_attr;
			}
		};

	/// <summary>
	/// デッキ編成カットインで使う絞込み処理
	/// </summary>
	/// <returns>おすすめデッキのカードユニークID配列</returns>
	/// <param name="param">絞込み条件</param>
	/// <param name="CardCount">選抜するカード数</param>
	/// <param name="deck_support_card_uniqids">サポートカードのユニークID</param>
	public static long[] CreateRecommendDeckUniqueIDArray( Desc param, int CardCount , long[] deck_support_card_uniqids)
	{
		Desc           Param = param;
		// Without a table row there is nothing to filter by, so an array of the normal result
		// length is returned with every entry at its default.
		DeckAutoAllotmentCsvData AutoParam = TSingleton<DeckAutoEditDataContainer>.Instance.getDeckAutoAllotmentCsvData( Param.table_id );
		if( AutoParam == null ){
			return new long[Const.DECK_CARD_MAX];
		}

		// ユーザーが持ってるカード全部
		List<int>           card_user_own_ary_idxes = Enumerable.Range( 0, TSingleton<CardMgr>.Instance.cardshow_data.card_array.Length).Select( ( idx ) => { return( idx ); } ).ToList();

		// Accumulates chosen cards in order; its first entry is later replaced by the leader.
		List<CardValueData> select_value_list = new List<CardValueData>();
		select_value_list.Clear();

		// Scratch list that createValueList fills for one batch; it is cleared after each use so
		// batches do not mix.
		List<CardValueData> spawn_vlue_list = new List<CardValueData>();
		spawn_vlue_list.Clear();


		// 削除判定 委譲 他の処理では使わないのでコレクション上で削除する //

		// 素材として有効ではないカードIDを削除
		card_user_own_ary_idxes.RemoveAll( ( idx ) => {
			// Stack cards are removed outright, not kept as low-priority fallbacks.
			CardCsvData CardData = GetCardCsvData( idx );
			if( TSingleton<CardMgr>.Instance.isStackCard (CardData) == true ){
				return( true );
			}
			proto.CardInfo info = GetCardInfo( idx );
		    long[] supports = {};
			//従来のデッキにある
			//使用カードDefaultデッキ以外
			//同じカードをかぶらない
			//フレンドのレンタルカードが使われていないか
			int ret = DeckUtility.IsSetMainDeck( info, CardData, supports, deck_support_card_uniqids );
			if( ret <= 0 ){
				return true;
			}
			return false;
		});

		// レジストされてない 絞込みで除外したが あとで優先順位の低いものとして追加 のリスト
		List<int> under_priority_list = new List<int>();
		{// ロック&ブロックカードを削除

			// Each reject filter moves cards that match it, or that match the support cards'
			// group, out of the main pool into under_priority_list, so they are only used by the
			// last fill-in step.
			foreach( string reject_data in AutoParam.reject_filter_list ){
				List<int> reject_list = card_user_own_ary_idxes.FindAll( ( idx ) => {
					proto.CardInfo info = GetCardInfo( idx );
					if( isMatchFilter( idx, reject_data, Param) == true ){
						return( true );
					}
					int sameCardResult = CardUtility.IsSameCardFromGroup ( info, GetCardCsvData( idx ),deck_support_card_uniqids, false, (int)CardUtility.EQUIP_CARD_CATEGORIE.SUPPORT);
					if( sameCardResult != (int)card_inve.CardCmpType.None){
						return( true );
					}
					return( false );
				});

				under_priority_list.AddRange( reject_list );
				card_user_own_ary_idxes.RemoveAll( ( idx ) => {
					return( reject_list.Contains( idx ) );
				});
			}
		}

		// Quota one filter could not fill, carried into the next; for example nums 2 and 3 where
		// the first filter finds only 1 card gives the second filter a quota of 4.
		int    remain_card_num = 0;
		foreach( var filter_data in AutoParam.filter_num_list ){
			//現在フィルターからあまったカードの数 + 今回追加するカード数を計算する
			int card_num = filter_data.num + remain_card_num;
			// The last filter ignores its own num and takes whatever CardCount still needs, e.g.
			// CardCount 5 with 1 chosen gives 4.
			remain_card_num = 0;

			// 最後
			if( AutoParam.filter_num_list.Last().Equals( filter_data ) == true ){
				// 最後matchカードが足りない場合はきらなくてすごいリストから取得
				card_num = CardCount - select_value_list.Count;
			}

			var find_ary_idxes = new List<int>();
			// データ絞込み作る
			find_ary_idxes = card_user_own_ary_idxes.FindAll( ( idx ) => {
				return( isMatchFilter( idx, filter_data.filter_name, Param ) == true );
			});

			// With no match the whole quota carries forward.
			if( find_ary_idxes.Count <= 0 ){
				// 見つからないので次のフィルター処理
				remain_card_num = card_num;
				continue;
			}

			// Predicates run in priority order and each takes the best-valued cards it matches
			// until the quota is met.
			foreach( var filter_func in filterFunc ){
			{
				var func = filter_func;

				// 1件も見つからなかったらここで次の関数の判定に行く
				var find_idxes = find_ary_idxes.FindAll( ( idx ) => {
					// The skill looked up here depends on Param.arthur, so the same card can pass
					// or fail depending on the requested type.
					return( func( GetCardCsvData( idx ), GetSkillCsvData( idx, Param.arthur ), Param) );
				});

				if( find_idxes.Count <= 0 ){
					continue;
				}

				// ここから見つかった要素をリストから削除していく ////////////////

				// 絞込み済みのカードから削除
				find_ary_idxes.RemoveAll( (idx) => {
					// Matched cards leave the candidate list even if they are then cut, so a
					// lower-priority predicate cannot pick them again.
					return( find_idxes.Exists( ( found_idx ) => { return( found_idx == idx ); } ) );
				});

				// 既に選抜したカードと同じカードは除外する
				find_idxes.RemoveAll( (idx) => {
					// Cards that CardUtility.IsSameCard links to an already chosen card are
					// dropped before scoring.
					return( select_value_list.Exists( ( selected ) => { return( CardUtility.IsSameCard( GetCardInfo( selected.card_ary_idx ),
					                                                                  GetCardInfo( idx ), false, 1 ) != 0 ); }));
				});

				// Returns the batch sorted best first, so truncating keeps the highest scores.
				createValueList( find_idxes.ToArray(), spawn_vlue_list, Param, AutoParam );

				//今回追加するはずだった分より多くなるならカット
				if (spawn_vlue_list.Count > card_num)
				{
					// Keeps only as many as the remaining quota; e.g. quota 2 with 5 scored keeps
					// the top 2.
					spawn_vlue_list.RemoveRange(card_num, spawn_vlue_list.Count - card_num);
				}

				// ここで spawn_vlue_list には採用願うカードが入っている
				select_value_list.AddRange( spawn_vlue_list );

				//現在のフィルターから確保したカードの数
				card_num = card_num - spawn_vlue_list.Count;
				// card_num now holds the unfilled part of this filter's quota.
				spawn_vlue_list.Clear();
				find_idxes.Clear();
			}
				// 現在のフィルターから確保できたカードの数が今回追加するカードの数の条件を満たしたら次のフィルターへ
				if( card_num <= 0 ) {
					// A quota of zero or less ends the predicate loop for this filter.
					break;
				}
			}

			spawn_vlue_list.Clear();
			//現在フィルターから確保できなかったカードの数
			remain_card_num = card_num;
		}
		// First fill-in: any owned card that was neither rejected nor linked to a chosen card,
		// ranked by score alone.
		if( ( select_value_list.Count) < CardCount ){// ここで足りない分補完

			// Matching cards in the pool are removed so the fill-in cannot duplicate a pick.
			card_user_own_ary_idxes.RemoveAll( ( idx ) => {
				return( select_value_list.Exists( ( selected ) => { return( CardUtility.IsSameCard( GetCardInfo( selected.card_ary_idx ),
				                                                                  GetCardInfo( idx ), false, 1 ) != 0 ); }));
			});
			int card_num = CardCount - select_value_list.Count;
			createValueList( card_user_own_ary_idxes.ToArray(), spawn_vlue_list, Param, AutoParam );

			if (spawn_vlue_list.Count > card_num)
			{
				spawn_vlue_list.RemoveRange(card_num, spawn_vlue_list.Count - card_num);
			}
			select_value_list.AddRange( spawn_vlue_list );
			spawn_vlue_list.Clear();
		}
		// Second fill-in uses the reject-filter cards, again skipping any linked to a chosen card.
		if( ( select_value_list.Count) < CardCount ){// ここでレジストされていないもの優先度の低いもので補完

			under_priority_list.RemoveAll( ( idx ) => {
				return( select_value_list.Exists( ( selected ) => { return( CardUtility.IsSameCard( GetCardInfo( selected.card_ary_idx ),
				                                                                  GetCardInfo( idx ), false, 1 ) != 0 ); }));
			});
			int card_num = CardCount - select_value_list.Count;
			createValueList( under_priority_list.ToArray(), spawn_vlue_list, Param, AutoParam );
			if (spawn_vlue_list.Count > card_num)
			{
				spawn_vlue_list.RemoveRange(card_num, spawn_vlue_list.Count - card_num);
			}

			select_value_list.AddRange( spawn_vlue_list );
			spawn_vlue_list.Clear();
		}
		//////////////////// 絞込み終了 ////////////////////

		int leader_bonus_param = 0;
		if( select_value_list.Count > 0 ){
			// A card with maximum fame is preferred as leader over a higher-scoring card without
			// it.
			List<CardValueData> fame_card = select_value_list.FindAll( ( data ) => { return( data.fame >= Const.CARD_FAME_MAX );  });

			if( fame_card.Count > 0 ){
				// The leader is the card with the highest bonus_param_value, not the highest
				// combined score.
				leader_bonus_param = fame_card.Max( data => data.bonus_param_value );
			}else{
				leader_bonus_param = select_value_list.Max( data => data.bonus_param_value );
			}


			// Find returns the first card with that value, so on ties the earlier, better-sorted
			// card wins.
			CardValueData leader_card = ( fame_card.Count > 0 ? fame_card : select_value_list ).Find( ( data ) => { return( data.bonus_param_value == leader_bonus_param ); } );
			// Inserting at the front and then removing the last occurrence moves the leader
			// without changing the others' order; e.g. [A,B,C] with leader B becomes [B,A,B,C],
			// then [B,A,C].
			select_value_list.Insert( 0, leader_card );
			select_value_list.RemoveAt( select_value_list.LastIndexOf( leader_card ) );
		}
		if( select_value_list.Count < Const.DECK_CARD_MAX ){
			// Pads with entries whose uniqid is 0 so the result has at least DECK_CARD_MAX
			// entries.
			for( int i = Const.DECK_CARD_MAX - select_value_list.Count; i > 0; i-- ) {
				CardValueData CValueData = new CardValueData();
				CValueData.uniqid = 0;
				select_value_list.Add( CValueData);
			}
		}

		// Only unique IDs leave this method, with the leader at index 0.
		long[] recommend_deck_uids = select_value_list.Select( data => data.uniqid ).ToArray();

		return( recommend_deck_uids );

	}

	/// <summary>
	/// Returns null for an out-of-range index instead of throwing; the CSV and skill helpers pass
	/// that null on.
	/// </summary>
	static proto.CardInfo GetCardInfo( int index ){
		if( index >= TSingleton<CardMgr>.Instance.cardshow_data.card_array.Length || index < 0 ){
			return null;
		}
		return TSingleton<CardMgr>.Instance.cardshow_data.card_array[ index ];
	}

	static CardCsvData GetCardCsvData( proto.CardInfo info ){
		if( info == null ){
			return null;
		}
		return TSingleton<CardDataContainer>.Instance.getCardCsvData( info.cardid );
	}
	static CardCsvData GetCardCsvData( int index ){
		return GetCardCsvData( GetCardInfo( index ) );
	}
	static SkillCsvData GetSkillCsvData( int index, ARTHUR_TYPE arthur ){
		return GetSkillCsvData( GetCardCsvData( index ), arthur );
	}
	static SkillCsvData GetSkillCsvData( CardCsvData CardData, ARTHUR_TYPE arthur ){

		if( CardData == null ){
			return null;
		}

		// Uses the bonus skill only when the card's own type equals the requested one, otherwise
		// the normal skill.
		ARTHUR_TYPE use_arthur_type = CardUtility.GetArthurType( CardData, TSingleton<SkillDataContainer>.Instance );
		int skill_card_id = CardData.skill_id.normal_skillid;
		if( use_arthur_type == arthur ){
			skill_card_id = CardData.GetBonusSkillID();
		}
		return TSingleton<SkillDataContainer>.Instance.getSkillCsvData( skill_card_id );
	}

	static bool isMatchFilter( int idx, string filter_name, Desc param)
	{
		// The match is decided by CardListSkillFilter for the named filter and the requested type.
		CardCsvData card_data = GetCardCsvData( idx );
		if( CardListSkillFilter.isMatchFilter( card_data, param.arthur, filter_name ) == false ){
			return( false );
		}

		return( true );
	}


	// レアリティはとりあえず評価にいれない。評価関数がわからないままレアリティを200としてさばかれると困る
	static void createValueList( int[] idxes, List<CardValueData> out_value_list, Desc Param, DeckAutoAllotmentCsvData AutoParam )
	{
		// Scores each given index, sorts the scores best first and appends them to out_value_list
		// with same-card duplicates removed.
		List<CardValueData> value_list = new List<CardValueData>();
		foreach( int idx in idxes ){
			// Indexes card_array directly, so every index must be in range; callers pass values
			// that started from Enumerable.Range over that array.
			proto.CardInfo info = TSingleton<CardMgr>.Instance.cardshow_data.card_array[idx];
			CardCsvData card_data = TSingleton<CardDataContainer>.Instance.getCardCsvData( info.cardid );
			SkillCsvData skillData = TSingleton<SkillDataContainer>.Instance.getSkillCsvData( card_data.skill_id.normal_skillid );
			// Skill choice differs from GetSkillCsvData: the arthur skill is used when the normal
			// skill is missing or already has the requested type.
			if( skillData == null || skillData.GetArthurType() == Param.arthur ){
				skillData = TSingleton<SkillDataContainer>.Instance.getSkillCsvData( card_data.skill_id.arthur_skillid );
			}
			// Cards with no usable skill are left out of the batch entirely.
			if( skillData == null ) {
				continue;
			}
			CardValueData value_data = new CardValueData();
			value_data.card_ary_idx = idx;
			value_data.cardid = info.cardid;
			value_data.uniqid = info.uniqid;
			value_data.fame = info.fame;
			int skill_val = 0;
			TSingleton<BattlePluginMgr>.Instance.GetSkillParam( out skill_val, ref skillData, info.lv);
			// Cost is clamped to 1 to 5 to pick one of five weights; cost 7 uses index 4 and cost
			// 0 uses index 0.
			int cost_idx = Mathf.Clamp(skillData.cost, 1, 5) - 1;
			value_data.skill_value = skill_val * AutoParam.weight_skill_value[cost_idx];
			CardParamCalcResultData card_param;
			card_param = new CardParamCalcResultData( );
			TSingleton<BattlePluginMgr>.Instance.CardParamCalc( card_data, info.lv, info.love, info.fame, ref card_param );
			value_data.bonus_param_value = card_param.hp * AutoParam.weight_hp
											+ card_param.atkp * AutoParam.weight_atk
											+ card_param.intp * AutoParam.weight_int
											+ card_param.mndp * AutoParam.weight_mnd;


			// Stops at the first null extend; only the first all-target role multiplies
			// skill_value, so the bonus is applied once.
			if (skillData.extends != null)
			{
				foreach (SkillCsvData.EXTEND extend in skillData.extends)
				{
					if (extend == null)
					{
						break;
					}
					SkillRoleCsvData role = TSingleton<SkillDataContainer>.Instance.getPlayerSkillRoleCsvData(extend.roleid);
					if (role == null)
					{
						continue;
					}

					// The last argument is skill_info_param_no divided by ten with integer
					// division, e.g. 23 gives 2.
					if (CardListSkillFilter.isTargetAll(skillData, role, skillData.skill_info_param_no / 10))
					{
						value_data.skill_value *= AutoParam.weight_target_all;
						break;
					}
				}
			}

			// 最終的な評価値
			value_list.Add( value_data );
		}

		// 得られたデータを評価値テーブルで並び変え
		value_list.Sort( ( CardValueData Y, CardValueData X ) => {
			// Parameters are named in reverse, so the result is the second score minus the first,
			// which sorts highest total first.
			return( ( X.skill_value + X.bonus_param_value ) - ( Y.skill_value + Y.bonus_param_value ) );
		} );

		// Distinct keeps the first of each group of matching cards, which after sorting is the
		// best-scored copy.
		out_value_list.AddRange( value_list.Distinct( new SameCardComparer() ).ToList() );
	}
}
