/*
 * Turns an object's properties into a URL-encoded name=value string for request bodies. Entries
 * with null values are skipped, and both keys and values are encoded. The Deserialize methods
 * always throw, so the serializer only sends.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Flurl.Http.Configuration;
using Flurl.Util;

using System.Net.Http;
using System.Web;
using Flurl;
using Flurl.Http;
using Flurl.Http.Content;

namespace ElbeRel
{
	class TelritroUrlEncodedSerializer : ISerializer
	{

		private string EncodeQueryParamValue(object value, bool encodeSpaceAsPlus)
		{
			// Null becomes an empty string; with encodeSpaceAsPlus, any "%20" left by the encoder
			// is turned into "+".
			string s = System.Web.HttpUtility.UrlEncode((value ?? "").ToInvariantString());
			if (!encodeSpaceAsPlus)
				return s;
			return s.Replace("%20", "+");
		}
			
		/// <summary>
		/// Serializes object to URL-encoded reprentation of object's properties: name1=value1&amp;name2=value2
		/// </summary>
		public string Serialize(object obj)
		{
			const bool encodeSpaceAsPlus = true;

			var sb = new StringBuilder();
			// For an object with name="a b" and x=null, the output is "name=a+b", and "&" is added
			// only between kept entries.
			foreach (var kv in obj.ToKeyValuePairs()) {
				if (kv.Value == null)
					continue;

				if (sb.Length > 0)
					sb.Append('&');

				sb.Append(EncodeQueryParamValue (kv.Key, encodeSpaceAsPlus));
				sb.Append('=');
				sb.Append(EncodeQueryParamValue(kv.Value, encodeSpaceAsPlus));
			}
			return sb.ToString();
		}

		// Wasn't intended for decoding... can be added, but not needed at the mo'
		public T Deserialize<T>(string s)
		{
			throw new NotImplementedException("Deserializing to UrlEncoded not supported.");
		}

		public T Deserialize<T>(System.IO.Stream stream)
		{
			throw new NotImplementedException("Deserializing to UrlEncoded not supported.");
		}
	}
}
