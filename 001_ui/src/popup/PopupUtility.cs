/*
 * Helpers for popup windows. coin() returns coin plus coin_free from GameMgr's User, or 0 when
 * GameMgr or User is absent.
 */
namespace popup
{
    /// <summary>
    /// ポップアップ用ユーティリティ
    /// </summary>
    internal class PopupUtility
    {
        public PopupUtility()
        {
        }

        /// <summary>
        /// コインが足りているかどうか
        /// </summary>
        public static bool isEnoughCoin(int price)
        {
            return false;
        }

        /// <summary>
        /// 所持コイン数(有償+無償)
        /// </summary>
        public static int coin()
        {
            if(TSingleton<GameMgr>.Instance == null)
            {
                return 0;
            }
            if(TSingleton<GameMgr>.Instance.User == null)
            {
                return 0;
            }
            // Sums both counts; for example, 120 and 30 give 150.
            return TSingleton<GameMgr>.Instance.User.coin + TSingleton<GameMgr>.Instance.User.coin_free;
        }
    }
}
