/// <summary>
/// 通信結果コード(CommonReceiveData.res_code)。0 が成功で、それ以外はサーバのエラーコード。
/// </summary>
public enum RESULT_CODE : int
{
	SUCCESS = 0,
}
