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
	class UserEntity : TwitterEntity
	{
		[DataMember]
		public override List<UserEntity> user_urls { get; set; }

		[DataMember]
		public override List<Description> descriptions { get; set; }

		public UserEntity()
		{
		}
		
	}
}
