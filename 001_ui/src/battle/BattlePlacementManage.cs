/*
 * Loads a named battle layout from a comma-separated text asset under text/Placement and answers
 * position, player and camera queries against it. LoadPlacement asks the file loader for the asset
 * asynchronously. When the asset arrives, the static parser builds a fresh PlacementInfo and swaps
 * it into m_placement_info, so every getter reads the last layout that finished loading. Enemy and
 * player positions are offsets added to the root position. Member types are mapped to player slots
 * with the local player in slot 0, BattleCameraManage camera types are mapped onto the fixed
 * camera table, and the SetDirection methods rotate battle models using these positions.
 */
namespace battle {

	/// <summary>
	/// 配置テーブル管理
	/// </summary>
	public class BattlePlacementManage : BattleManageBase< BattlePlacementManage > {

		/// <summary>
		/// ディレクトリ
		/// </summary>
		public static string DIRECORY_NAME = "text/Placement";

		/// <summary>
		/// ファイル拡張子
		/// </summary>
		public static string FILE_TABLE_EXENTION = ".txt";

		/// <summary>
		/// ファイル区切り文字列
		/// </summary>
		public static string	TEXT_SEPARATE = ",";
	
		/// <summary>
		/// 配置カメラID
		/// </summary>
		public enum PLACEMENT_CAMERA
		{
			/// <summary>
			/// Camera rows in the text address these by their numeric order, so All is 0, Player1
			/// to Player4 are 5 to 8 and Matching is 9.
			/// </summary>
			All,		//!< 集合
			Target,		//!< ターゲット
			Select,		//!< カード選択
			Back,		//!< 戻る
			Room,		//!< ルーム
			Player1,	//!< 1Pの結果
			Player2,	//!< 2Pの結果
			Player3,	//!< 3Pの結果
			Player4,	//!< 4Pの結果
			Matching,	//!< マッチング
			/// <summary>
			/// Max is not a camera; it sizes PlacementInfo.cameras and bounds camera ids when
			/// parsing.
			/// </summary>
			Max,
		};

		/// <summary>
		/// コマンドID
		/// </summary>
		public enum PLACEMENT_COMMAND
		{
			/// <summary>
			/// None is what parsing falls back to for an unrecognised first field, and rows with it
			/// are skipped.
			/// </summary>
			None,		//!< なし
			Root,		//!< 基準位置
			Enemy,		//!< 敵
			Player,		//!< プレイヤー
			Camera,		//!< カメラ
		};

		/// <summary>
		/// 配置タイプ
		/// </summary>
		public enum PLACEMENT_TYPE
		{
			Near,		//!< 近い
			Far,		//!< 遠い
		};

		/// <summary>
		/// 配置情報
		/// </summary>
		public class PlacementInfo {
			/// <summary>
			/// 敵情報
			/// </summary>
			public class Enemy
			{
				public UnityEngine.Vector3	enemy_position = UnityEngine.Vector3.zero;	//!< 基準位置からの敵の位置
			};
			public string	name = string.Empty;									//!< 名前
			public UnityEngine.Vector3	root_position = UnityEngine.Vector3.zero;	//!< 基準位置
			public Enemy	enemy_info = new Enemy();								//!< 敵
			/// <summary>
			/// プレイヤー情報
			/// </summary>
			public class Player
			{
				public UnityEngine.Vector3	player_position = UnityEngine.Vector3.zero;	//!< 基準位置からのプレイヤーの位置
				public UnityEngine.Vector3	enemy_position = UnityEngine.Vector3.zero;	//!< プレイヤーから見た敵の位置
			};
			/// <summary>
			/// One entry per user slot; slot 0 is the local player as numbered by GetPlayerIndex.
			/// </summary>
			public Player[]	players = new Player[Const.BATTLE5_USER_MAX];			//!< プレイヤー
			/// <summary>
			/// カメラ情報
			/// </summary>
			public class Camera
			{
				public UnityEngine.Vector3	camera_position = UnityEngine.Vector3.zero;	//!< カメラの位置
				public UnityEngine.Vector3	target_position = UnityEngine.Vector3.zero;	//!< カメラの注視位置
				public float	field_of_view = 0f;										//!< 視野角
				public float	near_clip = 0f;											//!< ニアクリッピング
				public bool		move_skip = false;										//!< 移動スキップ
			};
			public Camera[] cameras = new Camera[(int)PLACEMENT_CAMERA.Max];		//!< カメラ

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public PlacementInfo()
			{
				// Filling both arrays here means any lookup that passes the bounds checks gets a
				// real object, never a null entry.
				for(int ii = 0;ii < players.Length;ii++) {
					players[ii] = new Player();
				}
				for(int ii = 0;ii < cameras.Length;ii++) {
					cameras[ii] = new Camera();
				}
			}

