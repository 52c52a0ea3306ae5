/*
 * Comparer that orders spheres by add_exp, highest first, then by ascending sphrid; the sign of
 * each difference carries the order.
 */
using System.Collections.Generic;

namespace card
{
  class AddExpSphereSort : IComparer<proto.SphrInfo>
  {
    public AddExpSphereSort()
    {
    }

    public int Compare(proto.SphrInfo lhs, proto.SphrInfo rhs)
    {
      int result = 0;

      result = rhs.add_exp - lhs.add_exp;
      if (result != 0)
        return result;
      result = lhs.sphrid - rhs.sphrid;

      return result;
    }
  }
}
