// Stand-in for the Android platform: Android.Animation and Android.Views.Animations. An animator jumps to its end
// value after its duration, on the main loop, raising Update and then AnimationEnd.
using System;
using Android.App;

namespace Android.Animation
{
	public abstract class Animator : Java.Lang.Object
	{
		public event EventHandler AnimationEnd;

		public long Duration { get; protected set; } = 300;

		public abstract void Start();

		protected void OnAnimationEnd() { if (AnimationEnd != null) AnimationEnd(this, EventArgs.Empty); }
	}

	public class ValueAnimator : Animator
	{
		float[] mValues;

		public event EventHandler<AnimatorUpdateEventArgs> Update;

		public object AnimatedValue { get; private set; }

		public static ValueAnimator OfFloat(params float[] values) { var animator = new ValueAnimator(); animator.Init(values); return animator; }

		internal void Init(float[] values) { mValues = values; AnimatedValue = values[0]; }

		public ValueAnimator SetDuration(long duration) { Duration = duration; return this; }

		/// <summary>
		/// On Android the update event fires on every frame from the first value onward; here
		/// Update fires once, with only the last value, and no start delay, repeat or cancel is
		/// modelled.
		/// </summary>
		public override void Start()
		{
			Host.PostDelayed(() =>
			{
				AnimatedValue = mValues[mValues.Length - 1];
				OnAnimationUpdate();
				if (Update != null) Update(this, new AnimatorUpdateEventArgs(this));
				OnAnimationEnd();
			}, Duration);
		}

		protected virtual void OnAnimationUpdate() { }

		public class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; private set; }
		}
	}

	/// <summary>Sets the target's property (e.g. "translationX" -> TranslationX) to the end value.</summary>
	public sealed class ObjectAnimator : ValueAnimator
	{
		Java.Lang.Object mTarget;
		string mPropertyName;

		public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
		{
			var animator = new ObjectAnimator { mTarget = target, mPropertyName = propertyName };
			animator.Init(values);
			return animator;
		}

		protected override void OnAnimationUpdate()
		{
			if (mTarget == null) return;
			string name = char.ToUpperInvariant(mPropertyName[0]) + mPropertyName.Substring(1);
			System.Reflection.PropertyInfo property = mTarget.GetType().GetProperty(name);
			if (property != null) property.SetValue(mTarget, AnimatedValue);
		}
	}

	public class LayoutTransition : Java.Lang.Object
	{
	}
}

namespace Android.Views.Animations
{
	public abstract class Animation : Java.Lang.Object
	{
	}
}
