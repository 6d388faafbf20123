namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of an image: its value is the image's source.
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
