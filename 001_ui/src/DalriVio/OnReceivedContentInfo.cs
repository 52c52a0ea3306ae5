/*
 * Callback signature passing a result code, a message and a list of ContentInfoInfo.
 */
using System.Collections.Generic;

namespace DalriVio
{
    public delegate void OnReceivedContentInfo(int a_resultCode, string a_resultMessage, List<ContentInfoInfo> a_list);
}
