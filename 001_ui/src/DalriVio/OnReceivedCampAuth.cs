/*
 * Callback signature passing a result code, a message and a list of CampAuthInfo.
 */
using System.Collections.Generic;

namespace DalriVio
{
    public delegate void OnReceivedCampAuth(int a_resultCode, string a_resultMessage, List<CampAuthInfo> a_list);
}
