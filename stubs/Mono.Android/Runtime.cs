// Stand-in for the Android platform: Android.Runtime (handles and binding attributes; no JNI).
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	// The generated Resource class calls this from its static constructors; ids are final here.
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}
}
