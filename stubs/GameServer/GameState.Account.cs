// Stand-in for the game server's account store: which device (login uuid) holds which user, and the share codes a user publishes to move its account to another device.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class ShareCode
	{
		public string code;
		public int expire_time;
		public UserState user;
	}

	public partial class GameState
	{
		/// <summary>The device uuid that holds data/user.json's user (a returning player's device).</summary>
		public const string ReturningDevice = "3b1f6c2e-0d4a-4e7b-9c55-7a1e2f900001";
		/// <summary>How long a published share code stays valid, in seconds.</summary>
		public const int ShareCodeSeconds = 24 * 3600;

		Dictionary<string, UserState> m_devices;
		/// <summary>Published share codes by the publishing user's invite id.</summary>
		public readonly Dictionary<string, ShareCode> ShareCodes = new Dictionary<string, ShareCode>();

		Dictionary<string, UserState> Devices
		{
			get { return m_devices ?? (m_devices = new Dictionary<string, UserState> { [ReturningDevice] = User }); }
		}

		public bool HasAccount(string uuid) { return !string.IsNullOrEmpty(uuid) && Devices.ContainsKey(uuid); }

		/// <summary>The device's user becomes the current one; a device with no account gets a new user, with no name
		/// yet (Connect answers is_user 0 until UserCreate), holding the starting cards and decks of data/user.json and none of
		/// its tutorials seen (tutorial_flag 0; the returning user of user.json has seen them all).</summary>
		public UserState LogIn(string uuid)
		{
			UserState u;
			if (!Devices.TryGetValue(uuid, out u))
			{
				u = Load<UserState>(DataDir, "user.json");
				u.userid = Devices.Values.Select(x => x.userid).Concat(HomeMaster.users.Select(x => x.userid)).Max() + 1;
				u.name = "";
				u.active_arthur_type = 0;
				u.tutorial_flag = 0;
				u.login = new LoginState { begun_day = Today };
				Prepare(u);
				Devices[uuid] = u;
			}
			User = u;
			return u;
		}

		/// <summary>A new code for the current user (the last one it published stops counting).</summary>
		public KeyValuePair<string, ShareCode> PublishShareCode()
		{
			const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			var sc = new ShareCode { user = User, expire_time = Now + ShareCodeSeconds };
			sc.code = new string(Enumerable.Range(0, 8).Select(i => letters[Pick(letters.Length)]).ToArray());
			string inviteid = InviteId(User.userid);
			ShareCodes[inviteid] = sc;
			return new KeyValuePair<string, ShareCode>(inviteid, sc);
		}

		public void QuitShareCode() { ShareCodes.Remove(InviteId(User.userid)); }

		/// <summary>A code published and still valid moves its user to the device: the device that held it no longer
		/// does, and the code is spent. False for a code that no one published (or that has expired).</summary>
		public bool MoveAccount(string uuid, string inviteid, string code)
		{
			ShareCode sc;
			if (string.IsNullOrEmpty(uuid) || inviteid == null || !ShareCodes.TryGetValue(inviteid, out sc) || sc.code != code || sc.expire_time < Now)
				return false;
			foreach (var d in Devices.Where(kv => kv.Value == sc.user).Select(kv => kv.Key).ToList()) Devices.Remove(d);
			Devices[uuid] = sc.user;
			ShareCodes.Remove(inviteid);
			return true;
		}
	}
}