			/// <summary>
			/// 初期化
			/// </summary>
			/// <param name="_name">名前</param>
			public void	initialize(string _name)
			{
				// Resets by replacing every player and camera entry with fresh zeroed objects
				// rather than clearing the old ones.
				name = _name;
				root_position = UnityEngine.Vector3.zero;
				for(int ii = 0;ii < players.Length;ii++) {
					players[ii] = new Player();
				}
				for(int ii = 0;ii < cameras.Length;ii++) {
					cameras[ii] = new Camera();
				}
			}

			/// <summary>
			/// 基準位置を取得する
			/// </summary>
			/// <returns>位置情報</returns>
			public UnityEngine.Vector3	GetRootPosition()
			{
				return root_position;
			}
			/// <summary>
			/// 敵の位置を取得する
			/// </summary>
			/// <returns>位置情報</returns>
			public UnityEngine.Vector3	GetEnemyPosition()
			{
				// The enemy is stored relative to the root, so its world position is the sum; for
				// example, root (10,0,5) with offset (0,0,8) gives (10,0,13).
				return GetRootPosition() + enemy_info.enemy_position;
			}

			/// <summary>
			/// プレイヤーを取得する
			/// </summary>
			/// <param name="_id">ID</param>
			/// <returns>プレイヤー情報</returns>
			public Player	GetPlayer(int _id)
			{
				// Out-of-range ids, including the -1 that GetPlayerIndex returns for non-user
				// members, give null instead of throwing.
				if(_id < 0) {
					return null;
				}
				if(_id >= players.Length) {
					return null;
				}
				return players[_id];
			}

			/// <summary>
			/// プレイヤーの位置を取得する
			/// </summary>
			/// <param name="_player_id">プレイヤーID</param>
			/// <returns>位置情報</returns>
			public UnityEngine.Vector3	GetPlayerPosition(int _player_id)
			{
				// An out-of-range id yields the root position itself.
				UnityEngine.Vector3 result = GetRootPosition();
				Player player = GetPlayer(_player_id);
				if(player != null) {
					result += players[_player_id].player_position;
				}
				return result;
			}
			/// <summary>
			/// カメラを取得する
			/// </summary>
			/// <param name="_type">カメラタイプ</param>
			/// <returns>カメラ情報</returns>
			public Camera	GetCamera(PLACEMENT_CAMERA _type)
			{
				int id = (int)_type;
				if(id < 0) {
					return null;
				}
				if(id >= cameras.Length) {
					return null;
				}
				return cameras[id];
			}
		};
		/// <summary>
		/// 配置情報
		/// </summary>
		PlacementInfo	m_placement_info = new PlacementInfo();
		/// <summary>
		/// 配置情報
		/// </summary>
		public PlacementInfo Placement
		{
			get { return m_placement_info; }
		}

