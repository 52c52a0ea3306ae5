/// <summary>
/// When auto fusion / auto love-up notifies; the value is the index of the chosen toggle in the
/// settings window and is sent as a number.
/// </summary>
public enum AUTO_FUSION_NOTIFY_TYPE
{
}
