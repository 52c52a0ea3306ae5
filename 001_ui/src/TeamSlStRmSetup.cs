/// <summary>
/// 部屋設定画面 (prefab TeamSlSt_RoomSetup), opened from the deck select screen. It sets the same
/// room settings, kept the same way, as the battle setup window, so it is that window.
/// </summary>
public class TeamSlStRmSetup : TeamSlStBattleSetup
{
}
