/*
 * Holds a list of elements of type T in a public field.
 */
using System.Collections;
using System.Collections.Generic;
namespace Pelvedor.Controls
{
	internal class FragmentAdapterData <T>
	{
		public IList<T> Elements;
	}
}
