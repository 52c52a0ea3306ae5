/*
 * Callback with a result code, a message, a request id and a nullable DateTime that may be empty.
 */
using System;

namespace DalriVio
{
    public delegate void OnReceivedGetDate(int a_resultCode, string a_resultMessage, string a_requestId, DateTime? a_dateTime);
}
