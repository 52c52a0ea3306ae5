/*
 * Callback with a result code, a message and the current point value.
 */
namespace DalriVio
{
    public delegate void OnReceivedUserPoint(int a_resultCode, string a_resultMessage, int a_nowPoint);
}
