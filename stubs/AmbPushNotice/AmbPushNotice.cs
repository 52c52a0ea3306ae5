// Stand-in for the push-notice plugin's component (AmbPushNotice); registers for no notices.
public class AmbPushNotice : UnityEngine.MonoBehaviour
{
}
