// Stand-in for the game server's account methods: the share code that moves an account to another device (OptionWindow's passcode window).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class ProtocolHandlers
	{
		partial void AddAccount()
		{
			m_methods["ShareCodePublish"] = ShareCodePublish;
			m_methods["ShareCodeQuit"] = r => { S.QuitShareCode(); return ProtocolReply.Ok(null); };
		}

		/// <summary>The passcode window reads inviteid (9 digits), code (8), expire_time and now_time.</summary>
		ProtocolReply ShareCodePublish(JsonObject r)
		{
			var p = S.PublishShareCode();
			return ProtocolReply.Ok(new JsonObject { ["inviteid"] = p.Key, ["code"] = p.Value.code, ["expire_time"] = p.Value.expire_time, ["now_time"] = GameState.Now });
		}
	}
}
