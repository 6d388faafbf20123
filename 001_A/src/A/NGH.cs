/*
 * A read-only OutputPath and a settable Url. KGH passes one.
 */
using Pelvedor;

namespace A
{
	internal interface NGH
	{
		string OutputPath {
			get;
		}
		string Url {
			get;
			set;
		}

	}
}
