/*
 * Every logging entry point has an empty body, so calls run but discard their arguments and
 * options and write nothing anywhere.
 */
using UnityEngine;

public sealed class Dbg
{
        public static void Log( object v) {}

        public static void LogErrorDialog( object v) {}

        public static void LogWarning( object v) {}

        public static void LogError( object v) {}

        public static void LogException( object v) {}

       	public static void LogProto( object v) {}

        public static void LogBattle( object v, bool _is_multi=false) {}

        public static void LogBattleSV( object v) {}

        public static void LogScript( object v, bool _is_multi=false) {}

        public static void LogScript( string del_id, object v, bool _is_multi=false) {}

        public static void LogAnim( object v, bool _is_multi=false) {}

		public static void LogDbg( object v) {}

}
