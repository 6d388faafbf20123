/*
 * Read-only Guid, strings and a nullable DateTime, plus V, which returns CMSListContent for a
 * string argument.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface IDH
	{
		Guid J {
			get;
		}
		string R {
			get;
		}
		string Image {
			get;
		}
		string Description {
			get;
		}
		Nullable<DateTime> N {
			get;
		}
		string Z {
			get;
		}
		string I {
			get;
		}
		CMSListContent V(string H);
	}
}
