namespace Explore
{
    //--------------------------------------------------------
    // 探索開始系アクションの基底
    //--------------------------------------------------------
    /// <summary>
    /// Base for the actions that open an exploration stage (start scene, tutorial): the field
    /// camera is set first, and EndCallback runs once its animation has ended, or at once when it
    /// cannot play.
    /// </summary>
    public class Explore_ActionStart : Explore_ActionBase
    {
        //--------------------------------------------------------
        // 初期化
        //--------------------------------------------------------
        public override void Init()
        {
            if ( !ChangeCameraAnimation( EXPLORE_CAMERA_ANIM.fld, EndCallback ) )
            {
                EndCallback();
            }
        }

        //--------------------------------------------------------
        // カメラ演出終了後の処理
        //--------------------------------------------------------
        public virtual void EndCallback()
        {
        }
    }
}
