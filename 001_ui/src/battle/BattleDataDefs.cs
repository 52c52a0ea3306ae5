/*
 * Holds the battle-side data for a player's deck, an enemy, a help card and a drop. DeckData keeps
 * fixed-size arrays of card, sphr and buddy slots sized from Const; its constructor only allocates
 * those arrays, so initialize() must run before clear(), any setter or any getter that reads an
 * element. Each setter takes a proto info, looks up its csv row through a singleton container, and
 * fills the slot together with converted structs. The skill getters then turn stored skill ids
 * back into SkillCsvData through SkillDataContainer. Sphr slots 0 to 2 are also copied into the
 * sphrset_data struct, and the sphr skill getter and isSetSphr read that struct rather than the
 * slot objects.
 */
using live2d;
using proto;
using UnityEngine;

namespace battle
{
	public class DeckData
	{
		public SphrSetData sphrset_data;
		public DeckData.CardBattleData[] cardbattle_datas;
		public DeckData.SphrBattleData[] sphrbattle_datas;
		public DeckData.BuddyBattleData[] buddybattle_datas;
		public DeckData()
		{
			// Main deck slots come first, then support slots; getCardSkillCsvData treats indices
			// below BATTLE5_CARD_DECK_MAX as main and the rest as support.
			this.cardbattle_datas = new DeckData.CardBattleData[(int)(Const.BATTLE5_CARD_DECK_MAX + Const.BATTLE5_CARD_SUPPORT_DECK_MAX)];
			this.sphrbattle_datas = new DeckData.SphrBattleData[(int)Const.DECK_SPHR_MAX];
			this.buddybattle_datas = new DeckData.BuddyBattleData[(int)Const.DECK_BUDDY_MAX];
		}
		/// <summary>
		/// Puts a new object in every slot of the three arrays and only then calls clear(). The
		/// order matters because clear() calls a method on each element and would throw on the
		/// nulls the constructor leaves. Always returns true.
		/// </summary>
		public bool initialize()
		{
			for (int i = 0; i < this.cardbattle_datas.Length; i++)
			{
				this.cardbattle_datas[i] = new DeckData.CardBattleData();
			}
			for (int j = 0; j < this.sphrbattle_datas.Length; j++)
			{
				this.sphrbattle_datas[j] = new DeckData.SphrBattleData();
			}
			this.sphrset_data = default(SphrSetData);
			for (int k = 0; k < this.buddybattle_datas.Length; k++)
			{
				this.buddybattle_datas[k] = new DeckData.BuddyBattleData();
			}
			this.clear();
			return true;
		}
		/// <summary>
		/// Checks only the main deck slots, so a deck with empty support slots still counts as
		/// valid. Any null or empty main slot makes it false.
		/// </summary>
		public bool isValid()
		{
			for (int i = 0; i < Const.BATTLE5_CARD_DECK_MAX; i++)
			{
				DeckData.CardBattleData cardBattleData = this.cardbattle_datas[i];
				if (cardBattleData == null)
				{
					return false;
				}
				if (!cardBattleData.isValid())
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Resets slots by zeroing their ids instead of reallocating them. Every isValid check
		/// reads those ids, so zeroing is enough to mark a slot empty.
		/// </summary>
		public void clear()
		{
			for (int i = 0; i < this.cardbattle_datas.Length; i++)
			{
				this.cardbattle_datas[i].clear();
			}
			for (int j = 0; j < this.sphrbattle_datas.Length; j++)
			{
				this.sphrbattle_datas[j].clear();
			}

			// Zeroing these ids makes isSetSphr and getSphrSkillCsvData treat every mirrored sphr
			// slot as empty.
			this.sphrset_data.slot1.sphrid = 0;
			this.sphrset_data.slot2.sphrid = 0;
			this.sphrset_data.slot3.sphrid = 0;

			for (int k = 0; k < this.buddybattle_datas.Length; k++)
			{
				this.buddybattle_datas[k].clear();
			}
		}
		/// <summary>
		/// BattleDefs maps the enum to an array index, and an index past the end gives null. Only
		/// the upper bound is checked here.
		/// </summary>
		public DeckData.CardBattleData getCardBattleData(BATTLE5_CARD_TYPE type)
		{
			int cardTypeIndex = BattleDefs.getCardTypeIndex(type);
			if (cardTypeIndex >= this.cardbattle_datas.Length)
			{
				return null;
			}
			return this.cardbattle_datas[cardTypeIndex];
		}
		public DeckData.SphrBattleData getSphrBattleData(BATTLE5_SPHR_SLOT slot)
		{
			int sphrSlotIndex = BattleDefs.getSphrSlotIndex(slot);
			if (sphrSlotIndex >= this.sphrbattle_datas.Length)
			{
				return null;
			}
			return this.sphrbattle_datas[sphrSlotIndex];
		}
		public DeckData.BuddyBattleData getBuddyBattleData(BATTLE5_BUDDY_TYPE type)
		{
			int buddyTypeIndex = BattleDefs.getBuddyTypeIndex(type);
			if (buddyTypeIndex >= this.buddybattle_datas.Length)
			{
				return null;
			}
			return this.buddybattle_datas[buddyTypeIndex];
		}

		/// <summary>
		/// Any early return leaves the slot as it was: a null info, an index past the end, a
		/// missing container or an unknown cardid. On success the slot is cleared first, so no
		/// skill id from the previous card is left behind.
		/// </summary>
		public void setCardBattleData(int index, proto.CardInfo info)
		{
			if (info == null)
			{
				return;
			}
			if (index >= this.cardbattle_datas.Length)
			{
				return;
			}
			CardCsvData cardCsvData;
			if (TSingleton<CardDataContainer>.instance != null)
			{
				cardCsvData = TSingleton<CardDataContainer>.instance.getCardCsvData(info.cardid);
			}
			else
			{
				cardCsvData = null;
			}
			if (cardCsvData == null)
			{
				return;
			}
			DeckData.CardBattleData cardBattleData = this.cardbattle_datas[index];
			if (cardBattleData == null)
			{
				return;
			}
			cardBattleData.clear();
			cardBattleData.info = info;
			cardBattleData.csvdata = cardCsvData;
			BattleDefs.cnvCardInfo2CardData(ref cardBattleData.data, info);
			// The support skill id comes from CardUtility and depends on the card's love value.
			// All three skills are converted at the card's level.
			BattleDefs.cnvSkillCsvData2SkillData(ref cardBattleData.support_skill_data, CardUtility.GetSupportSkillIDForLove(cardCsvData, info.love), info.lv);
			BattleDefs.cnvSkillCsvData2SkillData(ref cardBattleData.call_skill_data, cardCsvData.skill_id.call_skillid, info.lv);
			BattleDefs.cnvSkillCsvData2SkillData(ref cardBattleData.passive_skill_data, cardCsvData.skill_id.passive_skillid, info.lv);
		}
		public void setSphrBattleData(int index, proto.SphrInfo info)
		{
			if (info == null)
			{
				return;
			}
			if (index >= this.sphrbattle_datas.Length)
			{
				return;
			}
			// Unlike the card and buddy setters, this one reads SphrContainer without checking it
			// for null.
			SphrCsvData data = TSingleton<SphrContainer>.instance.getData(info.sphrid);
			if (data == null)
			{
				return;
			}
			DeckData.SphrBattleData sphrBattleData = this.sphrbattle_datas[index];
			if (sphrBattleData == null)
			{
				return;
			}
			sphrBattleData.clear();
			sphrBattleData.csvdata = data;
			sphrBattleData.info = info;
			// Only indices 0, 1 and 2 are copied into sphrset_data. A slot at any other index is
			// filled but never seen by isSetSphr or getSphrSkillCsvData.
			switch (index)
			{
			case 0:
				BattleDefs.cnvSphrInfo2SphrData(ref this.sphrset_data.slot1, sphrBattleData.info);
				break;
			case 1:
				BattleDefs.cnvSphrInfo2SphrData(ref this.sphrset_data.slot2, sphrBattleData.info);
				break;
			case 2:
				BattleDefs.cnvSphrInfo2SphrData(ref this.sphrset_data.slot3, sphrBattleData.info);
				break;
			}
		}
		public void setBuddyBattleData(int index, proto.BuddyInfo info)
		{
			if (info == null)
			{
				return;
			}
			if (index >= this.buddybattle_datas.Length)
			{
				return;
			}
			BuddyCsvData buddyCsvData;
			if (TSingleton<BuddyDataContainer>.instance != null)
			{
				buddyCsvData = TSingleton<BuddyDataContainer>.instance.getBuddyCsvData(info.buddyid);
			}
			else
			{
				buddyCsvData = null;
			}
			if (buddyCsvData == null)
			{
				return;
			}
			DeckData.BuddyBattleData buddyBattleData = this.buddybattle_datas[index];
			if (buddyBattleData == null)
			{
				return;
			}
			buddyBattleData.clear();
			buddyBattleData.info = info;
			buddyBattleData.csvdata = buddyCsvData;
			BattleDefs.cnvBuddyInfo2BuddyData(ref buddyBattleData.data, info);
		}
		/// <summary>
		/// Returns null for a missing or invalid slot. A main deck card tries its bonus skill when
		/// csvdata.isArousal(history) is true and falls back to its normal skill if that lookup
		/// gives null. A support card returns its support skill.
		/// </summary>
		public SkillCsvData getCardSkillCsvData(BATTLE5_CARD_TYPE type, ARTHUR_TYPE history)
		{
			DeckData.CardBattleData cardBattleData = this.getCardBattleData(type);
			int cardTypeIndex = BattleDefs.getCardTypeIndex(type);
			if (cardBattleData == null)
			{
				return null;
			}
			if (cardBattleData.isValid())
			{
				SkillCsvData result = null;
				if (cardTypeIndex < Const.BATTLE5_CARD_DECK_MAX)
				{
					if (cardBattleData.csvdata.isArousal(history))
					{
						result = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(cardBattleData.data.bonus_skill.skill_base.skillid);
					}
					if (result == null)
					{
						result = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(cardBattleData.data.normal_skill.skill_base.skillid);
					}
				}
				else
				{
					result = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(cardBattleData.support_skill_data.skill_base.skillid);
				}
				return result;
			}
			return null;
		}
		/// <summary>
		/// Reads the mirrored sphrset_data, not sphrbattle_datas. An index outside 0 to 2 leaves
		/// sphrid at 0, so the result is null.
		/// </summary>
		public SkillCsvData getSphrSkillCsvData(BATTLE5_SPHR_SLOT slot)
		{
			int sphrSlotIndex = BattleDefs.getSphrSlotIndex(slot);
			int sphrid = 0;
			int skillid = 0;
			switch (sphrSlotIndex)
			{
			case 0:
				sphrid = this.sphrset_data.slot1.sphrid;
				skillid = this.sphrset_data.slot1.skill.skill_base.skillid;
				break;
			case 1:
				sphrid = this.sphrset_data.slot2.sphrid;
				skillid = this.sphrset_data.slot2.skill.skill_base.skillid;
				break;
			case 2:
				sphrid = this.sphrset_data.slot3.sphrid;
				skillid = this.sphrset_data.slot3.skill.skill_base.skillid;
				break;
			}
			SkillCsvData result;
			// A sphrid of 0 marks an empty slot, so no skill lookup is made for it.
			if (sphrid != 0)
			{
				result = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(skillid);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// The card type wins: the sphr slot is used only when card_type is NONE. Both NONE gives
		/// null.
		/// </summary>
		public SkillCsvData getSkillCsvData(BATTLE5_CARD_TYPE card_type, BATTLE5_SPHR_SLOT sphr_slot, ARTHUR_TYPE history)
		{
			if (card_type != BATTLE5_CARD_TYPE.NONE)
			{
				return this.getCardSkillCsvData(card_type, history);
			}
			if (sphr_slot != BATTLE5_SPHR_SLOT.NONE)
			{
				return this.getSphrSkillCsvData(sphr_slot);
			}
			return null;
		}
		/// <summary>
		/// SKILL1 to SKILL3 map to data.skill1 to skill3. Any other slot value, or an invalid
		/// buddy, gives null.
		/// </summary>
		public SkillCsvData getBurstSkillCsvData(BATTLE5_BUDDY_TYPE type, BATTLE5_BURST_SKILL_SLOT slot)
		{
			DeckData.BuddyBattleData buddyBattleData = this.getBuddyBattleData(type);
			if (buddyBattleData == null)
			{
				return null;
			}
			if (buddyBattleData.isValid())
			{
				switch (slot)
				{
				case BATTLE5_BURST_SKILL_SLOT.SKILL1:
					return TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddyBattleData.data.skill1.skill.skill_base.skillid);
				case BATTLE5_BURST_SKILL_SLOT.SKILL2:
					return TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddyBattleData.data.skill2.skill.skill_base.skillid);
				case BATTLE5_BURST_SKILL_SLOT.SKILL3:
					return TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddyBattleData.data.skill3.skill.skill_base.skillid);
				}
			}
			return null;
		}
		public SkillCsvData getBurstPassiveSkillCsvData(BATTLE5_BUDDY_TYPE type)
		{
			DeckData.BuddyBattleData buddyBattleData = this.getBuddyBattleData(type);
			if (buddyBattleData == null)
			{
				return null;
			}
			if (buddyBattleData.isValid())
			{
				return TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(buddyBattleData.data.passive_skill.skill_base.skillid);
			}
			return null;
		}
		/// <summary>
		/// True when any of the three mirrored slots has a nonzero sphrid.
		/// </summary>
		public bool isSetSphr()
		{
			if (this.sphrset_data.slot1.sphrid != 0)
			{
				return true;
			}
			if (this.sphrset_data.slot2.sphrid != 0)
			{
				return true;
			}
			if (this.sphrset_data.slot3.sphrid != 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Unlike isSetSphr, scans the slot objects and needs isValid() to be true before asking
		/// csvdata whether the sphr is a grail.
		/// </summary>
		public bool isSetGrailSphr()
		{
			for (int i = 0; i < this.sphrbattle_datas.Length; i++)
			{
				DeckData.SphrBattleData sphrBattleData = this.sphrbattle_datas[i];
				if (sphrBattleData != null)
				{
					if (sphrBattleData.isValid())
					{
						if (sphrBattleData.csvdata.isGrail())
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		public bool isSetBuddy()
		{
			for (int i = 0; i < this.buddybattle_datas.Length; i++)
			{
				DeckData.BuddyBattleData buddyBattleData = this.buddybattle_datas[i];
				if (buddyBattleData != null)
				{
					if (buddyBattleData.isValid())
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// A single deck card: the proto info, its csv row, the converted CardData and three
		/// converted skills.
		/// </summary>
		public class CardBattleData
		{
			public proto.CardInfo info;
			public CardCsvData csvdata;
			public CardData data;
			public SkillData support_skill_data;
			public SkillData call_skill_data;
			public SkillData passive_skill_data;
			public CardBattleData()
			{
				this.data = default(CardData);
				this.support_skill_data = default(SkillData);
				this.call_skill_data = default(SkillData);
				this.passive_skill_data = default(SkillData);
			}
			public bool isValid()
			{
				// Validity depends only on data.cardid. cnvCardInfo2CardData sets it and clear()
				// zeroes it.
				return this.data.cardid != 0 && true;
			}
			public void clear()
			{
				this.info = null;
				this.csvdata = null;
				this.data.cardid = 0;
				this.support_skill_data.skill_base.skillid = 0;
				this.call_skill_data.skill_base.skillid = 0;
				this.passive_skill_data.skill_base.skillid = 0;
			}
		}
		public class SphrBattleData
		{
			public SphrCsvData csvdata;
			public proto.SphrInfo info;
			public SphrBattleData()
			{
			}
			public bool isValid()
			{
				// Needs both the csv row and the proto info, and a sphrid greater than zero.
				return this.csvdata != null && this.info != null && this.info.sphrid > 0 && true;
			}
			public void clear()
			{
				this.csvdata = null;
				this.info = null;
			}
		}
		public class BuddyBattleData
		{
			public proto.BuddyInfo info;
			public BuddyCsvData csvdata;
			public BuddyData data;
			public BuddyBattleData()
			{
				this.data = default(BuddyData);
			}
			public bool isValid()
			{
				// Needs a buddyid strictly greater than zero. setBuddyBattleData fills it through
				// cnvBuddyInfo2BuddyData.
				return this.data.buddyid > 0 && true;
			}
			public void clear()
			{
				this.info = null;
				this.csvdata = null;
				this.data.buddyid = 0;
			}
		}
	}
	public class EnemyBattleData
	{
		public EnemyData data;
		public SkillData passive_skill_data;
		/// <summary>
		/// Both arrays are allocated once here. clear() resets each element in place and never
		/// replaces the arrays.
		/// </summary>
		public EnemySkillData[] skill_datas = new EnemySkillData[21];
		public SkillData[] call_skill_datas = new SkillData[10];
		public string model_id = string.Empty;
		public EnemyBattleData()
		{
		}
		public bool initialize()
		{
			this.clear();
			return true;
		}
		public bool isValid()
		{
			// An empty enemy is marked by an enemyid of -1 instead of 0, so an enemy with id 0
			// still counts as valid.
			return this.data.enemyid != -1 && true;
		}
		/// <summary>
		/// Resets the whole EnemyData to default, including its drops, and then sets enemyid to -1
		/// so isValid reports empty.
		/// </summary>
		public void clear()
		{
			this.data = default(EnemyData);
			this.data.enemyid = -1;
			for (int i = 0; i < this.skill_datas.Length; i++)
			{
				this.skill_datas[i] = default(EnemySkillData);
				this.skill_datas[i].skill.skill_base.skillid = 0;
			}
			this.passive_skill_data.skill_base = default(SkillData.SkillBase);
			this.passive_skill_data.skill_base.skillid = 0;
			for (int j = 0; j < this.call_skill_datas.Length; j++)
			{
				this.call_skill_datas[j] = default(SkillData);
				this.call_skill_datas[j].skill_base.skillid = 0;
			}
			this.model_id = string.Empty;
		}
		public void setDropNum(int num)
		{
			this.data.drop_num = num;
		}
		/// <summary>
		/// info is read without a null check. Ids 0 to 7 map to drop1 to drop8, and any other id
		/// builds the entry and then discards it.
		/// </summary>
		public void setDropInfo(int id, proto.RewardInfo info)
		{
			EnemyDropData data;
			data = new EnemyDropData();
			data.type = (REWARD_TYPE)info.type;
			data.reward_typeid = info.reward_typeid;
			data.num = info.num;
			switch (id)
			{
			case 0:
				this.data.drop1 = data;
				break;
			case 1:
				this.data.drop2 = data;
				break;
			case 2:
				this.data.drop3 = data;
				break;
			case 3:
				this.data.drop4 = data;
				break;
			case 4:
				this.data.drop5 = data;
				break;
			case 5:
				this.data.drop6 = data;
				break;
			case 6:
				this.data.drop7 = data;
				break;
			case 7:
				this.data.drop8 = data;
				break;
			}
		}
		/// <summary>
		/// Sets the drop count to zero and writes an all-zero reward into every id from 0 up to
		/// ENEMY_DROP_MAX minus one. Ids past 7 change nothing because setDropInfo ignores them.
		/// </summary>
		public void resetDropInfo()
		{
			this.setDropNum(0);
			for (int i = 0; i < Const.ENEMY_DROP_MAX; i++)
			{
				int id = i;
				proto.RewardInfo rewardInfo = new proto.RewardInfo();
				rewardInfo.type = 0;
				rewardInfo.num = 0;
				rewardInfo.reward_typeid = 0;
				this.setDropInfo(id, rewardInfo);
			}
		}
	}
	public class HelpCardBattleData
	{
		public HelpCardData data;
		public BATTLE5_HELP_CARD_TARGET_TYPE target_type;
		public HelpCardBattleData()
		{
		}
		/// <summary>
		/// Only clears the data and always returns true.
		/// </summary>
		public bool initialize()
		{
			this.clear();
			return true;
		}
		public bool isValid()
		{
			// A help card counts as valid when its cardid is nonzero. clear() zeroes that id.
			return this.data.card.cardid != 0 && true;
		}
		public void clear()
		{
			this.data = default(HelpCardData);
			this.data.card.cardid = 0;
		}
	}

	public class DropData
	{
		public bool is_direct;
		public proto.RewardInfo reward_info;
		public DropData()
		{
			// reward_info is created here, so a new DropData never has a null reward_info.
			this.reward_info = new proto.RewardInfo();
		}
	}
}
