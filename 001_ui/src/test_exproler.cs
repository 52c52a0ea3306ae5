/*
 * Test scene that builds an explore-start response locally from inspector settings. Arthur type,
 * costume, avatar parts, leader card and map fill the avatar and stage sections. Each entry in
 * events becomes a symbol event with one reward. One treasure-box event is appended after those
 * symbol events.
 */
using System;
using UnityEngine;

public class test_exproler : SceneBaseBehaviour
{
	/// <summary>
	/// One symbol event: a reward type and an amount.
	/// </summary>
	[Serializable]
	public class TestExploreSimbolInfo
	{
		public REWARD_TYPE type = REWARD_TYPE.GOLD;

		public int num = 1;
	}

	/// <summary>
	/// The single treasure box. cardID is used only when type is CARD.
	/// </summary>
	[Serializable]
	public class TestExploreTreasureBoxInfo
	{
		public bool isRare;

		public int cardID = 20000029;

		public REWARD_TYPE type = REWARD_TYPE.CARD;

		public int num = 1;
	}

	private static proto.UserInfo userInfo = new proto.UserInfo();

	private static proto.HomeNotificationInfo notication_info = new proto.HomeNotificationInfo();

	[SerializeField]
	public int costumeId;

	[SerializeField]
	public int avatarHead;

	public int avatarUpperBody;

	public int avatarLowerBody;

	public int avatarWeapon;

	public int avatarAcchead;

	public int avatarAccBack;

	public int avatarAccHip;

	[Header("Arthur Settings")]
	[SerializeField]
	public ARTHUR_TYPE arthurType = ARTHUR_TYPE.MERCENARY;

	public int avatarSeriesID = -1;

	[Header("Map Settings")]
	[SerializeField]
	[Tooltip("list:2000,3000,4000,5000,7000,8000,9000")]
	public int mapID = 2000;

	[SerializeField]
	[Header("Card Settings")]
	public int leaderCardID = 10000010;

	[Header("Symbol Settings")]
	[SerializeField]
	public TestExploreSimbolInfo[] events = new TestExploreSimbolInfo[3];

	[Header("TreasureBox Settings")]
	[SerializeField]
	public TestExploreTreasureBoxInfo treasurebox = new TestExploreTreasureBoxInfo();

	protected override void registAddScenes()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public proto.ExploreStartReceiveData createExploreStartData()
	{
		proto.ExploreStartReceiveData exploreStartReceiveData = new proto.ExploreStartReceiveData();
		exploreStartReceiveData.arthur_type = (sbyte)arthurType;
		exploreStartReceiveData.avatar.costumeid = costumeId;
		// The parts IDs go in a fixed order: head, upper body, lower body, weapon, then the head,
		// back and hip accessories.
		exploreStartReceiveData.avatar.avatar_partsids = new int[7]
		{
			avatarHead,
			avatarUpperBody,
			avatarLowerBody,
			avatarWeapon,
			avatarAcchead,
			avatarAccBack,
			avatarAccHip
		};
		exploreStartReceiveData.leader_cardid = leaderCardID;
		exploreStartReceiveData.stage.stage_mapid = mapID;
		exploreStartReceiveData.stage.stage_name = "探索テスト";
		// The floors array has EXPLORE_STAGE_FLOOR_MAX slots, and only the first is filled.
		exploreStartReceiveData.stage.floors = new proto.ExploreFloorInfo[Const.EXPLORE_STAGE_FLOOR_MAX];
		exploreStartReceiveData.stage.floors[0] = new proto.ExploreFloorInfo();
		exploreStartReceiveData.stage.floors[0].floor_name = "探索テストフロア";
		// One slot more than events is reserved for the treasure box. With three entries, slots 0
		// to 2 hold symbols and slot 3 holds the box.
		exploreStartReceiveData.events = new proto.ExploreEventInfo[events.Length + 1];
		for (int i = 0; i < events.Length; i++)
		{
			proto.ExploreEventSymbolInfo[] symbols = new proto.ExploreEventSymbolInfo[1]
			{
				new proto.ExploreEventSymbolInfo()
			};
			proto.RewardInfo[] reward = new proto.RewardInfo[1]
			{
				new proto.RewardInfo()
			};
			reward[0].type = (int)events[i].type;
			reward[0].num = events[i].num;
			symbols[0].reward = reward;
			exploreStartReceiveData.events[i] = new proto.ExploreEventInfo();
			exploreStartReceiveData.events[i].symbols = symbols;
		}
		proto.ExploreEventTreasureboxInfo[] treasureboxes = new proto.ExploreEventTreasureboxInfo[1]
		{
			new proto.ExploreEventTreasureboxInfo()
		};
		// The assignment expression stores the reward array on the box and keeps a local reference
		// for filling in its single reward.
		proto.RewardInfo[] rewardInfos = (treasureboxes[0].reward = new proto.RewardInfo[1]
		{
			new proto.RewardInfo()
		});
		rewardInfos[0].type = (int)treasurebox.type;
		rewardInfos[0].num = treasurebox.num;
		// A card reward uses cardID. Any other type uses 10030.
		rewardInfos[0].reward_typeid = ((treasurebox.type == REWARD_TYPE.CARD) ? treasurebox.cardID : 10030);
		rewardInfos[0].card_fame = 1;
		rewardInfos[0].card_love = 0;
		rewardInfos[0].card_lv = 1;
		rewardInfos[0].card_skill_lv = new short[1] { 1 };
		// The flag is stored as an int: 1 for rare, 0 otherwise.
		treasureboxes[0].is_rare = (treasurebox.isRare ? 1 : 0);
		treasureboxes[0].talk_cardid = leaderCardID;
		// Index events.Length is the extra last slot.
		exploreStartReceiveData.events[events.Length] = new proto.ExploreEventInfo();
		exploreStartReceiveData.events[events.Length].treasureboxes = treasureboxes;
		return exploreStartReceiveData;
	}
}
