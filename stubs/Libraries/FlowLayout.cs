// Stand-in for the flow layout libraries (Apmem FlowLayout and AndroidFlowLayout): a view group that holds its
// children in order; no measuring or layout maths.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Apmem
{
	public class FlowLayout : ViewGroup
	{
		public FlowLayout(Context context) : base(context) { }
		public FlowLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool DebugDraw { get; set; }
		public GravityFlags Gravity { get; set; }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}
}

namespace AndroidFlowLayout
{
	public class FlowLayout : Apmem.FlowLayout
	{
		public FlowLayout(Context context) : base(context) { }
		public FlowLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
