#pragma warning disable 108

#if __UNIFIED__
using Foundation;
#else
using MonoTouch.Foundation;
#endif
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor
{
	[Serializable]
	[DataContract(Name = "usermention")]
	[Preserve(AllMembers = true)]
	class UserMention
	{
		[DataMember(Name = "screen_name")]
		public string screen_name { get; set;}

		[DataMember(Name = "name")]
		public string name { get; set;}

		[DataMember(Name = "id")]
		public long id { get; set;}

		[DataMember(Name = "id_str")]
		public string id_str { get; set;}

		[DataMember(Name = "indices")]
		public List<long> indices { get; set;}		    
	}
}
