// Stand-in for Mono.Android's Android.Provider.ContactsContract: the names the contacts app takes in an insert intent.
namespace Android.Provider
{
	public sealed partial class ContactsContract
	{
		public sealed partial class Intents
		{
			public sealed partial class Insert
			{
				public const string Company = "company";
				public const string Email = "email";
				public const string Name = "name";
				public const string Notes = "notes";
				public const string Phone = "phone";
				public const string PostalAddress = "postal";
				public const string SecondaryEmail = "secondary_email";
				public const string SecondaryPhone = "secondary_phone";
				public const string TertiaryEmail = "tertiary_email";
				public const string TertiaryPhone = "tertiary_phone";
			}
		}

		public sealed partial class RawContacts
		{
			public const string ContentType = "vnd.android.cursor.dir/raw_contact";
		}
	}
}
