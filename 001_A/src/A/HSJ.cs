using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Copy of the framework's Cache&lt;TKey, TData&gt; in this folder. Its constructors take the file
	/// reader (CSJ) before the byte convertor (DSJ), the other way round from Cache.
	/// </summary>
	internal class HSJ<TKey, TData> : Cache<TKey, TData>
	{
		public HSJ(TData defaultValue, CSJ<TKey, TData> fileConvertor, DSJ<TKey, TData> convertor, string baseDirectory)
			: base(defaultValue, AsConvertor(convertor), AsFromFile(fileConvertor), baseDirectory)
		{
		}

		public HSJ(TData defaultValue, CSJ<TKey, TData> fileConvertor, DSJ<TKey, TData> convertor,
			string identifier, string baseDirectory, int maxConcurencyLevel = 6)
			: base(defaultValue, AsConvertor(convertor), AsFromFile(fileConvertor), identifier, baseDirectory, maxConcurencyLevel)
		{
		}

		static DynamicConvertorDelegate<TKey, TData> AsConvertor(DSJ<TKey, TData> convertor)
		{
			return convertor == null ? null : new DynamicConvertorDelegate<TKey, TData>(convertor);
		}

		static DynamicFromFileDelegate<TKey, TData> AsFromFile(CSJ<TKey, TData> fileConvertor)
		{
			return fileConvertor == null ? null : new DynamicFromFileDelegate<TKey, TData>(fileConvertor);
		}
	}
}
