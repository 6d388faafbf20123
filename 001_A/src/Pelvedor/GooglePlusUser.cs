/*
 * Data contract classes that describe a nested profile object, so a serializer can fill a
 * GooglePlusUserRootObject along with its name, image, cover, email and URL entries, organizations
 * and places lived. No DataMember gives an explicit Name, so each lowercase property name is
 * itself the key matched in the input. Every class asks the Android linker to keep all members,
 * because serializers reach them through reflection. Keys missing from the input leave defaults:
 * null for strings, objects and lists, zero for ints and false for bools.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pelvedor
{
	[Serializable()]
	[DataContract(Name = "Name")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusName
	{
		public GooglePlusName ()
		{
		}

		[DataMember()]
		public string formatted { get; set; }
		[DataMember()]
		public string familyName { get; set; }
		[DataMember()]
		public string givenName { get; set; }
		[DataMember()]
		public string middleName { get; set; }
		[DataMember()]
		public string honorificPrefix { get; set; }
		[DataMember()]
		public string honorificSuffix { get; set; }
	}

	/// <summary>
	/// Shared element type for both the emails and urs lists of the root object, so the two lists
	/// have the same shape.
	/// </summary>
	[Serializable()]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusEmailsUrlType
	{
		public GooglePlusEmailsUrlType ()
		{
		}

		[DataMember()]
		public string value { get; set; }
		[DataMember()]
		public string type { get; set; }
		[DataMember()]
		public bool primary { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "Image")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusImage
	{
		public GooglePlusImage ()
		{
		}

		[DataMember()]
		public string url { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "CoverPhoto")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusCoverPhoto
	{
		public GooglePlusCoverPhoto ()
		{
		}

		[DataMember()]
		public string url { get; set; }
		[DataMember()]
		public int height { get; set; }
		[DataMember()]
		public int width { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "CoverInfo")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusCoverInfo
	{
		public GooglePlusCoverInfo ()
		{
		}

		/// <summary>
		/// Offsets default to 0 when the key is absent, so a missing offset cannot be told apart
		/// from a real zero.
		/// </summary>
		[DataMember()]
		public int topImageOffset { get; set; }
		[DataMember()]
		public int leftImageOffset { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "Cover")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusCover
	{
		public GooglePlusCover ()
		{
		}

		[DataMember()]
		public string layout { get; set; }
		[DataMember()]
		public GooglePlusCoverPhoto coverPhoto { get; set; }
		[DataMember()]
		public GooglePlusCoverInfo coverInfo { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "Organization")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusOrganization
	{
		public GooglePlusOrganization ()
		{
		}
		[DataMember()]
		public string name { get; set; }
		[DataMember()]
		public string department { get; set; }
		[DataMember()]
		public string title { get; set; }
		[DataMember()]
		public string type { get; set; }
		/// <summary>
		/// Dates stay as the raw strings received; nothing here parses them, so callers must parse
		/// them and handle null or odd formats.
		/// </summary>
		[DataMember()]
		public string startDate { get; set; }
		[DataMember()]
		public string endDate { get; set; }
		[DataMember()]
		public string location { get; set; }
		[DataMember()]
		public string description { get; set; }
		/// <summary>
		/// False both when the entry is not primary and when the key is missing.
		/// </summary>
		[DataMember()]
		public bool primary { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "PlacesLived")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusPlace
	{
		public GooglePlusPlace ()
		{
		}

		[DataMember()]
		public string value { get; set; }
		[DataMember()]
		public bool primary { get; set; }
	}

	[Serializable()]
	[DataContract(Name = "RootObject")]
	[global::Android.Runtime.Preserve(AllMembers = true)]
	sealed class GooglePlusUserRootObject
	{
		public GooglePlusUserRootObject ()
		{
		}

		[DataMember()]
		public string kind { get; set; }
		[DataMember()]
		public string etag { get; set; }
		[DataMember()]
		public string nickname { get; set; }
		/// <summary>
		/// Kept as text with no parsing, like the organization dates.
		/// </summary>
		[DataMember()]
		public string birthday { get; set; }
		[DataMember()]
		public string gender { get; set; }
		/// <summary>
		/// Null rather than empty when the key is absent, so check for null before iterating; the
		/// same applies to the other lists and nested objects.
		/// </summary>
		[DataMember()]
		public List<GooglePlusEmailsUrlType> emails { get; set; }
		[DataMember()]
		public List<GooglePlusEmailsUrlType> urs { get; set; }
		[DataMember()]
		public string objectType { get; set; }
		[DataMember()]
		public string id { get; set; }
		[DataMember()]
		public string displayName { get; set; }
		[DataMember()]
		public GooglePlusName name { get; set; }
		[DataMember()]
		public string tagline { get; set; }
		[DataMember()]
		public string aboutMe { get; set; }
		[DataMember()]
		public string relationshipStatus { get; set; }
		[DataMember()]
		public string url { get; set; }
		[DataMember()]
		public GooglePlusImage image { get; set; }
		[DataMember()]
		public List<GooglePlusOrganization> organizations { get; set; }
		[DataMember()]
		public List<GooglePlusPlace> placesLived { get; set; }
		[DataMember()]
		public GooglePlusCover cover { get; set; }
		/// <summary>
		/// The three flags default to false when their keys are missing.
		/// </summary>
		[DataMember()]
		public bool hasApp { get; set; }
		[DataMember()]
		public bool isPlusUser { get; set; }
		[DataMember()]
		public bool verified { get; set; }
	}


}
