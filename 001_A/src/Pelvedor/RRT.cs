// RRT is the name that copies of the framework in A/ (the lock views of QRScan, XZJ, a DLController copy)
// give to the arguments handed to an unlock or a child item: the alias makes both names one class,
// Pelvedor.ArgumentStore (as VBL). The copies call Add U.
global using RRT = Pelvedor.ArgumentStore;

namespace Pelvedor
{
	/// <summary>
	/// Add of <see cref="ArgumentStore"/> under the name U that the copies give it.
	/// </summary>
	internal partial class ArgumentStore
	{
		internal ArgumentStore U(string key, object value)
		{
			return Add(key, value);
		}
	}
}
