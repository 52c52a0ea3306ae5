/*
 * Planar battle geometry with height dropped: the signed yaw from an object's facing toward a
 * target, built on a degree-valued atan2, and where a line crosses a circle centred on the world
 * origin.
 */
namespace battle
{
  public class StaticFunctionBattle
  {
    public static UnityEngine.Quaternion CalcQuaternionDirectionToPositionXZ(UnityEngine.GameObject obj, UnityEngine.Vector3 target)
    {
      var forward = obj.transform.TransformDirection(UnityEngine.Vector3.forward);
      var forwardXZ = new UnityEngine.Vector3(forward.x, 0f, forward.z);
      var toTarget = target - obj.transform.position;
      var toTargetXZ = new UnityEngine.Vector3(toTarget.x, 0f, toTarget.z);
      return UnityEngine.Quaternion.AngleAxis(CalcVectorXZ2Angle(forwardXZ, toTargetXZ), UnityEngine.Vector3.up);
    }

    /// <summary>
    /// Dot and cross of the unit XZ vectors give cos and sin, so the result lies in -180..180
    /// degrees; from (0,0,1) to (1,0,0) gives num0 0, num1 -1, atan2 -90, returned 90.
    /// </summary>
    public static float CalcVectorXZ2Angle(UnityEngine.Vector3 from, UnityEngine.Vector3 to)
    {
      var from2 = new UnityEngine.Vector2(from.x, from.z);
      var to2 = new UnityEngine.Vector2(to.x, to.z);
      from2.Normalize();
      to2.Normalize();
      float num0 = from2.x * to2.x + from2.y * to2.y;
      float num1 = from2.x * to2.y - from2.y * to2.x;
      return -CalcAtan2Deg(num1, num0);
    }

    public static float CalcAtan2Deg(float y, float x)
    {
      return UnityEngine.Mathf.Atan2(y, x) * 57.29578f;
    }

    /// <summary>
    /// Solves |origin + t·direction|² = radius² on XZ, and reverse takes the smaller root; origin
    /// (0,0,0), direction (1,0,0), radius 2 gives t 2 and point (2,0,0), or (-2,0,0) reversed.
    /// </summary>
    public static UnityEngine.Vector3 CalcLineCircleCrossPoint(UnityEngine.Vector3 origin, UnityEngine.Vector3 direction, float radius, bool reverse)
    {
      var a = direction.x * direction.x + direction.z * direction.z;
      var b = 2f * (direction.x * origin.x + direction.z * origin.z);
      var c = origin.x * origin.x + origin.z * origin.z - radius * radius;
      float num0 = UnityEngine.Mathf.Sqrt(b * b - 4f * a * c);
      if (reverse) {
        num0 *= -1f;
      }
      var t = (-b + num0) / (2f * a);
      return new UnityEngine.Vector3(origin.x + direction.x * t, origin.y, origin.z + direction.z * t);
    }
  }
}
