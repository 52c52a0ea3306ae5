/*
 * Callback with a result code, a message and three NewsInfo lists, passed in the order normal,
 * Imp, update.
 */
using System.Collections.Generic;

namespace DalriVio
{
    public delegate void OnReceivedNews(int a_resultCode, string a_resultMessage, List<NewsInfo> a_listNormalNews, List<NewsInfo> a_listImpNews, List<NewsInfo> a_listUpdateNews);
}
