#pragma warning disable 108

#if __UNIFIED__
using Foundation;
#else
using MonoTouch.Foundation;
#endif
using System;
using System.Runtime.Serialization;

namespace Pelvedor
{
	[Serializable]
	[DataContract()]
	[Preserve(AllMembers = true)]
	class SearchMetadata
	{
		[DataMember] public double completed_in { get; set; }
		[DataMember] public long max_id { get; set; }
		[DataMember] public string max_id_str { get; set; }
		[DataMember] public string next_results { get; set; }
		[DataMember] public string query { get; set; }
		[DataMember] public string refresh_url { get; set; }
		[DataMember] public long count { get; set; }
		[DataMember] public long since_id { get; set; }
		[DataMember] public string since_id_str { get; set; }
	}
}
