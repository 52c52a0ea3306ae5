namespace DalriVio
{
	using System;
	using UnityEngine;

	//SQMKライブラリの種類調べる用
	public class LibInfo
	{
		/// <summary>
		/// Returns the LIBTYPE field of the Android-side LibInfo class, or "GALBELIA" when that object
		/// cannot be created or read.
		/// </summary>
		public static string getLibInfo()
		{
			string ret = string.Empty;
			try
			{
				using (AndroidJavaObject jo = new AndroidJavaObject ("net.sqexm.galbelia.android.adaptor.unity.LibInfo"))
				{
					ret = jo.Get<string> ("LIBTYPE");
				}
			}
			catch (Exception ex)
			{
				Logger.e ("error occured: " + ex.Message);
				ret = "GALBELIA";
			}

			return ret;
		}
	}
}
