/*
 * Declares a single-use class attribute that holds a nonzero integer root identifier. It also
 * declares the constructors of a partial widget built on a LinearLayout base. The default
 * constructor seeds the message, share subject, share text and link from looked-up strings, and
 * ActivityDidWire in the other part of the class later replaces them.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Android.Text;
using Pelvedor;
namespace A
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class RootLayoutAttribute : Attribute
	{
		private readonly int rootId;

		public RootLayoutAttribute(int rootId)
		{
			// Zero is the value rootId is checked against, and the check runs before the value is
			// stored.
			Guard.NotEqual(BWU.J(154847), rootId, 0);
			this.rootId = rootId;
		}

		internal int RootID
		{
			get
			{
				return this.rootId;
			}
		}
	}

	internal sealed partial class WidgetContact : MY<LinearLayout>
	{
		private TextView titleView;
		private TextView subtitleView;
		private string message;
		private string downloadUrl;
		private string shareText;
		private string shareSubject;
		private string linkUrl;

		/// <summary>
		/// Handle-based constructor that sets none of the text fields, so they stay null until
		/// ActivityDidWire assigns them.
		/// </summary>
		public WidgetContact(IntPtr handle, JniHandleOwnership ownership)
			: base(handle, ownership)
		{
		}

		public WidgetContact()
			: base(2130903071, Resource.Id.RootContainer)
		{
			this.message = L.S[BWU.J(156440)];
			this.shareSubject = L.S[BWU.J(156578)];
			this.shareText = L.S[BWU.J(156647)];
			this.linkUrl = L.S[BWU.J(156801)];
		}
	}
}
