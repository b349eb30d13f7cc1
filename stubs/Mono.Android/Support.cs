// Stand-in for the Android platform: Android Support Library v4 (src imports these namespaces and calls nothing in them).
namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
	}
}

namespace Android.Support.V4.Graphics.Drawable
{
	public static class DrawableCompat
	{
	}
}

namespace Android.Support.V4.Widget
{
	public static class TextViewCompat
	{
	}
}
