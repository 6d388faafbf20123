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
	class Place
	{
		[Preserve]
		public Place()
		{
		}

		[DataMember(Name = "name")]
		[Preserve]
		public string Name { get; set;}

		[DataMember(Name = "full_name")]
		[Preserve]
		public string FullName { get; set;}

		[DataMember(Name = "country")]
		[Preserve]
		public string Country { get; set;}

		[DataMember(Name = "country_code")]
		[Preserve]
		public string CountryCode { get; set;}

		[DataMember(Name = "place_type")]
		[Preserve]
		public string PlaceType { get; set;}		
	}
}
