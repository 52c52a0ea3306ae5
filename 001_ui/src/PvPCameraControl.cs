//=============================================================
//  PvPカメラ制御
//------------------
public class PvPCameraControl : CameraControlBase
{
}
