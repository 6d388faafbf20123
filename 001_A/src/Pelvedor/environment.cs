namespace Pelvedor { 
	using System;
	using System.Drawing;

	static partial class Environment
	{
		/// <summary>The well-known ids below are written as GUID text, with or without braces.</summary>
		internal static Guid GUID(string value)
		{
			return new Guid(value);
		}

		/// <summary>UniqueIdentifier's of data types</summary>
		public static class DataTypes
		{
		/// <summary>
		/// Inside DataTypes, names such as String, DateTime and Guid bind to these fields when used
		/// in expressions, not to the System types. DateTime here is a Guid, so code in this class
		/// must write System.DateTime in full to reach the type.
		/// </summary>
		public static readonly Guid String = GUID("{3E29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid Int = GUID("{3d29102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid DateTime = GUID("{4129102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid Date = GUID("{4829102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid DateTimeOffset = GUID("722EEC84-C727-407A-9E42-D0959659BDA3");
		public static readonly Guid DateTime2 = GUID("{7429102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid UnixTimestamp = GUID("{1D813A52-8A4F-442B-ACEE-3369CA9A80C5}");
		public static readonly Guid Time = GUID("{4729102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid Bool = GUID("4229102e-fbd6-e111-be16-00155d130a1e");
		public static readonly Guid Float = GUID("{4529102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid Email = GUID("{4329102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid Phone = GUID("{0D86C36F-E416-48FB-A398-56258FD650DB}");
		/// <summary>
		/// Guid.Empty and Guid.Parse still work in this class because this field is both named Guid
		/// and typed Guid. Other shadowed names such as String and DateTime get no such help.
		/// </summary>
		public static readonly Guid Guid = GUID("7829102e-fbd6-e111-be16-00155d130a1e");
		public static readonly Guid Decimal = GUID("{7629102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid Latitude = GUID("{b1a05af2-a45a-4761-81ef-377ea8f05e17}");
		public static readonly Guid Longitude = GUID("{3259bfce-df92-46cf-8918-7ef7065155be}");
		public static readonly Guid TimeStamp = GUID("{7529102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid Money = GUID("{4929102e-fbd6-e111-be16-00155d130a1e}");
		/// <summary>
		/// new Guid reads hex digits in either case, so the mixed-case "aeF2" gives the same value
		/// as the all-lowercase form.
		/// </summary>
		public static readonly Guid Seo		= new Guid("aa281b0f-3c95-4d71-aeF2-499d96e40b06");
		public static readonly Guid String50 = GUID("5a33cb12-d8d4-e111-be16-00155d130a1e");
		public static readonly Guid ImageId = GUID("{5529102e-fbd6-e111-be16-00155d130a1e}");
		/// <summary>
		/// new Guid throws FormatException on a malformed string. That happens while the class
		/// initializes, and from then on every access to DataTypes fails with
		/// TypeInitializationException, not just the access to this one field.
		/// </summary>
		public static readonly Guid ImageUrl = new Guid("{292DE20F-8615-4B05-ABF9-A5CE746557BA}");
		public static readonly Guid ImageList = new Guid("{A7F3A2EE-55E3-4753-96B1-B1C911A8F0DC}");
		public static readonly Guid Binary = new Guid("{4629102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid Uri = new Guid("{4D29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid VideoUri = new Guid("{A8BBB17A-026C-4BBE-A0DD-2857EA072C0A}");
		public static readonly Guid AudioUri = new Guid("{0143CBC6-F8DF-43A9-826E-FCF126707D0F}");
		public static readonly Guid Html = GUID("{5829102e-fbd6-e111-be16-00155d130a1e}");
		public static readonly Guid MultiLineText = GUID("{7929102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid TwitterAccount = new Guid("6e29102e-fbd6-e111-be16-00155d130a1e");
		public static readonly Guid Color = new Guid("{F257858F-E75A-4F30-B86B-7F7A4A7B4319}");
		public static readonly Guid Font = new Guid("{B5042C4A-B81A-4A7C-B37E-608B0E340B8D}");
		public static readonly Guid Alignment = new Guid("{17C78024-5448-4967-A808-D4FE336961A5}");
		public static readonly Guid Padding = new Guid("{0C9F58AE-B475-4F47-931E-396FCD136D6F}");
		public static readonly Guid Transition = new Guid("{1EA62EC0-4F0D-D331-4743-8B90594C64FC}");
		public static readonly Guid NavigationStyle = new Guid("{B1031AD6-F7E6-519A-784E-D5ABA1529231}");
		public static readonly Guid WebserviceArray = new Guid("{0541767A-7554-4CAB-A8E9-BF6887CA8127}");
		public static readonly Guid RouteArray = new Guid("{D601447F-2ECE-4ABA-8495-E8A23D57A96A}");
		public static readonly Guid AutoIncrementInteger = new Guid("{82BF9541-2914-4C8F-98A6-E13AA4997B8C}");
		/// <summary>
		/// Text holds the same value as String, so anything keyed on the Guid cannot tell them
		/// apart. Adding both to one dictionary fails on the second key.
		/// </summary>
		public static readonly Guid Text = GUID("{3E29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid iOSDefaultLanguage = GUID("{39F1EE4B-098A-4285-BC2F-D1CF5965671E}");
		public static readonly Guid iOSCategorie = GUID("{5C29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid GoogleLanguage = GUID("{B09E8545-5113-4DC2-9212-BECE1173F032}");
		public static readonly Guid GoogleRating = GUID("{5F29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid GoogleAppType = GUID("{5D29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid GoogleCategory = GUID("{5E29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid ApplicationStatus = GUID("{BA9238DD-1989-432D-8DF5-2A58C646E0F9}");
		public static readonly Guid ApplicationCategory = GUID("{5FA332BD-1911-4B0F-AD64-A61E427202EA}");
		public static readonly Guid TableLookup = GUID("{E71F9DB6-5C68-4726-BCC7-7AC848A84FDB}");
		public static readonly Guid LookupField = GUID("{31EF6000-9354-4651-9517-57F632C46197}");
		public static readonly Guid Range = GUID("{112A107E-0D66-4D3D-A1C3-214DAE44C3DA}");
		public static readonly Guid Distance = GUID("{51333F7D-5420-4464-B01F-FFB1FA64C6D1}");
		public static readonly Guid Relation = GUID("{0DBC4179-71CF-42D1-B1FC-A8755A46DB0B}");
		public static readonly Guid ResellerSkills = GUID("{9DE7E859-2366-4C8E-934F-0B1668E92C0C}");
		public static readonly Guid WP_Category = GUID("{6A436180-A52B-4356-A85E-0FD162480431}");
		public static readonly Guid WP_CategoryNew = GUID("{305C67EE-D7D6-4B76-A38D-CC3D2C1FDC0B}");
		public static readonly Guid WP_BooksAndReference = GUID("{E888C277-8B16-4EB9-A3EC-8D769884B6C6}");
		public static readonly Guid WP_Games = GUID("{475415A3-DA83-471D-83A3-F32BF5D4D7D2}");
		public static readonly Guid WP_GovernmentAndPolitics = GUID("{1E6AF2C3-5842-4A8E-9959-5195BEA92DF7}");
		public static readonly Guid WP_HealthAndFitness = GUID("{027EA511-56ED-4389-B127-E99B9382610D}");
		public static readonly Guid WP_Lifestyle = GUID("{A9B3B8F1-116D-4D00-B981-3FA8A58F0454}");
		public static readonly Guid WP_NewsAndWeather = GUID("{F2C4CA20-23E9-44DD-82A1-3956CC421EDB}");
		public static readonly Guid WP_Travel = GUID("{7923A1A8-221F-4086-8DF9-CF68AA36407F}");
		public static readonly Guid Currency = new Guid("{BC6A1497-1ECF-4799-A6E4-B264A6FFEA5D}");
		public static readonly Guid ItemTemplate = GUID("{9320F277-0CCB-47C5-B695-4BEE36C3EB3C}");
		public static readonly Guid PageIndex = new Guid("{42FCD508-F736-4D4C-B1E6-0FDE442E9D6F}");
		public static readonly Guid NextPageUrl = new Guid("{63A6BAF0-A2D1-4FDE-A671-8384FF539864}");
		public static readonly Guid NextPageToken = new Guid("{8D0075F1-000B-421A-A827-BBBC56F4CDD4}");
		public static readonly Guid CustomBlockCategory = new Guid("{D7BCDB49-31D2-4655-AF84-4D15B71BCC36}");
		public static readonly Guid Document = new Guid("{23380d30-30fc-4fb8-8ff0-288806e05cb4}");
		public static readonly Guid LayoutSelector = new Guid("{FC358AB9-4790-4164-BD65-2DE77C778463}");
		public static readonly Guid Year = new Guid("{C372A096-7782-4F17-8F34-2ED00C9FD849}");
		public static readonly Guid CalendarView = new Guid("{786F1678-2277-451A-8E32-A79BD0DFF341}");
		public static readonly Guid DisplayLabel = GUID("{6229102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid DisplayInfo = GUID("{6329102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid DisplayHint = GUID("{6429102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid DisplayTab = GUID("{6629102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid DisplayCmslist = GUID("{6729102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid DisplayChildWidgets = GUID("{6A29102E-FBD6-E111-BE16-00155D130A1E}");
		public static readonly Guid DisplayDesignPsd = GUID("ECA07087-7343-4E6F-8EC2-26C5FEC7FB80");
		public static readonly Guid DisplayGroup = GUID("7D21454B-9D26-421A-BBEC-3E01FB671ABC");
		public static readonly Guid IADisplayText = GUID("98C1B22B-8950-43D3-A0FE-40712460EB93");
		/// <summary>
		/// DisplayIDE holds the same value as ItemTemplate, so a Guid comparison cannot tell the
		/// two apart.
		/// </summary>
		public static readonly Guid DisplayIDE = GUID("{9320F277-0CCB-47C5-B695-4BEE36C3EB3C}");
		public static readonly Guid DisplayScreenshot = GUID("{B2019B96-8019-4AFB-83EF-54CC260D2532}");
		public static readonly Guid DisplayWizardHint = GUID("902F9851-F73D-4F90-8BC2-6776E59E74BA");
		public static readonly Guid DisplaySpace = GUID("{47A0D31A-C68E-49D3-A6C8-79D69A980562}");
		public static readonly Guid DisplayIDE_Tablet = GUID("{2494890C-487E-461F-8830-8800AC3F1D7D}");
		public static readonly Guid DisplayDataList = GUID("{A6852F60-01F8-4021-AA9F-A2092BED2397}");
		public static readonly Guid DisplayDatasourceList = GUID("85D4B968-3102-4B3D-A5B2-AEABD995B981");
		public static readonly Guid DisplayColorScheme = GUID("{F4819A53-EA75-4E63-B7BC-BD9200801BCD}");
		public static readonly Guid DisplayGroupEnd = GUID("06EADF83-7F4A-443D-AA5E-C01E78DA468F");
		public static readonly Guid DisplayTitle = GUID("8BE59BB5-2CDD-4021-9471-F4845567D4B9");
		public static readonly Guid ContainerLayoutDefinition = GUID("046F020B-BE67-4802-84F2-827413612FF2");
		public static readonly Guid Languages = GUID("FECE4009-2550-4271-BD9B-549E49F5CA6A");
		public static readonly Guid Lookup = GUID("{1B28329D-0573-5201-8398-2064B19B3DDC}");
		public static readonly Guid PlatformLookup = GUID("{2FAAA10C-598F-41A6-9DCE-211AB4534700}");
		public static readonly Guid StockLevel = GUID("{3E47A743-02F6-5277-DB21-8BC6E91BE556}");
		public static readonly Guid InvoiceLines = GUID("{43B744B6-3765-2117-53DD-E6034D34909D}");
		public static readonly Guid SortIndex = GUID("{C2C48EEB-ED3F-453A-A94D-FA3A738CB16C}");
		public static readonly Guid StoreFrontCategory = GUID("{163042E8-2072-4B3D-6EE8-F004E88F8EA6}");
		public static readonly Guid TaxRules = GUID("{D8489F3F-0FF6-4172-BD9F-09F36C3E0E83}");
		public static readonly Guid Password = GUID("{0410FE47-9C4A-48C4-8768-33C846162FE2}");
		public static readonly Guid AuthorizationLevel = GUID("844FA923-72F7-4428-9F6B-36C4BE7790BE");
		public static readonly Guid Gender = GUID("90AA3051-8AC7-DFE8-D606-309643728323");
		public static readonly Guid AgeGroup = GUID("8B61937D-AF5D-86D3-07CA-464CF8858CA1");
		public static readonly Guid GoogleProductCategory = GUID("39688DAE-28DA-4F41-82F4-61EBC72D5B51");
		public static readonly Guid MarketplaceApplicationComponentType = GUID("08B19306-53C8-420C-AAA7-9A118409C81C");
		public static readonly Guid StoreVariantType = GUID("DB455C66-51F2-4BD2-BAA5-55238308A1CC");
		/// <summary>
		/// These are const because attribute arguments and switch case labels need compile-time
		/// values, and a Guid cannot be const. The compiler copies const values into each calling
		/// assembly, so any change here needs those assemblies rebuilt. Nothing ties these strings
		/// to the Guid fields above, so every edit must be made in both places by hand. Casing is
		/// mixed and Guid.ToString() returns lowercase without braces. For example,
		/// DataTypes.Phone.ToString() gives "0d86c36f-e416-48fb-a398-56258fd650db", which fails an
		/// ordinal compare with Constants.Phone. Compare by parsing to Guid, or with
		/// StringComparison.OrdinalIgnoreCase.
		/// </summary>
		public static class Constants
		{public const string String = "3e29102e-fbd6-e111-be16-00155d130a1e";
		public const string Int = "3d29102e-fbd6-e111-be16-00155d130a1e";
		public const string DateTime = "4129102e-fbd6-e111-be16-00155d130a1e";
		public const string Date = "4829102e-fbd6-e111-be16-00155d130a1e";
		public const string DateTimeOffset = "722EEC84-C727-407A-9E42-D0959659BDA3";
		public const string DateTime2 = "7429102E-FBD6-E111-BE16-00155D130A1E";
		public const string UnixTimestamp = "1D813A52-8A4F-442B-ACEE-3369CA9A80C5";
		public const string Time = "4729102e-fbd6-e111-be16-00155d130a1e";
		public const string Bool = "4229102e-fbd6-e111-be16-00155d130a1e";
		public const string Float = "4529102e-fbd6-e111-be16-00155d130a1e";
		public const string Email = "4329102e-fbd6-e111-be16-00155d130a1e";
		public const string Phone = "0D86C36F-E416-48FB-A398-56258FD650DB";
		public const string Guid = "7829102e-fbd6-e111-be16-00155d130a1e";
		public const string Decimal = "7629102e-fbd6-e111-be16-00155d130a1e";
		public const string Latitude = "b1a05af2-a45a-4761-81ef-377ea8f05e17";
		public const string Longitude = "3259bfce-df92-46cf-8918-7ef7065155be";
		public const string TimeStamp = "7529102e-fbd6-e111-be16-00155d130a1e";
		public const string Money = "4929102e-fbd6-e111-be16-00155d130a1e";
		public const string Seo = "aa281b0f-3c95-4d71-aeF2-499d96e40b06";
		public const string String50 = "5a33cb12-d8d4-e111-be16-00155d130a1e";
		public const string ImageId = "5529102e-fbd6-e111-be16-00155d130a1e";
		/// <summary>
		/// ImageIds, Weight, ProductOptions, ProductVariants, CouponType, ProductSku,
		/// ProductCategory, ProductTags and Percentage exist only in this text list. DataTypes has
		/// no Guid field for them.
		/// </summary>
		public const string ImageIds = "73dc0a71-87aa-862b-b90b-a3cec826760e";
		public const string ImageUrl = "292DE20F-8615-4B05-ABF9-A5CE746557BA";
		public const string ImageList = "A7F3A2EE-55E3-4753-96B1-B1C911A8F0DC";
		public const string Binary = "4629102E-FBD6-E111-BE16-00155D130A1E";
		public const string Uri = "4D29102E-FBD6-E111-BE16-00155D130A1E";
		public const string VideoUri = "A8BBB17A-026C-4BBE-A0DD-2857EA072C0A";
		public const string AudioUri = "0143CBC6-F8DF-43A9-826E-FCF126707D0F";
		public const string Html = "5829102e-fbd6-e111-be16-00155d130a1e";
		public const string MultiLineText = "7929102E-FBD6-E111-BE16-00155D130A1E";
		public const string TwitterAccount = "6e29102e-fbd6-e111-be16-00155d130a1e";
		public const string Color = "F257858F-E75A-4F30-B86B-7F7A4A7B4319";
		public const string Font = "B5042C4A-B81A-4A7C-B37E-608B0E340B8D";
		public const string Alignment = "17C78024-5448-4967-A808-D4FE336961A5";
		public const string Padding = "0C9F58AE-B475-4F47-931E-396FCD136D6F";
		public const string Transition = "1EA62EC0-4F0D-D331-4743-8B90594C64FC";
		public const string NavigationStyle = "B1031AD6-F7E6-519A-784E-D5ABA1529231";
		public const string WebserviceArray = "0541767A-7554-4CAB-A8E9-BF6887CA8127";
		public const string RouteArray = "D601447F-2ECE-4ABA-8495-E8A23D57A96A";
		public const string AutoIncrementInteger = "82BF9541-2914-4C8F-98A6-E13AA4997B8C";
		/// <summary>
		/// Text differs from String only in letter case. As case labels in a string switch they
		/// compile as two separate cases. A value produced by Guid.ToString() is lowercase, so it
		/// can only ever match String.
		/// </summary>
		public const string Text = "3E29102E-FBD6-E111-BE16-00155D130A1E";
		public const string iOSDefaultLanguage = "39F1EE4B-098A-4285-BC2F-D1CF5965671E";
		public const string iOSCategorie = "5C29102E-FBD6-E111-BE16-00155D130A1E";
		public const string GoogleLanguage = "B09E8545-5113-4DC2-9212-BECE1173F032";
		public const string GoogleRating = "5F29102E-FBD6-E111-BE16-00155D130A1E";
		public const string GoogleAppType = "5D29102E-FBD6-E111-BE16-00155D130A1E";
		public const string GoogleCategory = "5E29102E-FBD6-E111-BE16-00155D130A1E";
		public const string ApplicationStatus = "BA9238DD-1989-432D-8DF5-2A58C646E0F9";
		public const string ApplicationCategory = "5FA332BD-1911-4B0F-AD64-A61E427202EA";
		public const string TableLookup = "E71F9DB6-5C68-4726-BCC7-7AC848A84FDB";
		public const string LookupField = "31EF6000-9354-4651-9517-57F632C46197";
		public const string Range = "112A107E-0D66-4D3D-A1C3-214DAE44C3DA";
		public const string Distance = "51333F7D-5420-4464-B01F-FFB1FA64C6D1";
		public const string Relation = "0DBC4179-71CF-42D1-B1FC-A8755A46DB0B";
		public const string ResellerSkills = "9DE7E859-2366-4C8E-934F-0B1668E92C0C";
		public const string Weight = "23D6537C-951E-49D8-A28F-E09B74971889";
		public const string WP_Category = "6A436180-A52B-4356-A85E-0FD162480431";
		public const string WP_CategoryNew = "305C67EE-D7D6-4B76-A38D-CC3D2C1FDC0B";
		public const string WP_BooksAndReference = "E888C277-8B16-4EB9-A3EC-8D769884B6C6";
		public const string WP_Games = "475415A3-DA83-471D-83A3-F32BF5D4D7D2";
		public const string WP_GovernmentAndPolitics = "1E6AF2C3-5842-4A8E-9959-5195BEA92DF7";
		public const string WP_HealthAndFitness = "027EA511-56ED-4389-B127-E99B9382610D";
		public const string WP_Lifestyle = "A9B3B8F1-116D-4D00-B981-3FA8A58F0454";
		public const string WP_NewsAndWeather = "F2C4CA20-23E9-44DD-82A1-3956CC421EDB";
		public const string WP_Travel = "7923A1A8-221F-4086-8DF9-CF68AA36407F";
		public const string Currency = "BC6A1497-1ECF-4799-A6E4-B264A6FFEA5D";
		public const string ItemTemplate = "9320F277-0CCB-47C5-B695-4BEE36C3EB3C";
		public const string PageIndex = "42FCD508-F736-4D4C-B1E6-0FDE442E9D6F";
		public const string NextPageUrl = "63A6BAF0-A2D1-4FDE-A671-8384FF539864";
		public const string NextPageToken = "8D0075F1-000B-421A-A827-BBBC56F4CDD4";
		public const string CustomBlockCategory = "D7BCDB49-31D2-4655-AF84-4D15B71BCC36";
		public const string Document = "23380d30-30fc-4fb8-8ff0-288806e05cb4";
		public const string LayoutSelector = "FC358AB9-4790-4164-BD65-2DE77C778463";
		public const string Year = "C372A096-7782-4F17-8F34-2ED00C9FD849";
		public const string CalendarView = "786F1678-2277-451A-8E32-A79BD0DFF341";
		public const string ProductOptions = "C1F6D313-D2FC-D387-F486-44F46C88E781";
		public const string ProductVariants = "A327D091-FB37-4042-B433-06E3E4988056";
		public const string CouponType = "19C45E38-E398-D93A-B3BE-8918A22262DA";
		public const string DisplayLabel = "6229102E-FBD6-E111-BE16-00155D130A1E";
		public const string DisplayInfo = "6329102E-FBD6-E111-BE16-00155D130A1E";
		public const string DisplayHint = "6429102E-FBD6-E111-BE16-00155D130A1E";
		public const string DisplayTab = "6629102E-FBD6-E111-BE16-00155D130A1E";
		public const string DisplayCmslist = "6729102E-FBD6-E111-BE16-00155D130A1E";
		public const string DisplayChildWidgets = "6A29102E-FBD6-E111-BE16-00155D130A1E";
		public const string DisplayDesignPsd = "ECA07087-7343-4E6F-8EC2-26C5FEC7FB80";
		public const string DisplayGroup = "7D21454B-9D26-421A-BBEC-3E01FB671ABC";
		public const string IADisplayText = "98C1B22B-8950-43D3-A0FE-40712460EB93";
		/// <summary>
		/// This string is identical to ItemTemplate. A switch that uses both as case labels will
		/// not compile, because it has a duplicate case label.
		/// </summary>
		public const string DisplayIDE = "9320F277-0CCB-47C5-B695-4BEE36C3EB3C";
		public const string DisplayScreenshot = "B2019B96-8019-4AFB-83EF-54CC260D2532";
		public const string DisplayWizardHint = "902F9851-F73D-4F90-8BC2-6776E59E74BA";
		public const string DisplaySpace = "47A0D31A-C68E-49D3-A6C8-79D69A980562";
		public const string DisplayIDE_Tablet = "2494890C-487E-461F-8830-8800AC3F1D7D";
		public const string DisplayDataList = "A6852F60-01F8-4021-AA9F-A2092BED2397";
		public const string DisplayDatasourceList = "85D4B968-3102-4B3D-A5B2-AEABD995B981";
		public const string DisplayColorScheme = "F4819A53-EA75-4E63-B7BC-BD9200801BCD";
		public const string DisplayGroupEnd = "06EADF83-7F4A-443D-AA5E-C01E78DA468F";
		public const string DisplayTitle = "8BE59BB5-2CDD-4021-9471-F4845567D4B9";
		public const string ContainerLayoutDefinition = "046F020B-BE67-4802-84F2-827413612FF2";
		public const string Languages = "FECE4009-2550-4271-BD9B-549E49F5CA6A";
		public const string Lookup = "1B28329D-0573-5201-8398-2064B19B3DDC";
		public const string PlatformLookup = "2FAAA10C-598F-41A6-9DCE-211AB4534700";
		public const string StockLevel = "3E47A743-02F6-5277-DB21-8BC6E91BE556";
		public const string InvoiceLines = "43B744B6-3765-2117-53DD-E6034D34909D";
		public const string ProductSku = "DF9AB195-0CB8-CF2F-5EEC-112927712A38";
		public const string ProductCategory = "B474E18B-9873-3A21-91E1-4C65279CB606";
		public const string ProductTags = "34CAE196-863A-3669-F963-22AE118EECBA";
		public const string Percentage = "9DB86C1E-47CE-1137-100A-5103EF5FF205";
		public const string SortIndex = "C2C48EEB-ED3F-453A-A94D-FA3A738CB16C";
		public const string StoreFrontCategory = "163042E8-2072-4B3D-6EE8-F004E88F8EA6";
		public const string TaxRules = "D8489F3F-0FF6-4172-BD9F-09F36C3E0E83";
		public const string Password = "0410FE47-9C4A-48C4-8768-33C846162FE2";
		public const string AuthorizationLevel = "844FA923-72F7-4428-9F6B-36C4BE7790BE";
		public const string Gender = "90AA3051-8AC7-DFE8-D606-309643728323";
		public const string AgeGroup = "8B61937D-AF5D-86D3-07CA-464CF8858CA1";
		public const string GoogleProductCategory = "39688DAE-28DA-4F41-82F4-61EBC72D5B51";
		public const string MarketplaceApplicationComponentType = "08B19306-53C8-420C-AAA7-9A118409C81C";
		public const string StoreVariantType = "DB455C66-51F2-4BD2-BAA5-55238308A1CC";
		}}
	
		/// <summary>
		/// These are widget group identifiers, given both as Guid and as compile-time text. The two
		/// lists must hold the same values.
		/// </summary>
		public static class WidgetGroups
		{
		public static readonly Guid Styling= GUID("4A5D4A73-9926-497C-847F-9DC9D7DB2072");  
		public static readonly Guid DataSources= GUID("057CE108-E199-4906-B08F-A74FECAF04E8");  
		public static class Constants
		{public const string Styling = "4A5D4A73-9926-497C-847F-9DC9D7DB2072";
		public const string DataSources = "057CE108-E199-4906-B08F-A74FECAF04E8";
		}}
	
		/// <summary>
		/// These are product line identifiers. ProductTypes.PelveDor and SocialProviders.PelveDor
		/// share a name but hold different values, so always qualify them with the class name.
		/// </summary>
		public static class ProductTypes
		{
		public static readonly Guid PelveDor= GUID("4D2F2507-5FD4-459F-BB94-134DFFAFB534");  
		public static readonly Guid Impressly= GUID("BAD12B4D-8F7C-404F-ACBE-01528BEDEB35");  
		public static readonly Guid SocialBooster= GUID("0CA4F155-4BE6-4EDD-B246-AC08A41A7A28");  
		public static readonly Guid Marketplace= GUID("FB4A0A12-6455-429E-AEBB-127659041E22");  
		public static class Constants
		{public const string PelveDor = "4D2F2507-5FD4-459F-BB94-134DFFAFB534";
		public const string Impressly = "BAD12B4D-8F7C-404F-ACBE-01528BEDEB35";
		public const string SocialBooster = "0CA4F155-4BE6-4EDD-B246-AC08A41A7A28";
		public const string Marketplace = "FB4A0A12-6455-429E-AEBB-127659041E22";
		}}
		
		/// <summary>
		/// These are page template set identifiers. Unlike the other groups, these fields are not
		/// readonly.
		/// </summary>
		public static class HtmlTemplateSets
		{
			public static Guid Commercely = GUID("921B6AA6-4C5B-B676-2B26-9CFA05B587D2");
			public static Guid CommercelyDetail = GUID("0F28002F-F9BA-09D0-FD23-C0C8A6725EF2");
			public static class Constants
			{
				public const string Commercely = "921B6AA6-4C5B-B676-2B26-9CFA05B587D2";
				public const string CommercelyDetail = "0F28002F-F9BA-09D0-FD23-C0C8A6725EF2";
			}
		}
		
		/// <summary>
		/// These are social login provider identifiers. Facebook and Instagram also appear in
		/// LookupFields with different values, and the two sets cannot be swapped for each other.
		/// </summary>
		public static class SocialProviders
		{
		public static readonly Guid PelveDor= GUID("D43D4CE5-91B7-4BCE-B26B-209033E022A3");  
		public static readonly Guid Bitly= GUID("82F2762C-CC0C-427C-9C6A-618CFC2AB780");  
		public static readonly Guid Facebook= GUID("EACDE3B6-1953-4A02-9B27-2E2F2F4580BD");  
		public static readonly Guid Google= GUID("323FB0A5-AF18-4BB0-8895-F0428A90BBFA");  
		public static readonly Guid Instagram= GUID("EE14A171-E876-450D-A818-57A2BF954959");  
		public static readonly Guid LinkedIn= GUID("3054830B-6B0F-4434-8B3C-9503C16B829A");  
		public static readonly Guid Twitter= GUID("C6ADC46E-4040-4C77-8190-35B4E38669F4");  
		public static readonly Guid YouTube= GUID("67372D30-A5C4-4275-B4C2-64719FA27171");  
		public static readonly Guid Webhose= GUID("7521E794-BD43-2B82-1072-D2DF182C600F");  
		public static readonly Guid Yelp= GUID("AB10AECD-0F2A-4DEB-A69D-62F02EE9CB0D");  
		public static readonly Guid Pinterest= GUID("E9888E81-6C40-4040-A2E7-500C5FCE16EC"); 
		 /// <summary>
		 /// This text list is internal, so attribute arguments and case labels that use it only
		 /// compile inside this assembly. The Guid fields above are public.
		 /// </summary>
		 internal static class Constants
		{public const string PelveDor = "D43D4CE5-91B7-4BCE-B26B-209033E022A3";
		public const string Bitly = "82F2762C-CC0C-427C-9C6A-618CFC2AB780";
		public const string Facebook = "EACDE3B6-1953-4A02-9B27-2E2F2F4580BD";
		public const string Google = "323FB0A5-AF18-4BB0-8895-F0428A90BBFA";
		public const string Instagram = "EE14A171-E876-450D-A818-57A2BF954959";
		public const string LinkedIn = "3054830B-6B0F-4434-8B3C-9503C16B829A";
		public const string Twitter = "C6ADC46E-4040-4C77-8190-35B4E38669F4";
		public const string YouTube = "67372D30-A5C4-4275-B4C2-64719FA27171";
		public const string Webhose = "7521E794-BD43-2B82-1072-D2DF182C600F";
		public const string Yelp = "AB10AECD-0F2A-4DEB-A69D-62F02EE9CB0D";
		public const string Pinterest = "E9888E81-6C40-4040-A2E7-500C5FCE16EC";
		}}
		
		public static partial class LookupFields
		{
		/// <summary>
		/// These are external lookup source identifiers. The class is partial, so a member name
		/// used here cannot be declared again in any other part of LookupFields.
		/// </summary>
		public static readonly Guid GooglePlaces = GUID("D4DF5AAF-B290-11E4-80C0-00155D130A43");
		public static readonly Guid Foursquare = GUID("1151066F-7BC7-11E4-80BE-00155D130A43");
		public static readonly Guid Flickr = GUID("173C36C1-7AEB-11E4-80BE-00155D130A43");
		public static readonly Guid BandsInTown = GUID("C85185CA-136F-11E5-80C9-00155D130A43");
		public static readonly Guid Eventful = GUID("4CC9369D-ABD0-11E4-80C0-00155D130A43");
		public static readonly Guid Facebook = GUID("B2627054-DE14-11E4-80C1-00155D130A43");
		public static readonly Guid LastFM = GUID("73413CBC-DE0E-11E4-80C1-00155D130A43");
		public static readonly Guid Tumblr = GUID("0CC3C0DC-B69B-11E4-80C1-00155D130A43");
		public static readonly Guid Meetup = GUID("1A8A46EF-E1C0-11E4-80C1-00155D130A43");
		public static readonly Guid Instagram = GUID("8C629231-7BA2-11E4-80BE-00155D130A43");
		public static readonly Guid Spotify = GUID("B2656854-B8F8-11E4-80C0-00155D130A43");
		public static readonly Guid Itunes = GUID("24CA191A-09C9-11E5-80C9-00155D130A43");
		public static readonly Guid SoundCloud = GUID("1F888702-DC4C-11E4-80C1-00155D130A43");
		public static readonly Guid SoundCloudPlaylist = GUID("C196993F-320D-11E5-80D0-00155D130A43");
		}
	}
}
