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
	[DataContract(Name = "hashtags")]
	class HashTagMention
	{
		[DataMember(Name = "text")]
		public string text { get; set;}

		[DataMember(Name = "indices")]
		public List<long> indices { get; set;}		    
	}
}