		/// <summary>
		/// 配置情報を指定する
		/// </summary>
		/// <param name="_placement_name">配置情報名</param>
		/// <param name="_ret_callback">コールバック</param>
		public void LoadPlacement(string _placement_name, System.Action<bool> _ret_callback)
		{
			// When name is null or empty, the callback gets false at once and nothing is loaded.
			if(string.IsNullOrEmpty(name)) {
				if(_ret_callback != null) {
					_ret_callback(false);
				}
				return;
			}

			// If the held table already has this name, success is reported immediately and no
			// reload happens.
			if(Placement.name.CompareTo(_placement_name) == 0) {
				if(_ret_callback != null) {
					_ret_callback(true);
				}
				return;
			}

			string path = DIRECORY_NAME + "/" + _placement_name;
			// Completion arrives later through the lambda, and until then the getters still read
			// the previous table.
			ServiceLocator< FileLoader >.instance.loadAsync( path, (a, o) => {
				// A missing asset reports false and leaves the current table untouched.
				if(o == null) {
					if(_ret_callback != null) {
						_ret_callback(false);
					}
					return;
				}
				UnityEngine.TextAsset table = o as UnityEngine.TextAsset;
				// The out argument swaps in a freshly parsed object rather than editing the old
				// one, so a PlacementInfo reference taken earlier keeps the old data.
				LoadPlacement( out m_placement_info, _placement_name, table.text );

				if(_ret_callback != null) {
					_ret_callback(true);
				}
			},
			null, 0, false );
		}

