/*
 * Sends a game option object that is created non-null; the reply class is empty.
 */
namespace proto
{
	public class UpdGameOptionSendData
	{
		public GameOption game_option = new GameOption();
	}

	public class UpdGameOptionReceiveData
	{
	}
}
