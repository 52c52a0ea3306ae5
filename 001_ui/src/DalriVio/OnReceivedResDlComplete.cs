/*
 * Callback signature carrying only a result code and a message.
 */
namespace DalriVio
{
    public delegate void OnReceivedResDlComplete(int a_resultCode, string a_resultMessage);
}
