using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace ElbeRel
{
	/// <summary>
	/// This is the base class to serialized/deserialized the ClientApi XML requests and answers
	/// which are used during the client registration process
	/// </summary>
	public class TelritroClientApiXml
	{
		#region Static Serialize/Deserialize methods
		/// <summary>
		/// This static method serializes a client api object
		/// </summary>
		/// <param name="c">An instance of a client api class</param>
		/// <returns>Return the XML string</returns>
		public static String Serialize (TelritroClientApiXml c)
		{
			// Uses the runtime type, so a subclass is serialized with its own fields and XmlRoot
			// name, not as the base class.
			Type t = c.GetType ();
			XmlSerializer serializer = new XmlSerializer (t);
			StringBuilder sb = new StringBuilder ();
			String output;

			// The StringWriter reports UTF-16, so the generated declaration says
			// encoding="utf-16".
			using (StringWriter writer = new StringWriter (sb)) {
				serializer.Serialize (writer, c);
			}
			output = sb.ToString ();
			// Clears the builder after the string has been taken. The returned string is
			// unaffected.
			sb.Length=0;
			return output;
		}


		/// <summary>
		/// This method deserialize a XML string
		/// </summary>
		/// <param name="xml">The XML string</param>
		/// <param name="type">The type of the object which we wish to create</param>
		/// <returns>Object which can be cast to the type expected</returns>
		public static object Deserialize (string xml, Type type)
		{
			XmlSerializer serializer = new XmlSerializer (type);
			using (StringReader reader = new StringReader (xml)) {
				// Returns the object as the requested type; the caller casts it. Malformed XML or
				// a root name not matching the type makes XmlSerializer throw.
				return serializer.Deserialize (reader);
			}
		}


		/// <summary>
		/// This static method serializes a client api object to be send to a CGI server
		/// </summary>
		/// <param name="c">An instance of a client api class</param>
		/// <returns>Return the XML string without the XML encoding first line</returns>
		public static String SerializeToCGI (TelritroClientApiXml c)
		{
			Type t = c.GetType ();
			XmlSerializer serializer = new XmlSerializer (t);
			StringBuilder sb = new StringBuilder ();
			int pos1, pos2;

			using (StringWriter writer = new StringWriter (sb)) {
				serializer.Serialize (writer, c);
			}
			String xmlstring = sb.ToString ();
			// Relies on XmlSerializer always writing a leading "<?xml ...?>" declaration. Without
			// one, IndexOf returns -1 and Remove throws.
			pos1 = xmlstring.IndexOf ("<?");
			pos2 = xmlstring.IndexOf ("?>");
			// Removes from "<?" through "?>" inclusive, hence the +2. For example, pos1 = 0 and
			// pos2 = 38 removes 40 characters.
			String xmlstringnoprefix = xmlstring.Remove (pos1, (pos2 + 2) - pos1);
			sb.Length = 0;
			return xmlstringnoprefix;
		}


		/// <summary>
		/// This method deserializes a XML string which doesn't have the standard XML declaration header.
		/// </summary>
		/// <param name="xml">The XML string</param>
		/// <param name="type">The type of the object which we wish to create</param>
		/// <returns>Object which can be cast to the type expected</returns>
		public static object DeserializeFromCGI (string xml, Type type)
		{
			XmlSerializer serializer = new XmlSerializer (type);
			// Puts back the declaration that SerializeToCGI strips, so both methods form a round
			// trip. The utf-16 label matches reading from a .NET string.
			xml = msXMLPrefix + xml;
			using (StringReader reader = new StringReader (xml)) {
				return serializer.Deserialize (reader);
			}
		}
		#endregion

		/// <summary>
		/// Must keep the same encoding label that Serialize produces, so re-prefixed input parses
		/// the same way as unstripped output.
		/// </summary>
		const string msXMLPrefix = "<?xml version=\"1.0\" encoding=\"utf-16\"?>";
	}

	/// <summary>
	/// Generic class used for the answers which are common on all requests
	/// </summary>
	[XmlRoot ("mondoanswer")]
	public class TelritroXMLAnswer : TelritroClientApiXml
	{
		/// <summary>
		/// Return 1= success, 0=failed
		/// </summary>
		public int result;

		/// <summary>
		/// Actual registration key assigned to user
		/// </summary>
		public string regkey;

		/// <summary>
		/// Key returned by the server
		/// </summary>
		public string key;


		/// <summary>
		/// version of Telritro software, e.g. 1.5
		/// </summary>
		public string version;

		/// <summary>
		/// Platform specific upgrade URL
		/// </summary>
		public string url;

		/// <summary>
		/// Status returned by the server
		/// </summary>
		public string status;

		/// <summary>
		/// Screen name of the user
		/// </summary>
		public string screenname;
	}

	/// <summary>
	/// Client api CheckKeyReq XML request
	/// </summary>
	[XmlRoot ("mondocheckkeyreq")]
	public class TelritroXMLCheckKeyReq : TelritroClientApiXml
	{
		/// <summary>
		/// Registration key of the device
		/// </summary>
		public string regKey;
	}

	/// <summary>
	/// Client api RegisterReq XML request
	/// </summary>
	[XmlRoot ("mondoregisterreq")]
	public class TelritroXMLRegisterReq : TelritroClientApiXml
	{
		/// <summary>
		/// A 32-character long unique string, used to avoid duplicate registrations. 
		/// Make it a combination of date+time+serial # to ensure uniqueness.
		/// </summary>
		public string session_id;

		/// <summary>
		/// Set to 0 for initial registration, versions* 1, 2, 3 & 4 for upgrades
		/// </summary>
		public int upgrade_source;

		/// <summary>
		/// Name of the software being upgraded, i.e. caldenorpc-1-5.exe
		/// </summary>
		public string filename;
	}

	/// <summary>
	/// Client api RegisterExistingReq XML request
	/// </summary>
	[XmlRoot ("mondoregisterexistingreq")]
	public class TelritroXMLRegisterExistingReq : TelritroClientApiXml
	{
		/// <summary>
		/// Field names are used as XML element names, so renaming a field changes the message sent
		/// to the server.
		/// </summary>
		public string username;

		public string password;

		public string session_id;

		public int upgrade_source;

		public string filename;
	}
}
