/*
 * Callback with a result code, a message, a request id, two point counts, four further strings, a
 * nullable update time and an int limit kind.
 */
using System;

namespace DalriVio
{
    public delegate void OnReceivedPointUse(int a_resultCode, string a_resultMassage, string a_requestId, int a_usePoint, int a_noUsePoint, string a_cardPass, string a_accountName, string a_billingEnd, string a_deviceToken, DateTime? a_updatetime, int a_limitKind);
}
