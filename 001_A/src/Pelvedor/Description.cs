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
	[DataContract(Name = "description")]
	[Preserve(AllMembers = true)]
	class Description
	{
		[DataMember]
		public List<object> urls { get; set;}
	}
}
