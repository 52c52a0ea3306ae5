/*
 * Holds, in one shared singleton instance, the selections and results of the card, sphere and
 * buddy fusion screens. For experience fusion it keeps base IDs and materials; for evolution it
 * keeps the base, the target index and the parallel material arrays; it also keeps the reply and
 * result objects to show afterwards. Screens write selections through setters, read them back
 * through several property aliases, and clear each group with its own Clear method. Clearing
 * either base also resets BaseType to NONE. Derived values such as MaterialNums and the
 * sphere/buddy flags are recomputed on every read from the current material list or evolution
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using proto;

namespace fusion
{
	public class CardFusionDataPool : TSingleton<CardFusionDataPool>
	{
		//========================================================================================
//
		// 変数
//
		//========================================================================================
		private BASE_TYPE _baseType;							// どれをベースにしているのか
		/// <summary>
		/// Arrays start empty rather than null, so the Length checks in ExpBaseUniqueID and
		/// EvoBaseUniqueID work before any selection is made.
		/// </summary>
		private long[] _expBaseUniqueIDArray = new long[0];		// 経験値強化:ベースのユニーク ID
		private long[] _evoBaseUniqueIDArray = new long[0];		// 進化:ベースのユニーク ID
		private List< CardInventorySettings.SelectedData> _expMaterialList = new List< CardInventorySettings.SelectedData>();
																// 経験値強化:素材一覧
		private long[] _evoMaterialUniqueIDArray = new long[0];	// 進化:素材一覧
		private int[] _evoMaterialSelectCardIDArray = new int[0]; // 進化:進化する時に選択できるカード一覧
		private int[] _evoMaterialCardIDArray = new int[0];		// 進化:カードID一覧

		public long[] ExpBaseUniqueIDArray
		{
			get{ return _expBaseUniqueIDArray; }
			set{ _expBaseUniqueIDArray = value; }
		}
		/// <summary>
		/// Returns the first base ID, or 0 when none is chosen; for example, {9001, 9002} gives
		/// 9001.
		/// </summary>
		public long ExpBaseUniqueID {
			get{
				return ( ExpBaseUniqueIDArray.Length == 0 ? 0 : ExpBaseUniqueIDArray[ 0 ] );
			}
		}
		public void ClearExpBaseArray()
		{
			ExpBaseUniqueIDArray = new long[0];
			this._baseType = BASE_TYPE.NONE;
		}
		public long[] EvoBaseUniqueIDArray
		{
			get{ return _evoBaseUniqueIDArray; }
			set{ _evoBaseUniqueIDArray = value; }
		}
		public long EvoBaseUniqueID {
			get{
				return ( EvoBaseUniqueIDArray.Length == 0 ? 0 : EvoBaseUniqueIDArray[ 0 ] );
			}
		}
		public void ClearEvoBaseArray()
		{
			EvoBaseUniqueIDArray = new long[0];
			this._baseType = BASE_TYPE.NONE;
		}
		public List< CardInventorySettings.SelectedData > ExpMaterialList
		{
			get{ return _expMaterialList; }
			// The setter copies the given list, so later changes to the caller's list do not reach
			// the pool. The getter returns the stored list itself, which callers can change in
			// place.
			set{ _expMaterialList = new List< CardInventorySettings.SelectedData >( value ); }
		}
		public CardInventorySettings.SelectedData[] ExpMaterialArray
		{
			// Each read builds a new array, so writes into it leave the list unchanged.
			get{ return _expMaterialList.ToArray(); }
			set{ _expMaterialList = new List< CardInventorySettings.SelectedData >( value ); }
		}
		public bool IsDiffExpMaterial
		{
			get{ return ExpMaterialList.FindIndex( w => w.isDifferentElement ) >= 0; }
		}
		public bool IsObstacleExpMaterial
		{
			get{ return ExpMaterialList.FindIndex( w => w.isObstacle ) >= 0; }
		}
		// 経験値強化:スフィア強化用の素材を含むか
		public bool hasSphereMaterial
		{
			// True when any material is flagged as a sphere serial or CardMgr reports its card as
			// a sphere material. hasBuddyMaterial follows the same pattern for buddy material.
			get{ return ExpMaterialList.FindIndex( w => w.isSphereSerialID || CardMgr.instance.isSphereMaterialCard( w.cardSerialID ) ) >= 0; }
		}
		// 経験値強化:あくまAI強化用の素材を含むか
		public bool hasBuddyMaterial
		{
			get{ return ExpMaterialList.FindIndex( w => w.isBuddySerialID || CardMgr.instance.isBuddyMaterialCard( w.cardSerialID ) ) >= 0; }
		}
		// 経験値強化:素材がスフィア強化用だけか / あくまAI強化用だけか (素材選択の状態を決める。素材一覧の球体・あくまAIタブと同じ条件)
		public bool isBuddyFusion{ get{ return ExpMaterialList.Count != 0 && hasSphereMaterial && !hasBuddyMaterial; } }
		/// <summary>
		/// isBuddyFusion needs a non-empty list with sphere material and no buddy material, while
		/// this property needs the reverse. With both kinds present, or neither, both are false.
		/// </summary>
		public bool isExpOverFame{ get{ return ExpMaterialList.Count != 0 && !hasSphereMaterial && hasBuddyMaterial; } }
		public void RemoveExpMaterial( int num )
		{
			if( num < 0 )
				return;
			// Indices outside 0..Count-1 are ignored, so a stale slot index does nothing.
			if( num >= _expMaterialList.Count || num >= _expMaterialList.Count )
				return;
			_expMaterialList.RemoveAt( num );
		}
		public void ClearExpMaterialArray()
		{
			_expMaterialList.Clear();
		}
		public long[] EvoMaterialUniqueIDArray
		{
			get{ return _evoMaterialUniqueIDArray; }
			set{ _evoMaterialUniqueIDArray = value; }
		}
		public int[] EvoMaterialSelectCardIDArray
		{
			get{ return _evoMaterialSelectCardIDArray; }
			set{ _evoMaterialSelectCardIDArray = value; }
		}
		public int[] EvoMaterialCardIDArray
		{
			get{ return _evoMaterialCardIDArray; }
			set{ _evoMaterialCardIDArray = value; }
		}
		public int FavoriteBonus{ get; set; } // お気に入りボーナス ( 経験値上昇率 )
		public int CalcBonus{ get; set; } // 計算機 ( 経験値上昇 )

		public BASE_TYPE BaseType{ get{ return _baseType; } set{ _baseType = value; } } // どれをベースにしているのか		=========>	１カード ２球 ３あくまAI
		public bool IsCard{ get{ return ( BaseType == BASE_TYPE.CARD ? true : false ); } }
		public bool IsSphere{ get{ return ( BaseType == BASE_TYPE.SPHERE ? true : false ); } }
		public bool IsBuddy{ get{ return ( BaseType == BASE_TYPE.BUDDY ? true : false ); } }
		public void RemoveEvoMaterial( int currentMaterialSlotIndex )
		{
			if( currentMaterialSlotIndex < 0 )
				return;
			// The index must be valid in both parallel arrays, and the same slot is removed from
			// each so unique IDs and card IDs stay aligned. For example, {10,20,30} and {1,2,3} at
			// index 1 become {10,30} and {1,3}. The selectable card ID array is left as is.
			if( currentMaterialSlotIndex >= EvoMaterialUniqueIDArray.Length || currentMaterialSlotIndex >= EvoMaterialCardIDArray.Length )
				return;
			List< long > ulist = EvoMaterialUniqueIDArray.ToList();
			List< int > clist = EvoMaterialCardIDArray.ToList();
			ulist.RemoveAt( currentMaterialSlotIndex );
			clist.RemoveAt( currentMaterialSlotIndex );
			EvoMaterialUniqueIDArray = ulist.ToArray();
			EvoMaterialCardIDArray = clist.ToArray();
		}
		public void ClearEvoMaterialArray()
		{
			EvoMaterialUniqueIDArray = new long[ 0 ];
			EvoMaterialCardIDArray = new int[ 0 ];
			EvoMaterialSelectCardIDArray = new int[ 0 ];
		}

		public int CurrentMaterialSlot { get; set; }
		// Other names the card box's rows read the same state under.
		public int MaterialIndex { get { return CurrentMaterialSlot; } }
		public long[] MaterialUniqIds { get { return EvoMaterialUniqueIDArray; } }
		public int[] MaterialIds { get { return EvoMaterialCardIDArray; } }
		public long BaseUniqId { get { return ExpBaseUniqueID; } }
		public long EvoBaseUniqId { get { return EvoBaseUniqueID; } }
		public bool IsCardFusion { get { return IsCard; } }
		public bool is_ready { get { return EvoBaseUniqueID != 0; } }	// 進化:ベースが選ばれている
		// 進化:素材ごとの必要枚数 (選択中の進化先の mat_infos の num、素材一覧と同じ並び。進化データがなければ null)
		public int[] MaterialNums
		{
			get
			{
				// Looks up evolution data by the card ID taken from the evolution base's unique
				// ID. It also returns null when EvoIndex is past the end of evo_infos; otherwise
				// it returns the num of each mat_info of that entry.
				CardEvoCsvData evo = TSingleton<CardEvoDataContainer>.instance.getCardEvoCsvData( CardUtility.GetCardIDFromUniqID( EvoBaseUniqueID ) );
				return ( evo == null || evo.evo_infos == null || evo.evo_infos.Length <= EvoIndex ) ? null : evo.evo_infos[ EvoIndex ].mat_infos.Select( m => m.num ).ToArray();
			}
		}
		public int EvoIndex { get; set; }	// 進化:選択中の進化先 (evo_infos のインデックス)

		// バトルカード強化用のProto
		public CardFusion2ReceiveData CardFusionReceiveData { get; set; }
		public CardEvolutionReceiveData CardEvoReceiveData { get; set; }
		// スフィア強化用Proto
		public SphrFusion2ReceiveData SphereFusionReceiveData { get; set; }
		public SphrEvolutionReceiveData SphereEvoReceiveData { get; set; }
		// あくまAI強化用のProto
		public BuddyFusionReceiveData BuddyFusionReceiveData { get; set; }
		public BuddyEvolutionReceiveData BuddyEvoReceiveData { get; set; }


		// 結果画面表示用のスフィア、あくまプロトクラス
		public SphrInfo ResultSphereInfo { get; set; }
		public BuddyInfo ResultBuddyInfo { get; set; }

		// 結果画面表示用のバトルカードプロトクラス
		public CardInfo ResultCardInfo { get; set; }
		public SphrInfo ResultSphereInfo2 { get; set; }
		public BuddyInfo ResultBuddyInfo2 { get; set; }

		// 結果画面表示用の消費した素材数
		public int ResultMaterialCount { get; set; }

		// 結果のフュージョンタイプ
		public FusionResultType ResultFusionResultType { get; set; }
		// アクション進化種別
		public EVOLUTION_TYPE ResutlEvoResultType { get; set; }
		// 進化判別のタイプ
		public EVOLUTION_TYPE EvolutionResultJudgeType
		{
			get 
			{ 
				// KNIGHTS is mapped to the EVOLUTION_TYPE whose value is 1; every other type
				// passes through unchanged.
				int type = (ResutlEvoResultType == EVOLUTION_TYPE.KNIGHTS) ? 1 : (int)ResutlEvoResultType;
				return (EVOLUTION_TYPE)type; 
			}
		}


		//========================================================================================
		//
		// Enum
		//
		//========================================================================================
		// フュージョンの元が何か？
		public enum BASE_TYPE
		{
			/// <summary>
			/// CARD, SPHERE and BUDDY implicitly take 1, 2 and 3 after NONE.
			/// </summary>
			NONE	= 0,
			CARD,
			SPHERE,
			BUDDY
		}

	}
}
