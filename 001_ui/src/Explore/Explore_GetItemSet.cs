/*
 * Shows how much gold, EXP, BP, cards and coins were gained, read from RewardMgr's reward list.
 * update asks createOtherRewardInfo for each reward type in turn and passes each count to a
 * setter. Each setter keeps the last value and does nothing when it repeats. Otherwise it either
 * writes the label or, in direct mode, starts the player_getother script on that label with the
 * new number. initialize resets the stored values, draws once without the script and decides
 * whether the coin row is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using proto;

// 応援取得アイテム一覧
namespace Explore
{
	public class Explore_GetItemSet : INSMonoBehaviour
	{
		protected static readonly string	IN_ANIM_NAME		= "Cmn_Std_In02_00";
		protected static readonly string	OUT_ANIM_NAME		= "Cmn_Std_Out02_00";

		protected static readonly string	DIRECT_PLAYER_GETOTHER_FILE_PATH = "player_getother";
		protected static readonly string	DIRECT_NUM_LBL_VALUE_NAME = "num_lbl";	// ラベルの値の名前
		protected static readonly string	DIRECT_NUM_VALUE_NAME = "num";			// ラベルの値の名前

		[SerializeField] protected GameObject	m_gold_base		= null;
		[SerializeField] protected UILabel		m_gold_lbl		= null;
		protected int							m_gold_num		= 0;

		[SerializeField] protected GameObject	m_exp_base		= null;
		[SerializeField] protected UILabel		m_exp_lbl		= null;
		protected int							m_exp_num		= 0;

		[SerializeField] protected GameObject	m_bp_base		= null;
		[SerializeField] protected UILabel		m_bp_lbl		= null;
		protected int							m_bp_num		= 0;

		[SerializeField] protected GameObject	cardBase		= null;
		[SerializeField] protected UILabel		cardLabel		= null;
		protected int							cardNum			= 0;
	
		[SerializeField] protected GameObject	coinBase		= null;
		[SerializeField] protected UILabel		coinLabel		= null;
		protected int							coinNum			= 0;
	
		
		//----------------------------------------------
		// @brief	初期化
		//----------------------------------------------
		public bool initialize()
		{
			// -1 differs from 0, so the first draw writes every label even when a count is 0.
			this.m_gold_num		= -1;
			this.m_exp_num		= -1;
			this.m_bp_num		= -1;
			this.cardNum		= -1;
			this.coinNum		= -1;

            //! コインが有効か.
            SetCoinActive(this.IsCoinActive());

			// Draws with isDirect false, so labels are written directly with no script.
			this.update(false);
			return	true;
		}


		//----------------------------------------------
		// @brief	画面表示
		//----------------------------------------------
		public void update(bool isDirect)
        {
            // 獲得ゴールド数取得
            List<proto.RewardInfo> rewardInfoList    = TSingleton<RewardMgr>.Instance.getRewardInfoList();

            // The same list variable is passed by ref to every lookup, in the order gold, EXP, BP,
            // the card types, coin; a missing type is shown as 0.
            proto.RewardInfo goldInfo   = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.GOLD);
            if (goldInfo != null)
            {
                // 表示セット
                this.setGetGoldNum(goldInfo.num, isDirect);
            }
            else
            {
                this.setGetGoldNum(0, isDirect);
            }

            // 獲得経験値取得
            proto.RewardInfo expInfo    = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.EXP);
            if (expInfo != null)
            {
                // 表示セット
                this.setGetExpNum(expInfo.num, isDirect);
            }
            else
            {
                this.setGetExpNum(0, isDirect);
            }

            // 獲得BP取得
            proto.RewardInfo bpInfo = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.BP);
            if (bpInfo != null)
            {
                // 表示セット
                this.setGetBpNum(bpInfo.num, isDirect);
            }
            else
            {
                this.setGetBpNum(0, isDirect);
            }

			// 獲得カード数取得
			int cardNum = this.setCardNum(rewardInfoList);
			// The card count is the sum setCardNum builds from three reward types.
			this.setGetCardNum(cardNum, isDirect);

			// 獲得コイン数取得
			proto.RewardInfo coinInfo = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.COIN);
			if (coinInfo != null)
			{
				// 表示セット
				this.setGetCoinNum(coinInfo.num, isDirect);
			}
			else
			{
				this.setGetCoinNum(0, isDirect);
			}
		}


		//----------------------------------------------
		// @brief	UIイン・アウト
		// @param	isIn	イン or アウト
		//----------------------------------------------
		public void	uiInOut( bool isIn )
		{
			// Stopping first lets a new in or out clip replace one still playing.
			this.GetComponent<Animation>().Stop();
			if (isIn)
			{
				this.GetComponent<Animation>().Play(IN_ANIM_NAME);
			}
			else
			{
				this.GetComponent<Animation>().Play(OUT_ANIM_NAME);
			}
		}


		//////////////////////////////////////////////////////////////////////////
		// ゴールド.
		//////////////////////////////////////////////////////////////////////////
		//----------------------------------------------
		// @brief	ゴールド取得数のセット
		//----------------------------------------------
		public Scriptor setGetGoldNum(int num, bool isDirect)
		{
			// A repeated value returns null without touching the label or starting a script.
			if (num == this.m_gold_num)
			{
				return	null;
			}
			// The value is stored before drawing, so the next identical call is skipped whatever
			// happens here.
			this.m_gold_num	= num;

			// In direct mode the script gets the label and the number and is started; the returned
			// scriptor is null when the script could not be loaded.
			if (isDirect)
			{
				Scriptor	scriptor = null;
				if (this._loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					// num_lbl and num are the value names the script reads; the label is passed as
					// its GameObject.
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(this.m_gold_lbl.gameObject, false));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start(false, null);
				}
				return	scriptor;
			}
			else
			{
				// Concatenating with an empty string turns the number into text.
				this.m_gold_lbl.text =	"" + num;
			}

			return	null;
		}


		//////////////////////////////////////////////////////////////////////////
		// 経験値.
		//////////////////////////////////////////////////////////////////////////
		//----------------------------------------------
		// @brief	経験値取得数のセット
		//----------------------------------------------
		public Scriptor setGetExpNum(int num, bool isDirect)
		{
			// Same steps as setGetGoldNum, applied to the EXP label.
			if (num == this.m_exp_num)
			{
				return	null;
			}
			this.m_exp_num	= num;

			if (isDirect)
			{
				Scriptor	scriptor = null;
				if (this._loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(this.m_exp_lbl.gameObject, false));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start(false, null);
				}
				return	scriptor;
			}
			else
			{
				this.m_exp_lbl.text =	"" + num;
			}

			return	null;
		}


		//////////////////////////////////////////////////////////////////////////
		// BP.
		//////////////////////////////////////////////////////////////////////////
		//----------------------------------------------
		// @brief	BP取得数のセット
		//----------------------------------------------
		public Scriptor setGetBpNum(int num, bool isDirect)
		{
			// Same steps, applied to the BP label.
			if (num == this.m_bp_num)
			{
				return	null;
			}
			this.m_bp_num	= num;

			if (isDirect)
			{
				Scriptor	scriptor = null;
				if (this._loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel( this.m_bp_lbl.gameObject, false ) );
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start(false, null);
				}
				return	scriptor;
			}
			else
			{
				this.m_bp_lbl.text =	"" + num;
			}

			return	null;
		}

		//////////////////////////////////////////////////////////////////////////
		// カード.
		//////////////////////////////////////////////////////////////////////////
		//----------------------------------------------
		// @brief	遭遇数のセット
		//----------------------------------------------
		private int setCardNum(List<proto.RewardInfo> rewardInfoList)
		{
			// カード獲得数取得
			proto.RewardInfo chrInfo    = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.CARD);
			// Each reward type missing from the list adds 0, so 2 cards, 1 CARD_STACK and no SPHR
			// give 3.
			int normalCardNum           = (chrInfo != null ? chrInfo.num : 0);

			// 熟練度取得数取得
			proto.RewardInfo chr_stack_Info = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.CARD_STACK);
			int stackCardNum                 = (chr_stack_Info != null ? chr_stack_Info.num : 0);

			proto.RewardInfo sphrInfo       = TSingleton<RewardMgr>.Instance.createOtherRewardInfo(ref rewardInfoList, REWARD_TYPE.SPHR);
			int sphrCardNum                 = (sphrInfo != null ? sphrInfo.num : 0);

			return normalCardNum + stackCardNum + sphrCardNum;
		}

		//----------------------------------------------
		// @brief	遭遇数のセット
		//----------------------------------------------
		public Scriptor setGetCardNum(int num, bool isDirect)
		{
			// Draws the summed card count with the same repeat check and script path as the other
			// setters.
			if (num == this.cardNum)
			{
				return null;
			}
			this.cardNum = num;

			if (isDirect)
			{
				Scriptor scriptor = null;
				if (this._loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(this.cardLabel.gameObject, false));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start(false, null);
				}
				return scriptor;
			}
			else
			{
				this.cardLabel.text = "" + num;
			}

			return null;
		}

		//////////////////////////////////////////////////////////////////////////
		// コイン
		//////////////////////////////////////////////////////////////////////////
		//----------------------------------------------
		// @brief	コイン取得数のセット
		//----------------------------------------------
		public Scriptor setGetCoinNum(int num, bool isDirect)
		{
			// The coin count goes to coinLabel the same way, though SetCoinActive may have hidden
			// the whole row.
			if (num == this.coinNum)
			{
				return	null;
			}
			this.coinNum	= num;

			if (isDirect)
			{
				Scriptor	scriptor = null;
				if (this._loadScriptor(out scriptor, DIRECT_PLAYER_GETOTHER_FILE_PATH))
				{
					scriptor.setValue(DIRECT_NUM_LBL_VALUE_NAME, new ScriptorVariableLabel(this.coinLabel.gameObject, false));
					scriptor.setValue(DIRECT_NUM_VALUE_NAME, new ScriptorVariableInt(num));
					scriptor.start(false, null);
				}
				return	scriptor;
			}
			else
			{
				this.coinLabel.text =	"" + num;
			}

			return	null;
		}

		protected bool _loadScriptor(out Scriptor scriptor, string path)
		{
			ScriptorMgr scriptorMgr = TSingleton<ScriptorMgr>.Instance;

			// Creates a scriptor named by path and loads "script/" plus path, so player_getother
			// reads script/player_getother. On failure the scriptor is removed from the manager
			// and the out value is null.
			scriptor = scriptorMgr.createScriptor(path);
			if (scriptor.loadCSV("script/" + path))
			{
				return true;
			}
			scriptorMgr.removeScriptor(scriptor);
			scriptor = null;
			return false;
		}

        //! コインが有効か.
        protected bool IsCoinActive()
        {
            // With no GameMgr instance the coin row counts as off.
            if (TSingleton<GameMgr>.Instance == null) { return false; }
            // Coins count as enabled only while the CUSTOMIZE_SALE_SWITCH bit of notificationFlags
            // is clear.
            return ((TSingleton<GameMgr>.Instance.notificationFlags & (1 << (int)HomeNotificationNo.CUSTOMIZE_SALE_SWITCH)) == 0);
        }

        //! コインの表示切り替え.
        public void SetCoinActive(bool active)
        {
            // A missing coinBase makes this do nothing.
            if (coinBase != null)
            {
                coinBase.gameObject.SetActive(active);
            }
        }
	}
}
