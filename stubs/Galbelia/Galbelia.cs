// Stand-in for the GALBELIA platform plug-in (its adaptor component and local data loader); signs no one in: no session, no pages.
using UnityEngine;

namespace DalriVio
{
	public class LantalixAdaptorBehaviour : MonoBehaviour
	{
	}
}

public class GALBELIALocal : MonoBehaviour
{
	// No platform account has signed in here, so there is no session and no page to open.
	public string GetLv1Sesstion() { return null; }
	public string GetUrlContentTop() { return null; }
	public string GetUrlBuyPoint() { return null; }
	public string GetUrlLogin() { return null; }
}
