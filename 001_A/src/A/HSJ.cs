using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Copy of the framework's Cache&lt;TKey, TData&gt; in this folder, with its own delegate types: CSJ
	/// converts downloaded bytes, DSJ reads a cached file.
	/// </summary>
	internal class HSJ<TKey, TData> : Cache<TKey, TData>
	{
		public HSJ(TData defaultValue, CSJ<TKey, TData> convertor, DSJ<TKey, TData> fileConvertor, string baseDirectory)
			: base(defaultValue, AsConvertor(convertor), AsFromFile(fileConvertor), baseDirectory)
		{
		}

		public HSJ(TData defaultValue, CSJ<TKey, TData> convertor, DSJ<TKey, TData> fileConvertor,
			string identifier, string baseDirectory, int maxConcurencyLevel = 6)
			: base(defaultValue, AsConvertor(convertor), AsFromFile(fileConvertor), identifier, baseDirectory, maxConcurencyLevel)
		{
		}

		static DynamicConvertorDelegate<TKey, TData> AsConvertor(CSJ<TKey, TData> convertor)
		{
			return convertor == null ? null : new DynamicConvertorDelegate<TKey, TData>(convertor);
		}

		static DynamicFromFileDelegate<TKey, TData> AsFromFile(DSJ<TKey, TData> fileConvertor)
		{
			return fileConvertor == null ? null : new DynamicFromFileDelegate<TKey, TData>(fileConvertor);
		}
	}
}
