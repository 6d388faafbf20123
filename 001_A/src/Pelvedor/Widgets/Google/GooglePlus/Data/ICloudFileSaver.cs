/*
 * Declares data-contract shapes for an error reply. GLPErrorResponse carries a numeric code, a
 * message and a list of GLPInternalError entries, each giving a domain, reason, message and
 * extended help text. The contract names Error and Errors set the serialized type names in place
 * of the class names.
 */
using A;
using System;

using Android.App;
using System.Json;
using System.Collections.Generic;

using Android.Widget;

namespace Pelvedor.Widgets.Google.GooglePlus.Data
{
	[System.Serializable]
	[Pelvedor.Preserve(AllMembers = true)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "Errors")]
	sealed class GLPInternalError
	{
		[System.Runtime.Serialization.DataMemberAttribute]
		public String domain { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute]
		public String reason { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute]
		public String message { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute]
		public String extendedHelp { get; set; }
	}

	[System.Serializable]
	[System.Runtime.Serialization.DataContractAttribute(Name = "Error")]
	[Pelvedor.Preserve(AllMembers = true)]
	sealed class GLPErrorResponse
	{
		[System.Runtime.Serialization.DataMemberAttribute]
		public System.Collections.Generic.List<GLPInternalError> errors
		{
			get;
			set;
		}

		/// <summary>
		/// Since code is an int rather than a nullable int, a reply without a code leaves it at 0.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute]
		public int code { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute]
		public String message { get; set; }
	}
}
