/*
 * Callback with a result code, a current count, a message, two long byte counts and a total kind
 * count.
 */
namespace DalriVio
{
    public delegate void OnReceivedResDlProgress(int a_resultCode, int a_nowCount, string a_resultMessage, long a_addingNowFileBytes, long a_nowFileBytes, int a_totalFileKinds);
}
