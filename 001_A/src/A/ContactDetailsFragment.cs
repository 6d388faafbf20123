/*
 * Shows a page of HTML, taken from the widget's Edit property, in a web view and adds a Done
 * button to the action bar. GL prepares the web view, and UF then loads the content.
 */
#pragma warning disable 1591

namespace A
{
	/// <summary>Fragment metadata</summary>
	[LEF(2131427434)]
	[DEF(2130903077)]
	internal sealed class ContactDetailsFragment : PS
	{
		private global::Pelvedor.DWWebView contentView;

		/// <summary>Web view showing the details content</summary>
		[FEF(2131427451)]
		protected global::Pelvedor.DWWebView wvContent { get { return this.contentView; } set { this.contentView = value; } }

		/// <summary>
		/// Load a new JNI instance of the fragment
		/// </summary>
		public ContactDetailsFragment(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		/// <summary>
		/// Create a new instance of the fragment
		/// </summary>
		public ContactDetailsFragment()
		{
		}

		internal string ConfigurationName
		{
			get
			{
				return this[Widget.Configuration];
			}
		}

		internal string Content
		{
			get
			{
				return this[Widget.Edit];
			}
		}

		/// <summary>
		/// Sets the MIME type before LoadHtml runs in UF, and turns off overview mode and the wide
		/// viewport so the page is laid out at the web view's own width.
		/// </summary>
		protected override void GL()
		{
			base.GL();
			this.wvContent.MimeType = "text/html";
			this.wvContent.Settings.LoadWithOverviewMode = false;
			this.wvContent.Settings.UseWideViewPort = false;
		}

		protected override void UF()
		{
			base.UF();
			this.ShowContent();
		}

		private void ShowContent()
		{
			this.wvContent.LoadHtml(this.Content, false);

			global::Pelvedor.Controls.ActionBar.AMActionBar mbb = AMActionBar;
			// The Done button, which calls OF, is added only when an action bar exists; the
			// content loads either way.
			if (mbb != null)
			{
				mbb.AddButton(BEL.D[Langua.Done], this.OF);
			}
		}
	}
}

#pragma warning restore 1591