		/// <summary>
		/// 基準位置を取得する
		/// </summary>
		/// <returns>位置情報</returns>
		public UnityEngine.Vector3	GetRootPosition()
		{
			return Placement.GetRootPosition();
		}
		/// <summary>
		/// 敵の位置を取得する
		/// </summary>
		/// <returns>位置情報</returns>
		public UnityEngine.Vector3	GetEnemyPosition()
		{
			return Placement.GetEnemyPosition();
		}
		/// <summary>
		/// プレイヤー番号を取得する
		/// </summary>
		/// <param name="_type">メンバータイプ</param>
		/// <returns>プレイヤー番号</returns>
		public int GetPlayerIndex(BATTLE5_MEMBER_TYPE _type)
		{
			switch(_type) {
			case BATTLE5_MEMBER_TYPE.USER1:
			case BATTLE5_MEMBER_TYPE.USER2:
			case BATTLE5_MEMBER_TYPE.USER3:
			case BATTLE5_MEMBER_TYPE.USER4: {
				BATTLE5_MEMBER_TYPE self_type = BattleDefs.getSelfMemberType();
				// Remaps slots so the local player always sits at 0: members ordered before self
				// move up one slot, and members after self keep (int)_type - 1. For example, if
				// (int)_type - 1 is 1 and self is ordered after _type, the result is 2; if _type
				// is self, it is 0.
				int result = (int)_type - 1;
				if(self_type > _type) {
					result += 1;
				}
				else if(self_type == _type){
					result = 0;
				}
				return result;
				}
			}
			// Non-user members such as enemies give -1, which PlacementInfo treats as no player.
			return -1;
		}
		/// <summary>
		/// プレイヤーを取得する
		/// </summary>
		/// <param name="_type">メンバータイプ</param>
		/// <returns>プレイヤー情報</returns>
		public PlacementInfo.Player	GetPlayer(BATTLE5_MEMBER_TYPE _type)
		{
			int player_id = GetPlayerIndex(_type);
			return Placement.GetPlayer(player_id);
		}
		/// <summary>
		/// プレイヤーの位置を取得する
		/// </summary>
		/// <param name="_type">メンバータイプ</param>
		/// <returns>位置情報</returns>
		public UnityEngine.Vector3	GetPlayerPosition(BATTLE5_MEMBER_TYPE _type)
		{
			int player_id = GetPlayerIndex(_type);
			return Placement.GetPlayerPosition(player_id);
		}
		/// <summary>
		/// カメラを取得する
		/// </summary>
		/// <param name="_type">カメラタイプ</param>
		/// <returns>カメラ情報</returns>
		public PlacementInfo.Camera	GetCamera(BattleCameraManage.CAMERA_TYPE _type)
		{
			// Each camera type maps one-to-one except Player, which depends on the current action.
			// Types not listed return null.
			switch(_type) {
			case BattleCameraManage.CAMERA_TYPE.All:
				return Placement.GetCamera(PLACEMENT_CAMERA.All);
			case BattleCameraManage.CAMERA_TYPE.Target:
				return Placement.GetCamera(PLACEMENT_CAMERA.Target);
			case BattleCameraManage.CAMERA_TYPE.Select:
				return Placement.GetCamera(PLACEMENT_CAMERA.Select);
			case BattleCameraManage.CAMERA_TYPE.Back:
				return Placement.GetCamera(PLACEMENT_CAMERA.Back);
			case BattleCameraManage.CAMERA_TYPE.Room:
				return Placement.GetCamera(PLACEMENT_CAMERA.Room);
			case BattleCameraManage.CAMERA_TYPE.Player: {
				// Focuses on the target when it is a user member, and otherwise on the acting
				// member.
				BATTLE5_MEMBER_TYPE	type = TSingleton<BattleActionMgr>.Instance.TargetType;
				if(!BattleDefs.isUserMember( TSingleton<BattleActionMgr>.Instance.TargetType)) {
					type = TSingleton<BattleActionMgr>.Instance.ActorType;
				}
				if(type != BATTLE5_MEMBER_TYPE.NONE) {
					BATTLE5_MEMBER_TYPE self_type = BattleDefs.getSelfMemberType();
					// Applies the same self-first remapping as GetPlayerIndex and then offsets
					// from Player1, so the local player always uses the Player1 camera.
					int self_index = BattleDefs.getUserMemberTypeIndex(type);
					if(self_type > type) {
						self_index += 1;
					}
					else if(self_type == type){
						self_index = 0;
					}
					PLACEMENT_CAMERA index = (PLACEMENT_CAMERA)((int)PLACEMENT_CAMERA.Player1 + self_index);
					return Placement.GetCamera(index);
				}
				// With no member to focus on, control falls out of the switch and null is
				// returned.
				break;
				}
			case BattleCameraManage.CAMERA_TYPE.Matching:
				return Placement.GetCamera(PLACEMENT_CAMERA.Matching);
			}
			return null;
		}
		/// <summary>
		/// 敵の向きを設定する
		/// </summary>
		/// <returns>処理結果</returns>
		public bool SetDirectionEnemy()
		{
			if(BattleModelManage.Instance == null) {
				return false;
			}
			// Only ENEMY1 is turned, to face the root position. False means the manager or the
			// model was not available.
			BattleModelManage.ModelInfo model = BattleModelManage.Instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
			if(model == null) {
				return false;
			}
			// Only turns the enemy when its position is away from the root; at exactly the root
			// the direction would be undefined.
			if((GetRootPosition() - GetEnemyPosition()).magnitude > 0) {
				model.SetRotation(model.CalcQuaternionDirectionToPositionXZ(GetRootPosition()));
			}
			return true;
		}
		/// <summary>
		/// プレイヤーの向きを指定する
		/// </summary>
		/// <param name="_id">プレイヤー番号</param>
		/// <returns>処理結果</returns>
		public bool SetDirectionPlayer(int _id)
		{
			if(BattleModelManage.Instance == null) {
				return false;
			}
			if(_id < 0 || _id >= Const.BATTLE5_USER_MAX) {
				return false;
			}
			// _id is used directly as an offset from USER1, with no self-first remapping, and the
			// model is turned toward the enemy's world position.
			BATTLE5_MEMBER_TYPE	type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + _id);
			BattleModelManage.ModelInfo model = BattleModelManage.Instance.GetModelInfo(type);
			if(model == null) {
				return false;
			}
			model.SetRotation(model.CalcQuaternionDirectionToPositionXZ(GetEnemyPosition()));
			return true;
		}

