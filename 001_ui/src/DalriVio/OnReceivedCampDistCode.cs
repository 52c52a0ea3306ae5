/*
 * Callback signature passing a result code, a message and a list of CampDistCodeInfo.
 */
using System.Collections.Generic;

namespace DalriVio
{
    public delegate void OnReceivedCampDistCode(int a_resultCode, string a_resultMessage, List<CampDistCodeInfo> a_list);
}
