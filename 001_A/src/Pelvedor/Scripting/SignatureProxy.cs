namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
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
