using Android.Content;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The label of the copies of the framework in this folder (ContactFormFragment's labels are
	/// CFController's DWLabels): <see cref="DWLabel"/> itself, whose Text they name ZR.
	/// </summary>
	internal class NX : DWLabel
	{
		public NX(Context context) : base(context)
		{
		}

		public string ZR
		{
			get { return this.Text; }
			set { this.Text = value; }
		}
	}
}
