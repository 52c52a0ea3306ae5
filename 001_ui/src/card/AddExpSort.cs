/*
 * Comparer that orders cards by add_exp, highest first, then by ascending cardid; the sign of each
 * difference carries the order.
 */
using System.Collections.Generic;

namespace card
{
  class AddExpSort : IComparer<proto.CardInfo>
  {
    public AddExpSort()
    {
    }

    public int Compare(proto.CardInfo lhs, proto.CardInfo rhs)
    {

      int result = 0;

      result = rhs.add_exp - lhs.add_exp;
      if (result != 0)
        return result;

      result = lhs.cardid - rhs.cardid;

      return result;
    }
  }
}
