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
	[DataContract(Name = "entities")]
	[Preserve(AllMembers = true)]
	class RetweetedEntities : TwitterEntity
	{
		[DataMember]
		public override List<UrlsEntity> urls { get; set; }

		[DataMember]
		public override List<UserMention> user_mentions { get; set; }

		[DataMember]
		public override List<MediaEntity> media { get; set; }
	}
}
