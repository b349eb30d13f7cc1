/*
 * Sends a diagnostic ping as an HTTP GET carrying the key and extra query; the response is
 * discarded, and any exception goes only to the optional callback.
 */
using System;
using System.Net;

namespace ElbeRel
{
	class DiagnosticLogging
	{
		private static void DoLog(string regKey, string extraQuery, Action<int, string> logFunc)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://www.diaglog.example/0.txt?id=" + regKey + "&" + extraQuery);
			try
			{
				request.KeepAlive = false;
				// A timeout throws and lands in the catch, reported to the callback with level 1.
				request.Timeout = 3000;

				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				if (response != null)
				{
					response.Close();
					response = null;
				}

				request = null;
			}
			catch (Exception ex)
			{
				if (logFunc != null)
				{
					logFunc(1, "DiagnosticLogging raised Exception: " + ex.Message);
				}
			}
		}

		public static void Log(string regKey, string extraQuery, Action<int, string> logFunc = null)
		{
			DoLog(regKey, extraQuery, logFunc);
		}
	}
}
