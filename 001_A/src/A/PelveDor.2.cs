/*
 * Declares showing messages with a title and text, optionally with a MessageType, an int duration,
 * or buttons with a click callback.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;

using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.CSharpEval;
using Pelvedor.Framework;
using Pelvedor.Framework.Helpers;
using Pelvedor.Framework.Networking;
using Pelvedor.Helpers;
using Pelvedor.App;
using Pelvedor.DataModel;
using Pelvedor.Dialogs;
using Pelvedor.OpenTK;
using Pelvedor.AugmentedReality;

using NRefactoryHelper = Pelvedor.NRefactory.Helpers;
using Android.Support.V7.View;
using static Android.OS.PowerManager;
using Android.Support.V7.App;

namespace A
{
	#region interface

	internal interface IMessageService

	{
		void ShowMessage(string title, string message);

		void ShowMessage(string title, string message, MessageType type);

		void ShowMessage(string title, string message, int duration);

		void ShowMessage(string title, string message, MessageType type, int duration);

		/// <summary>
		/// buttons is a params array, so labels can be listed inline, for example ShowMessage(t, m,
		/// i =&gt; ..., "OK", "Cancel"), or passed as one string array.
		/// </summary>
		void ShowMessage
		(
		  string title,

		  string message,

		  Action<int> onButtonClicked,

		  params string[] buttons
		);
	} 
	#endregion
}
