// Stand-in for Mono.Android's Android.App.PendingIntent: an intent to broadcast or start later. Two pending
// intents are the same when their kind, request code, action, data, type and component match; asking again for
// the same one gives it back, with the new extras under UpdateCurrent.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
	public sealed partial class PendingIntent : Java.Lang.Object
	{
		static readonly List<PendingIntent> existing = new List<PendingIntent>();

		readonly Context context;
		readonly int kind;
		readonly int requestCode;
		Intent intent;
		bool oneShotSent;

		PendingIntent(Context context, int kind, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			this.context = context;
			this.kind = kind;
			this.requestCode = requestCode;
			this.intent = new Intent(intent);
			Flags = flags;
		}

		PendingIntentFlags Flags { get; }

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(context, 0, requestCode, intent, flags);
		}

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(context, 1, requestCode, intent, flags);
		}

		static PendingIntent Get(Context context, int kind, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			var made = new PendingIntent(context, kind, requestCode, intent, flags);
			lock (existing)
			{
				var found = existing.Find(p => p.Equals(made));
				if (found == null)
				{
					existing.Add(made);
					return made;
				}
				if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
					found.intent = made.intent;
				return found;
			}
		}

		public void Send()
		{
			if ((Flags & PendingIntentFlags.OneShot) != 0)
			{
				if (oneShotSent)
					throw new CanceledException();
				oneShotSent = true;
				Cancel();
			}
			if (kind == 0)
				context.SendBroadcast(new Intent(intent));
			else
				context.StartActivity(new Intent(intent).AddFlags(ActivityFlags.NewTask));
		}

		public void Cancel()
		{
			lock (existing)
				existing.Remove(this);
		}

		public override bool Equals(object obj)
		{
			return obj is PendingIntent p && p.kind == kind && p.requestCode == requestCode && p.intent.Action == intent.Action
				&& Equals(p.intent.Data, intent.Data) && p.intent.Type == intent.Type && Equals(p.intent.Component, intent.Component);
		}

		public override int GetHashCode()
		{
			return kind * 31 + requestCode;
		}

		public partial class CanceledException : Java.Lang.Exception
		{
			public CanceledException()
			{
			}
		}
	}
}
