/*
 * Static helpers for parsing with fallback defaults, building query strings for diagnostic pings,
 * and writing timestamped entries to the Android log under one tag. The exception loggers also
 * pass the exception to the application object's tracking, so they need the application context to
 * be a CaldeNorApp.
 */
using Android.Util;
using System;

namespace ElbeRel
{
	class MondoAndroidHelper
	{
		public static float StringToFloatDef(string aString, float defaultValue)
		{
			float value;

			if (float.TryParse(aString, out value))
				return value;
			else
				return defaultValue;
		}
		public static int StringToInt32Def(string aString, int defaultValue)
		{
			int value;

			if (Int32.TryParse(aString, out value))
				return value;
			else
				return defaultValue;
		}

		private const string LOGTAG = "CaldeNor";

		public static void DiagnosticLogAction(string regKey, string actionCode, string extraParam)
		{
			// For action 7 with extra "x=1" this gives "a=7&x=1"; the extra is appended only when
			// non-empty, so there is no trailing ampersand.
			string diagMsg = "a=" + actionCode;
			if (!String.IsNullOrEmpty(extraParam))
				diagMsg += "&" + extraParam;

			DiagnosticLogging.Log(regKey, diagMsg);
		}

		public static void DiagnosticLogError(string regKey, string errorCode, string extraParam)
		{
			// Same shape as action pings, but under the key ae.
			string diagMsg = "ae=" + errorCode;
			if (!String.IsNullOrEmpty(extraParam))
				diagMsg += "&" + extraParam;

			DiagnosticLogging.Log(regKey, diagMsg);
		}

		public static void LogException(string where, Exception ex)
		{
			var eventTime = DateTime.Now.ToString("hh:mm:ss.fff");
			Log.Error(LOGTAG, "[" + eventTime + "]" + where + " raised exception: " + ex.Message);
			Log.Error(LOGTAG, "[" + eventTime + "]" + ex.StackTrace);

			// Throws if the application context is not a CaldeNorApp.
			var app = ((CaldeNorApp)Android.App.Application.Context);
			app.TrackException(ex, false, where);
		}

		public static void LogException(string where, Exception ex, bool isTerminating)
		{
			var eventTime = DateTime.Now.ToString("hh:mm:ss.fff");
			if (isTerminating)
			{
				Log.Error(LOGTAG, "[" + eventTime + "]" + where + " raised a fatal exception: " + ex.Message);
			}
			else
			{
				Log.Error(LOGTAG, "[" + eventTime + "]" + where + " raised an unhandled exception: " + ex.Message);
			}
			Log.Error(LOGTAG, "[" + eventTime + "]" + ex.StackTrace);

			var app = ((CaldeNorApp)Android.App.Application.Context);
			// Unlike the two-argument overload, this records an AppEx event before tracking the
			// exception itself.
			app.TrackEvent("AppEx", ex.Message, where);
			app.TrackException(ex, isTerminating, where);
		}

		public static void LogDebug(string msg)
		{
			var eventTime = DateTime.Now.ToString("hh:mm:ss.fff");
			Log.Debug(LOGTAG, "[" + eventTime + "]" + msg);
		}
	}
}
