/*
 * Callback signature passing a result code, a message and a list of CampInfoInfo.
 */
using System.Collections.Generic;

namespace DalriVio
{
    public delegate void OnReceivedCampInfo(int a_resultCode, string a_resultMessage, List<CampInfoInfo> a_list);
}
