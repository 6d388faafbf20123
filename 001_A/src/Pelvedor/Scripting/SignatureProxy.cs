namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a signature field: its value is the signature drawn.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class SignatureProxy : ControlProxy
	{
		public SignatureProxy(Controls.DWSignature control)
			: base(control)
		{
		}

		public Controls.DWSignature Signature
		{
			get { return view as Controls.DWSignature; }
		}
	}
}