		/// <summary>
		/// 文字列からコマンドに変換する
		/// </summary>
		/// <param name="_text">文字列</param>
		/// <returns>コマンド</returns>
		public static PLACEMENT_COMMAND	ConvertString2PlacementCommand(string _text)
		{
			// Matches the text against each declared member name in turn; text that matches none
			// returns None.
			foreach(PLACEMENT_COMMAND command in System.Enum.GetValues(typeof(PLACEMENT_COMMAND))) {
				if(_text.CompareTo(command.ToString()) == 0) {
					return command;
				}
			}
			return PLACEMENT_COMMAND.None;
		}
		/// <summary>
		/// 文字列からタイプに変換する
		/// </summary>
		/// <param name="_text">文字列</param>
		/// <returns>タイプ</returns>
		public static PLACEMENT_TYPE	ConvertString2PlacementType(string _text)
		{
			foreach(PLACEMENT_TYPE type in System.Enum.GetValues(typeof(PLACEMENT_TYPE))) {
				if(_text.CompareTo(type.ToString()) == 0) {
					return type;
				}
			}
			// Text that matches no member falls back to Far, not to the first member.
			return PLACEMENT_TYPE.Far;
		}

		/// <summary>
		/// 配置情報を読み込む
		/// </summary>
		/// <param name="_info">配置情報</param>
		/// <param name="_name">名前</param>
		/// <param name="_text">テキスト生情報</param>
		public static void LoadPlacement(out PlacementInfo _info, string _name, string _text)
		{
			_info = new PlacementInfo();
			_info.initialize(_name);
			// Splitting on the newline characters with empty entries removed drops blank lines, so
			// only row content matters, not row position.
			string[] rows = _text.Split(System.Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			for(int row_index = 0;row_index < rows.Length;row_index++) {
				// Empty fields are removed too, so a doubled comma shifts every later column one
				// place to the left.
				string[] values = rows[row_index].Split(TEXT_SEPARATE.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				PLACEMENT_COMMAND command = Global.parseEnum<PLACEMENT_COMMAND>(values[0], PLACEMENT_COMMAND.None);
				// Rows are applied in order, so a later row with the same command, or with the
				// same id, overwrites an earlier one.
				switch(command) {
				case PLACEMENT_COMMAND.Root:
					// Root rows are Root,x,y,z. Floats are parsed with the invariant culture, so
					// the decimal separator is always '.' whatever the device locale.
					_info.root_position = new UnityEngine.Vector3(float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case PLACEMENT_COMMAND.Enemy:
					// Enemy rows are Enemy,x,y,z, giving an offset from the root.
					_info.enemy_info.enemy_position = new UnityEngine.Vector3(float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case PLACEMENT_COMMAND.Player: {
					// Player rows are Player,id, then the player position xyz, then the enemy
					// position xyz. Ids outside the user range are skipped silently.
					int id = int.Parse(values[1]);
					if(id >= 0 && id < Const.BATTLE5_USER_MAX) {
						PlacementInfo.Player player = _info.players[id];
						player.player_position = new UnityEngine.Vector3(float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[4], System.Globalization.CultureInfo.InvariantCulture));
						player.enemy_position = new UnityEngine.Vector3(float.Parse(values[5], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[6], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[7], System.Globalization.CultureInfo.InvariantCulture));
					}
					break;
					}
				case PLACEMENT_COMMAND.Camera: {
					// Camera rows are Camera,id, then position xyz, target xyz, field of view,
					// near clip and a move-skip flag where any nonzero integer means true. For
					// example, "Camera,2,0,1.5,-3,0,1,0,30,0.3,1" fills the Select camera with
					// field of view 30, near clip 0.3 and move skip on.
					int id = int.Parse(values[1]);
					if(id >= 0 && id < (int)PLACEMENT_CAMERA.Max) {
						PlacementInfo.Camera camera = _info.cameras[id];
						camera.camera_position = new UnityEngine.Vector3(float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[4], System.Globalization.CultureInfo.InvariantCulture));
						camera.target_position = new UnityEngine.Vector3(float.Parse(values[5], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[6], System.Globalization.CultureInfo.InvariantCulture), float.Parse(values[7], System.Globalization.CultureInfo.InvariantCulture));
						camera.field_of_view = float.Parse(values[8], System.Globalization.CultureInfo.InvariantCulture);
						camera.near_clip = float.Parse(values[9], System.Globalization.CultureInfo.InvariantCulture);
						camera.move_skip = (int.Parse(values[10]) != 0 ? true : false);
					}
					break;
					}
				}
			}
		}
	};
};
