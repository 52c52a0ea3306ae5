/*
 * Reads typed values out of a decoded JSON dictionary and builds a small result JSON string. Each
 * getter starts from a fallback of -1 or null, casts the entry, and on a NullReferenceException
 * logs the key and returns the fallback; other cast errors are not caught. Date strings go through
 * convertDate.
 */
namespace DalriVio
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using MiniJSON;

	public class Util
	{
		public static DateTime? convertDate(string dateString)
		{
			// 日付はJSON的にstringとして出力されてしまうので自前でパース
			// 時刻を作る
			CultureInfo provider = new CultureInfo("ja-JP");

			DateTime? date = null;
			try
			{
				// Only a string matching this pattern exactly is parsed; a null or otherwise
				// formatted string returns null instead of throwing.
				date = DateTime.ParseExact(dateString, "yyyy-MM-dd HH:mm:ss", provider);
			}
			catch (FormatException)
			{
				date = null;
			}
			catch (ArgumentNullException)
			{
				date = null;
			}

			return date;
		}

		public static int getIntFromJsonDict(IDictionary jsonDict, string key)
		{
			int ret = -1;
			try
			{
				// The entry must be a boxed long, because unboxing it straight to int throws
				// InvalidCastException. A missing key gives null, and unboxing null throws the
				// NullReferenceException caught below, which leaves -1.
				ret = (int)(long)jsonDict[key];
			}
			catch (NullReferenceException e)
			{
				Logger.e ("error in key=" + key + " " + e.Message);
			}

			return ret;
		}

		public static long getLongFromJsonDict(IDictionary jsonDict, string key)
		{
			long ret = -1;
			try
			{
				ret = (long)(jsonDict[key]);
			}
			catch (NullReferenceException e)
			{
				Logger.e("error in key=" + key + " " + e.Message);
			}

			return ret;
		}

		public static string getStringFromJsonDict(IDictionary jsonDict, string key)
		{
			string ret = null;

			try
			{
				ret = (string)jsonDict[key];
			}
			catch (NullReferenceException e)
			{
				Logger.e ("error in key=" + key + " " + e.Message);
			}

			return ret;
		}

		public static DateTime? getDateFromJsonDict(IDictionary jsonDict, string key)
		{
			DateTime? ret = null;
			try
			{
				string dateString = (string)jsonDict[key];
				ret = Util.convertDate (dateString);
			}
			catch (NullReferenceException e)
			{
				Logger.e ("error in key=" + key + " " + e.Message);
			}

			return ret;
		}

		public static IList getListFromJsonDict(IDictionary jsonDict, string key)
		{
			IList ret = null;
			try
			{
				ret = (IList)jsonDict [key];
			}
			catch(NullReferenceException e)
			{
				Logger.e("error in key=" + key + " " + e.Message);
			}
			return ret;
		}

		public static string getDefaultJson(int result, string apiid, string message)
		{
			IDictionary json = new Hashtable ();
			json.Add ("result", result);
			json.Add ("apiid", apiid);
			json.Add ("message", message);

			return Json.Serialize (json);
		}
	}
}
