/*
 * Action-bar items that hold either a drawable resource id with an optional disabled id, where -1
 * means none, or a ready Drawable. The base class routes the action bar's PerformAction call to
 * the abstract Y. One subclass invokes a delegate, the other starts an activity and shows a short
 * toast when no activity can handle the intent. ActionItemMarker has no members.
 */
using System;

using Android.Graphics.Drawables;
using Android.Content;
using Android.Widget;

namespace A
{
	abstract class ActionItemBase : Pelvedor.Controls.ActionBar.IAction
	{
		protected ActionItemBase(int drawable, int drawableDisabled = -1)
		{
			Drawable = drawable;
			DrawableDisabled = drawableDisabled;
		}

		/// <summary>
		/// On this path both resource ids stay at their default of 0.
		/// </summary>
		protected ActionItemBase(Drawable imageDrawable)
		{
			ImageDrawable = imageDrawable;
		}

		private int drawable;

		public int Drawable
		{
			get { return drawable; }
			private set { drawable = value; }
		}
		private int drawableDisabled;

		public int DrawableDisabled
		{
			get { return drawableDisabled; }
			private set { drawableDisabled = value; }
		}

		private Drawable imageDrawable;
		public Drawable ImageDrawable
		{
			get { return imageDrawable; }
			private set { imageDrawable = value; }
		}
		public abstract void Y();
		/// <summary>
		/// Explicit implementation, so PerformAction is reachable only through the interface and
		/// always forwards to Y.
		/// </summary>
		void Pelvedor.Controls.ActionBar.IAction.PerformAction() => Y();
	}

	sealed class CallbackActionItem : ActionItemBase
	{
		readonly Action callback;

		internal CallbackActionItem(Action callback, Drawable imageDrawable) : base(imageDrawable)
		{
			this.callback = callback;
		}
		/// <summary>
		/// A two-argument call binds here rather than to the next constructor, since C# prefers the
		/// overload without an omitted optional parameter; either way DrawableDisabled ends up -1.
		/// </summary>
		internal CallbackActionItem(Action callback, int drawable) : base(drawable)
		{
			this.callback = callback;
		}

		internal CallbackActionItem(Action callback, int drawable, int drawableDisabled = -1) : base(drawable, drawableDisabled)
		{
			this.callback = callback;
		}


		public override void Y()
		{
			// A null callback makes the action do nothing.
			if (callback != null)
				callback();
		}
	}

	sealed class IntentActionItem : ActionItemBase
	{
		public IntentActionItem(Context context, Intent intent, int drawable) : base(drawable, -1)
		{
			this.context = context;
			this.intent = intent;
		}

		public IntentActionItem(Context context, Intent intent, int drawable, int drawableDisabled) : base(drawable, drawableDisabled)
		{
			this.context = context;
			this.intent = intent;
		}

		readonly Context context;
		readonly Intent intent;


		public override void Y()
		{
			try
			{
				context.StartActivity(intent);
			}
			catch (Android.Content.ActivityNotFoundException)
			{
				Toast.MakeText(context, L.S[OJK.N(293694)], ToastLength.Short).Show();
			}
		}
	}

	sealed class ActionItemMarker
	{
	}
}
