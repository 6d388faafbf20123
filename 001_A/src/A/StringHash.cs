/*
 * Computes a 32-bit FNV-1a hash over a string's chars; null gives zero.
 */
namespace A
{
	sealed class StringHash
	{
		static internal uint Fnv1a(string text)
		{
			uint hash = default;
			if (text != null)
			{
				hash = 2166136261;
				for (int i = 0; i < text.Length; i++)
					hash = (text[i] ^ hash) * 16777619;
			}
			return hash;
		}
	}
}
