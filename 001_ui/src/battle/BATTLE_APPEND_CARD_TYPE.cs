/// <summary>
/// The kind of an appended card as the native battle sends it with APPEND_CARD_TURN_ADD; the value
/// is passed on to the battle scripts as a number.
/// </summary>
public enum BATTLE_APPEND_CARD_TYPE
{
}
