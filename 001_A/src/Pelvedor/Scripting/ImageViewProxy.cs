namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class ImageViewProxy : ControlProxy
	{
		public ImageViewProxy(DWImageView control)
			: base(control)
		{
		}

		public DWImageView Image
		{
			get { return view as DWImageView; }
		}
	}
}
