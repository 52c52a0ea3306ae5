/*
 * Packs two ints into one long and splits them back out.
 */
using UnityEngine;

namespace Utility
{
    public static class Param
    {
        public static long Make(int a, int b)
        {
            var aa = (uint)a; var bb = (uint)b;
            // The uint casts stop sign extension. Make(1, -1) gives 0x00000001FFFFFFFF, then High
            // returns 1 and Low returns -1.
            var param = ((ulong)aa << 32) | bb;
            return (long)param;
        }

        public static int High(long param)
        {
            var aa = (ulong)param;
            var high = (uint)(aa >> 32);
            return (int)high;
        }

        public static int Low(long param)
        {
            var aa = (ulong)param;
            var low = (uint)(aa & 0xFFFFFFFF);
            return (int)low;
        }
    }
}
