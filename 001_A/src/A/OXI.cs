namespace A
{
	/// <summary>
	/// The photo bound of GXI&lt;N&gt; (a copy of IPhotoSource&lt;TPhoto&gt;) and the base of A.8's WXI photo
	/// (ImageUrl, ThumbUrl, Caption, InternalGuid): the framework's Pelvedor.IPhoto under this name.
	/// </summary>
	internal interface OXI : Pelvedor.IPhoto
	{
	}
}
