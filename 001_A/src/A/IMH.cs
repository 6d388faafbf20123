/*
 * Four settable strings marked Pelvedor.Preserve(AllMembers = true). InternalGuid is a string, not
 * a Guid. MMH constrains its H to IMH.
 */
using System.Xml.Serialization;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface IMH
	{
		string ImageUrl {
			get;
			set;
		}
		string ThumbUrl {
			get;
			set;
		}
		string Caption {
			get;
			set;
		}
		string InternalGuid {
			get;
			set;
		}

	}
}
