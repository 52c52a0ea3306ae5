/// <summary>
/// Names of the common in/out animation clips the screens play.
/// </summary>
public static class ANIMATION_NAME
{
	public const string Cmn_Std_In02_00 = "Cmn_Std_In02_00";
	public const string Cmn_Std_Out02_00 = "Cmn_Std_Out02_00";
}
