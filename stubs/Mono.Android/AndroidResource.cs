// Stand-in for the Android platform: the platform's own resources (android.R); the values are Android's.
namespace Android
{
	public class Resource
	{
		public class Layout
		{
			public const int SimpleSpinnerItem = 17367048;
		}
	}
}
