/*
 * Helpers for debug text and for raw POST requests. ToDebugString renders a dictionary as text.
 * Each PostLongUrlEncodedAsync and PostXmlAsync overload builds a body and posts it with the
 * client's HttpClient to its BaseUrl. The Url and string overloads create their own FlurlClient
 * and pass autoDispose true, so that client is disposed once the post finishes or fails; a
 * caller's client is disposed only when asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;

namespace ElbeRel
{
	public static class CommonExtensions
	{
		// Another debug methods to make to string info for exceptions
		public static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
		{
			var sb = new StringBuilder();
			sb.Append("{");
			int idx = 0;
			foreach (KeyValuePair<TKey, TValue> pair in dictionary)
			{
				TKey key = pair.Key;
				TValue value = pair.Value;
				if (key != null)
				{
					if (idx != 0) sb.Append(",");
					sb.Append(key.ToString());
					sb.Append("=");
					if (value != null)
					{
						sb.Append(value.ToString());
					}
				}
				idx++;
			}
			sb.Append("}");
			return sb.ToString();
		}
	}

	public static class FlurlXmlExtensions
	{
		/// <summary>
		/// Sends the data as a URL-encoded body built by TelritroUrlEncodedSerializer rather than in
		/// the query string.
		/// </summary>
		public static async Task<HttpResponseMessage> PostLongUrlEncodedAsync(this FlurlClient fc, object data, bool autoDispose = false)
		{
			try
			{
				var serializer = new TelritroUrlEncodedSerializer();
				var encoded = serializer.Serialize(data);
				HttpContent content = new CapturedUrlEncodedContent(encoded);
				return await fc.HttpClient.PostAsync(fc.BaseUrl, content);
			}
			finally// Dispose
			{
				if (autoDispose)
					fc.Dispose();
			}
		}

		public static Task<HttpResponseMessage> PostLongUrlEncodedAsync(this Flurl.Url url, object data)
		{
			return new FlurlClient(url).PostLongUrlEncodedAsync(data, true);
		}

		public static Task<HttpResponseMessage> PostLongUrlEncodedAsync(this string url, object data)
		{
			return new FlurlClient(url).PostLongUrlEncodedAsync(data, true);
		}



		public static async Task<HttpResponseMessage> PostXmlAsync(this FlurlClient fc, string xml, bool autoDispose = false)
		{
			try
			{
				// The body is the XML string encoded as UTF-8 and labelled application/xml.
				HttpContent content = new CapturedStringContent(xml, Encoding.UTF8, "application/xml");
				return await fc.HttpClient.PostAsync(fc.BaseUrl, content);
			}
			finally// Dispose
			{
				if (autoDispose)
					fc.Dispose();
			}
		}

		public static Task<HttpResponseMessage> PostXmlAsync(this Flurl.Url url, string xml)
		{
			return new FlurlClient(url).PostXmlAsync(xml, true);
		}

		public static Task<HttpResponseMessage> PostXmlAsync(this string url, string xml)
		{
			return new FlurlClient(url).PostXmlAsync(xml, true);
		}
	}
}
