namespace A
{
	/// <summary>
	/// HSJ's byte convertor: the framework's DynamicConvertorDelegate in this folder's copy. The out
	/// parameter hands back the compressed form of the input.
	/// </summary>
	internal delegate TData CSJ<TKey, TData>(byte[] input, Pelvedor.ICacheRequest<TKey> request, out byte[] compressed);
}
