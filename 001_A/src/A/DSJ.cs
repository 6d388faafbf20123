namespace A
{
	/// <summary>
	/// HSJ's file reader: the framework's DynamicFromFileDelegate in this folder's copy.
	/// </summary>
	internal delegate TData DSJ<TKey, TData>(string filepath, Pelvedor.ICacheRequest<TKey> request);
}
