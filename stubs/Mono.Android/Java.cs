// Stand-in for the Android platform: the Java class library parts src names (Java.IO, Java.Util, Java.Nio, Java.Net,
// Java.Security, Java.Text, Javax.Net.Ssl, Org.Json) over plain .NET.
using System;

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
	}
}

namespace Java.Util
{
	public class TimeZone : Java.Lang.Object
	{
		readonly TimeZoneInfo mZone;
		TimeZone(TimeZoneInfo zone) { mZone = zone; }
		public static TimeZone Default { get { return new TimeZone(TimeZoneInfo.Local); } }
		/// <summary>
		/// On Windows this is a Windows zone name, unlike Android, which gives an IANA id.
		/// </summary>
		public string ID { get { return mZone.Id; } }
		/// <summary>Offset from UTC in milliseconds, without daylight saving.</summary>
		public int RawOffset { get { return (int)mZone.BaseUtcOffset.TotalMilliseconds; } }
	}
}

namespace Java.Nio
{
	public abstract class Buffer : Java.Lang.Object
	{
	}

	public class ByteBuffer : Buffer, IComparable<ByteBuffer>
	{
		readonly byte[] mBytes;
		int mPosition;
		ByteBuffer(int capacity) { mBytes = new byte[capacity]; }
		public static ByteBuffer Allocate(int capacity) { return new ByteBuffer(capacity); }
		/// <summary>
		/// Writing past the end of the array throws ArgumentException from Array.Copy here, unlike
		/// Java, which throws BufferOverflowException.
		/// </summary>
		public ByteBuffer Put(byte[] src) { System.Array.Copy(src, 0, mBytes, mPosition, src.Length); mPosition += src.Length; return this; }
		public Buffer Rewind() { mPosition = 0; return this; }
		public int Limit() { return mBytes.Length; }
		public sbyte Get(int index) { return unchecked((sbyte)mBytes[index]); }
		public int CompareTo(ByteBuffer other)
		{
			int n = Math.Min(mBytes.Length - mPosition, other.mBytes.Length - other.mPosition);
			for (int i = 0; i < n; i++)
			{
				int c = ((sbyte)mBytes[mPosition + i]).CompareTo((sbyte)other.mBytes[other.mPosition + i]);
				if (c != 0) return c;
			}
			return (mBytes.Length - mPosition) - (other.mBytes.Length - other.mPosition);
		}
	}
}

namespace Java.Net
{
	public class URLEncoder : Java.Lang.Object
	{
	}
}

namespace Java.Security
{
	public class KeyStore : Java.Lang.Object
	{
	}
}

namespace Java.Security.Cert
{
	public class CertificateFactory : Java.Lang.Object
	{
	}
}

namespace Java.Text
{
	public class SimpleDateFormat : Java.Lang.Object
	{
	}
}

namespace Javax.Net.Ssl
{
	public class SSLContext : Java.Lang.Object
	{
	}
}

namespace Org.Json
{
	public class JSONObject : Java.Lang.Object
	{
	}
}

namespace Xamarin.Android.Net
{
	public class AndroidClientHandler : System.Net.Http.HttpClientHandler
	{
	}
}
