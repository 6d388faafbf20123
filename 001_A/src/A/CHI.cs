/*
 * Folds integers into one hash from seed 5381: each step multiplies by 33, then XORs.
 */
namespace A
{
	internal static class CHI
	{
		public static int Combine(params int[] values)
		{
      int hash = 5381;

			foreach (int value in values)
			{
				hash = ((hash << 5) + hash) ^ value;
			}

      if (hash < 0)
        hash *= -1;

		  return hash;
		}
	}
}
