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
	[DataContract(Name = "extended_entities")]
	[Preserve(AllMembers = true)]
	class TweetExtendedEntities : TwitterExtendedEntity
	{
		[DataMember]
		public override List<ExtendedMediaEntity> media { get; set; }
	}
}
