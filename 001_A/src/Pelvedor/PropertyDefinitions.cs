/*
 * Defines fixed Guid keys for two groups of properties, DataList and DataProvider, nested under
 * Environment.PropertyDefinitions. Each key is produced once by passing a hyphenated hex string to
 * Environment.GUID and is held in a static readonly field, because C# permits no const of type
 * Guid. DataList also nests a Constants class that repeats every one of its 101 keys as a const
 * string with the same name and identical text, for places that need a compile-time constant. The
 * classes hold no mutable state and need no call order; they depend only on Environment.GUID being
 * usable while their initializers run.
 */
namespace Pelvedor
{
	internal static partial class Environment
	{
		public static partial class PropertyDefinitions
		{
			/// <summary>
			/// DataList is not declared partial, so this block is all of it: 101 Guid fields plus
			/// the nested Constants class. Every field initializer runs during DataList's type
			/// initialization, and with no static constructor here the runtime may run them at any
			/// point before the first static field is read. If any Environment.GUID call threw
			/// there, the first access would raise TypeInitializationException, and every later
			/// access to DataList would throw again for the rest of the process. One bad entry
			/// therefore disables the whole list, not a single key.
			/// </summary>
			public static class DataList
			{
				/// <summary>
				/// Field names here match the members of Constants one for one and in the same
				/// order, so the two lists can be checked side by side. Nothing in the code ties a
				/// field to its const. When a key is added, renamed or removed, edit both places:
				/// the compiler will not notice if only one side changes or if the two texts drift
				/// apart.
				/// </summary>
				public static readonly System.Guid AllowFavorites = Environment.GUID("AFF1833B-3878-421E-9084-DC3989345150");
				/// <summary>
				/// PelveDorInternal sits second, outside the name order of the other fields, and
				/// this has no effect. Static initializers run in textual order, but none of them
				/// reads another field, so a new key can be inserted anywhere without changing any
				/// value.
				/// </summary>
				public static readonly System.Guid PelveDorInternal = Environment.GUID("56156B83-A805-4479-A808-956579D88000");
				public static readonly System.Guid Cal_DateField = Environment.GUID("4678C494-4399-494B-8925-EFB690385F45");
				public static readonly System.Guid Cal_EndDateField = Environment.GUID("D6BF4FE7-C444-42CE-92B5-D11282D5FFDC");
				public static readonly System.Guid Cal_EndTimeField = Environment.GUID("7B70398F-FB1D-4BF7-9854-D4FC8DE033D4");
				public static readonly System.Guid Cal_EventNameField = Environment.GUID("E6E76EDD-8710-47F7-8833-86748BB6EFE7");
				public static readonly System.Guid Cal_StartDateField = Environment.GUID("34001CE1-3093-460D-8578-EB86CA8792A3");
				public static readonly System.Guid Cal_StartTimeField = Environment.GUID("7A0AFDB5-1C37-4EDB-AF8B-42733AF57F79");
				public static readonly System.Guid CanSendMail = Environment.GUID("CEF8920A-B4D4-41D9-B3A5-416E6DDDCF5B");
				public static readonly System.Guid ChartType = Environment.GUID("51BA3125-DBC2-4FCE-AAA8-FFECF6EEDD44");
				public static readonly System.Guid Columns = Environment.GUID("4AEAE221-2E1F-40F2-B407-78031AF3E053");
				public static readonly System.Guid Coverflow_ImageField = Environment.GUID("ED462A3C-B2E9-4126-BC10-CAFC8283063E");
				public static readonly System.Guid Coverflow_TitleField = Environment.GUID("8ADCC27E-4187-4332-9877-00961D4F58E4");
				/// <summary>
				/// These DataProvider-prefixed keys belong to DataList, not to the DataProvider
				/// class further down. Code that needs them must go through DataList even though
				/// their names point at the other class.
				/// </summary>
				public static readonly System.Guid DataProviderId = Environment.GUID("E2AD8B3F-294B-4DB5-96A3-94457F4B3345");
				public static readonly System.Guid DataProviderKeyfield2 = Environment.GUID("368B2763-A641-436D-8DAC-19BBD9ABD8D5");
				public static readonly System.Guid DataProviderKeyfields = Environment.GUID("65851311-AF91-4CE8-B92E-5AB069A1A105");
				public static readonly System.Guid DataProviderTableId = Environment.GUID("EFC070F6-594C-47E4-B8FA-075B026D07F4");
				public static readonly System.Guid DataTableId = Environment.GUID("CC43EF90-378F-48F0-8B9A-39CE7EA45C9E");
				public static readonly System.Guid DefaultView = Environment.GUID("7A1E8C3A-35B7-4A5C-BD5C-5ADB2E861FC5");
				public static readonly System.Guid Desktop_Columns = Environment.GUID("72C2A21B-2251-4CE5-B711-A9E700339088");
				public static readonly System.Guid DesktopDetailView = Environment.GUID("A08A4A6E-1B8C-4753-AAEA-65DADC9DF88D");
				public static readonly System.Guid DetailTemplate = Environment.GUID("2249C754-4BC3-4FF7-A03B-8E835B6949B2");
				public static readonly System.Guid DirectionField = Environment.GUID("AFE5703B-09C5-414F-B124-A4387191E77A");
				public static readonly System.Guid DisableRelationalFilters = Environment.GUID("092ADD3A-2B44-CD27-7DDD-9AEE76F80329");
				public static readonly System.Guid DisplayCmsList = Environment.GUID("8B1516B0-E84B-4355-ACD5-F00BC692A170");
				public static readonly System.Guid DistinctField = Environment.GUID("FFA3E361-9EA8-1D0F-92D8-DA44B6D5478E");
				public static readonly System.Guid EmptyText = Environment.GUID("453BFAB6-164C-4864-8050-12482807F285");
				public static readonly System.Guid EnableFeaturedItems = Environment.GUID("E274F6D3-4EEA-B0D8-1D2C-44DFAF4AFDFD");
				public static readonly System.Guid End = Environment.GUID("A446235B-C012-4D0D-92C9-892C7123486F");
				public static readonly System.Guid EntityApplicationItemId = Environment.GUID("87617D53-D4FB-4606-9A85-5B088D6ACBEC");
				public static readonly System.Guid Featureditems = Environment.GUID("E98CAE74-815C-4DBC-C844-C3E37A82CC89");
				public static readonly System.Guid FeaturedItemsCount = Environment.GUID("3F08566C-22BC-1463-D813-F57C0184454F");
				public static readonly System.Guid FeaturedItemsFilter = Environment.GUID("74B7817E-CE5A-83F9-2AAB-F3E9CBD4597E");
				public static readonly System.Guid FeaturedItemsTemplate = Environment.GUID("2FDC1EC7-7EA0-9418-13F1-EE3107A544F7");
				/// <summary>
				/// FilterFields, FilterOperators and FilterValues are three independent Guids.
				/// Nothing in this class links them or requires that they be set or read together.
				/// </summary>
				public static readonly System.Guid FilterExpression = Environment.GUID("C6F2D496-C94E-4A89-9F4F-934F6E687A4D");
				public static readonly System.Guid FilterFields = Environment.GUID("B0631CB5-83E8-4592-B0E4-F037D8DEF1A7");
				public static readonly System.Guid FilterOperators = Environment.GUID("86FC0CFB-2DB4-4A9F-AFDE-FC10FE6B022E");
				public static readonly System.Guid Filters = Environment.GUID("887E6B20-15FE-4498-B0FB-2AA78A3DB586");
				public static readonly System.Guid FilterSource = Environment.GUID("51CF74C8-FD80-45C8-BBF7-FE87BD159370");
				public static readonly System.Guid FilterValues = Environment.GUID("BCFA4921-DFD1-4407-9333-48BA79CB8EE9");
				public static readonly System.Guid FooterTemplate = Environment.GUID("CDDD1177-56F7-4875-8534-99ACE7329407");
				public static readonly System.Guid Graph_MaxValue = Environment.GUID("70736B50-4830-8561-D142-B21FD0EFCAA3");
				public static readonly System.Guid Graph_MinValue = Environment.GUID("A5AF7B29-9E64-2512-D463-D97192B66496");
				public static readonly System.Guid GraphDataFieldOne = Environment.GUID("E0884948-D2B9-49EB-8A7A-DB7F024618CC");
				public static readonly System.Guid GraphLabelField = Environment.GUID("90D0F245-565F-4722-B86F-F332D60146F6");
				public static readonly System.Guid GroupAlphabetically = Environment.GUID("3A7D1DA8-2F33-427D-9ABE-85EAA969DAC3");
				public static readonly System.Guid GroupField = Environment.GUID("5136463F-C7E2-40F4-9D3F-86E2E192F369");
				public static readonly System.Guid HeaderField = Environment.GUID("F6F6C776-D7EA-4B4B-A5A3-AC1691F1EEC1");
				public static readonly System.Guid HeaderTemplate = Environment.GUID("64A3DEEB-A4C5-4B54-9642-A502C898844B");
				public static readonly System.Guid HintText = Environment.GUID("C8DD6238-743E-4915-9AA9-643A94BF64E3");
				public static readonly System.Guid IndexField = Environment.GUID("143D979B-384A-449A-A5B8-099632FCF240");
				/// <summary>
				/// Each Is...Enabled key is only an identifier. This file fixes neither the type
				/// nor the default of whatever value is stored under it; the code that reads the
				/// value decides both.
				/// </summary>
				public static readonly System.Guid IsCalendarViewEnabled = Environment.GUID("A584FB77-82F3-48CC-92EA-557F04993FE1");
				public static readonly System.Guid IsChartViewEnabled = Environment.GUID("2B2EED4A-90B8-4385-8978-1BF9E4C81206");
				public static readonly System.Guid IsChild = Environment.GUID("D428FEBA-4192-46AD-BB9B-585FD02E0813");
				public static readonly System.Guid IsCommentsEnabled = Environment.GUID("F4E34385-6CBD-47D9-9F64-3802CDCD43E0");
				public static readonly System.Guid IsCoverflowViewEnabled = Environment.GUID("2C0070AA-1EBA-4952-99A3-04D8F651E5AD");
				public static readonly System.Guid IsLikesEnabled = Environment.GUID("1174DEC2-4FB9-4706-9DEB-47296BA1FD6D");
				public static readonly System.Guid IsListViewEnabled = Environment.GUID("A52D2202-4CAC-46B0-8F93-EC111BCA15AC");
				public static readonly System.Guid IsMapViewEnabled = Environment.GUID("5983BD2D-7E42-45AF-8B63-DA9B8330AE5A");
				public static readonly System.Guid IsPhotoViewEnabled = Environment.GUID("FDA618FF-FF76-144D-8080-9614B89FC124");
				public static readonly System.Guid IsSearchable = Environment.GUID("90F7F6EC-579B-43C2-B96E-068034039998");
				public static readonly System.Guid IsSharingEnabled = Environment.GUID("78B28693-FF24-40B1-80F9-03457E849ED7");
				public static readonly System.Guid ItemTemplate = Environment.GUID("A769891B-3AFF-49D1-A138-990D208FA6B7");
				public static readonly System.Guid ItemTemplate_Tablet = Environment.GUID("619A07AC-36F7-420F-98AD-75BF2CB2716C");
				public static readonly System.Guid JavaScript_Hint = Environment.GUID("6F19A57B-E64D-408F-8CC6-2782216F313B");
				public static readonly System.Guid JavaScript_IsEnabled = Environment.GUID("16D83D2C-8EB6-4E67-8275-694A6A525092");
				public static readonly System.Guid JavaScript_Src = Environment.GUID("6CB84A98-B725-4FFB-A80F-7D73AB72B997");
				public static readonly System.Guid LastSave = Environment.GUID("0AF7954A-DBEF-8399-50F4-106C138115DC");
				public static readonly System.Guid LatitudeField = Environment.GUID("8B8830D4-6F5B-4965-9537-95F82D8CEFED");
				public static readonly System.Guid ListSource = Environment.GUID("8932B8F3-A26D-494A-8C6B-32483951ACAA");
				public static readonly System.Guid LongitudeField = Environment.GUID("393FDD8A-B22F-4E46-B400-8676DF8BE613");
				public static readonly System.Guid MailBody = Environment.GUID("EC84F0FA-2B6C-41A5-870B-93A70A4F66F2");
				public static readonly System.Guid MailSubject = Environment.GUID("899FD8B7-ACD4-4B3C-80BC-E9D0FD12051D");
				public static readonly System.Guid Map_ShowUserLocation = Environment.GUID("15F208D8-6CD6-4E02-B795-D2C63D2B38EC");
				public static readonly System.Guid Map_TitleField = Environment.GUID("D34D540E-9565-4B30-B919-41BA1996F30D");
				public static readonly System.Guid MaxItems = Environment.GUID("D1E0EAB6-7320-4445-95F2-C276E6B0EA8C");
				public static readonly System.Guid Overig = Environment.GUID("B1A531A6-FA4C-4751-B414-DCC676E7F79B");
				public static readonly System.Guid PhotoDescriptionField = Environment.GUID("D944E279-7C08-E69D-E7FE-1B67FB91C2FD");
				public static readonly System.Guid PhotoImageField = Environment.GUID("B66FC85A-8A86-EE53-65B5-AD204E5CE0A2");
				public static readonly System.Guid PhotoThumbField = Environment.GUID("DDFC900B-4397-B037-703C-3C95989A6E40");
				public static readonly System.Guid PhotoTitleField = Environment.GUID("97EB792C-3EB5-441F-B22A-96D7678D0CB1");
				public static readonly System.Guid PinField = Environment.GUID("BAC07751-0451-4765-94C3-43CC0A98CE35");
				public static readonly System.Guid RankFilter = Environment.GUID("36215587-8603-472E-8E84-DCB4FAA19C5B");
				public static readonly System.Guid SearchFields = Environment.GUID("E215117F-4899-4D2B-88B1-B4C8CD401368");
				public static readonly System.Guid SearchHint = Environment.GUID("A20A4794-ECD8-4F57-AD0B-C501E13F0F59");
				public static readonly System.Guid SearchLookupFields = Environment.GUID("33B94C1B-38F8-43A9-AABD-475BB9CAEFC5");
				public static readonly System.Guid ShareTemplate = Environment.GUID("43EABC67-2E6E-4B42-A6A2-3A541611BB16");
				public static readonly System.Guid ShowIndexer = Environment.GUID("6046AD11-6701-49CC-B2E3-6146592D2DC8");
				public static readonly System.Guid ShowRelations = Environment.GUID("765B0CE6-F3CA-406F-8371-F455624FB332");
				public static readonly System.Guid SkipListWithOneItem = Environment.GUID("4AADF625-477C-4CE0-8431-C416B3193F7E");
				public static readonly System.Guid SortFields = Environment.GUID("5424FBE0-CB1B-4B37-9164-9997EF73C62C");
				public static readonly System.Guid SummaryRows = Environment.GUID("0ADF8E1F-9E39-4AA1-BAF5-5748958953D0");
				public static readonly System.Guid TabletMode = Environment.GUID("51EFB69C-9AA6-4E73-E61A-FA00826CC296");
				public static readonly System.Guid TemplateLayout = Environment.GUID("B073BA3B-F11C-4BA8-8E10-7C0D9245E2D8");
				public static readonly System.Guid TempTemplate = Environment.GUID("BB8DC876-BCE2-4500-A398-4193AE8B1458");
				public static readonly System.Guid TopImage = Environment.GUID("3FC0196A-057F-4A22-BFB7-19A3ADB64985");
				public static readonly System.Guid Velden = Environment.GUID("178E0E22-3A34-4BE4-9ED5-486FAD825621");
				public static readonly System.Guid Views = Environment.GUID("D569A309-CAAA-4615-88F4-6E3977D23457");
				/// <summary>
				/// The lowercase first letter is part of the identifier. C# member names are
				/// case-sensitive, so DataList.weergave and Constants.weergave must be written
				/// exactly so, and a member spelled Weergave would be a separate field.
				/// </summary>
				public static readonly System.Guid weergave = Environment.GUID("3A3046A9-C82C-C162-6DC1-9DAD02CC926C");
				public static readonly System.Guid Zoeken = Environment.GUID("2F9C86E1-769E-41E7-9697-37EBA0CEBB15");
				/// <summary>
				/// ZoomLevel ends the Guid list, and Constants below ends with the same entry. Each
				/// list holds 101 entries, so comparing the counts is a quick check that they still
				/// line up.
				/// </summary>
				public static readonly System.Guid ZoomLevel = Environment.GUID("7979D68A-4BAB-45A2-B7C8-06579F47AEC2");
				/// <summary>
				/// Unlike the Guid fields, these are compile-time constants, so they can serve as
				/// attribute arguments, switch case labels and default parameter values, none of
				/// which accept a static readonly Guid. The compiler copies each literal into the
				/// code that uses it. Reading a Constants member therefore never starts DataList's
				/// type initialization, and code that uses only these strings keeps working even if
				/// the Guid initializers above fail.
				/// </summary>
				internal static class Constants
				{
					/// <summary>
					/// Each text is 36 characters of hyphenated hex, a form that Guid.Parse and new
					/// Guid(string) accept. Take care when comparing strings: Guid.ToString()
					/// writes lowercase hex, so a Guid's text reads like
					/// "aff1833b-3878-421e-9084-dc3989345150" and never equals this uppercase
					/// constant under an ordinal comparison. Parse the constant to a Guid first, or
					/// compare with StringComparison.OrdinalIgnoreCase.
					/// </summary>
					public const string AllowFavorites = "AFF1833B-3878-421E-9084-DC3989345150";
					public const string PelveDorInternal = "56156B83-A805-4479-A808-956579D88000";
					public const string Cal_DateField = "4678C494-4399-494B-8925-EFB690385F45";
					public const string Cal_EndDateField = "D6BF4FE7-C444-42CE-92B5-D11282D5FFDC";
					public const string Cal_EndTimeField = "7B70398F-FB1D-4BF7-9854-D4FC8DE033D4";
					public const string Cal_EventNameField = "E6E76EDD-8710-47F7-8833-86748BB6EFE7";
					public const string Cal_StartDateField = "34001CE1-3093-460D-8578-EB86CA8792A3";
					public const string Cal_StartTimeField = "7A0AFDB5-1C37-4EDB-AF8B-42733AF57F79";
					public const string CanSendMail = "CEF8920A-B4D4-41D9-B3A5-416E6DDDCF5B";
					public const string ChartType = "51BA3125-DBC2-4FCE-AAA8-FFECF6EEDD44";
					public const string Columns = "4AEAE221-2E1F-40F2-B407-78031AF3E053";
					public const string Coverflow_ImageField = "ED462A3C-B2E9-4126-BC10-CAFC8283063E";
					public const string Coverflow_TitleField = "8ADCC27E-4187-4332-9877-00961D4F58E4";
					public const string DataProviderId = "E2AD8B3F-294B-4DB5-96A3-94457F4B3345";
					public const string DataProviderKeyfield2 = "368B2763-A641-436D-8DAC-19BBD9ABD8D5";
					public const string DataProviderKeyfields = "65851311-AF91-4CE8-B92E-5AB069A1A105";
					public const string DataProviderTableId = "EFC070F6-594C-47E4-B8FA-075B026D07F4";
					public const string DataTableId = "CC43EF90-378F-48F0-8B9A-39CE7EA45C9E";
					public const string DefaultView = "7A1E8C3A-35B7-4A5C-BD5C-5ADB2E861FC5";
					public const string Desktop_Columns = "72C2A21B-2251-4CE5-B711-A9E700339088";
					public const string DesktopDetailView = "A08A4A6E-1B8C-4753-AAEA-65DADC9DF88D";
					public const string DetailTemplate = "2249C754-4BC3-4FF7-A03B-8E835B6949B2";
					public const string DirectionField = "AFE5703B-09C5-414F-B124-A4387191E77A";
					public const string DisableRelationalFilters = "092ADD3A-2B44-CD27-7DDD-9AEE76F80329";
					public const string DisplayCmsList = "8B1516B0-E84B-4355-ACD5-F00BC692A170";
					public const string DistinctField = "FFA3E361-9EA8-1D0F-92D8-DA44B6D5478E";
					public const string EmptyText = "453BFAB6-164C-4864-8050-12482807F285";
					public const string EnableFeaturedItems = "E274F6D3-4EEA-B0D8-1D2C-44DFAF4AFDFD";
					public const string End = "A446235B-C012-4D0D-92C9-892C7123486F";
					public const string EntityApplicationItemId = "87617D53-D4FB-4606-9A85-5B088D6ACBEC";
					public const string Featureditems = "E98CAE74-815C-4DBC-C844-C3E37A82CC89";
					public const string FeaturedItemsCount = "3F08566C-22BC-1463-D813-F57C0184454F";
					public const string FeaturedItemsFilter = "74B7817E-CE5A-83F9-2AAB-F3E9CBD4597E";
					public const string FeaturedItemsTemplate = "2FDC1EC7-7EA0-9418-13F1-EE3107A544F7";
					public const string FilterExpression = "C6F2D496-C94E-4A89-9F4F-934F6E687A4D";
					public const string FilterFields = "B0631CB5-83E8-4592-B0E4-F037D8DEF1A7";
					public const string FilterOperators = "86FC0CFB-2DB4-4A9F-AFDE-FC10FE6B022E";
					/// <summary>
					/// Because these are constants, a switch that uses two of them as case labels
					/// fails to compile if their texts are ever equal. That gives a compile-time
					/// duplicate check, but only for the keys placed in the same switch.
					/// </summary>
					public const string Filters = "887E6B20-15FE-4498-B0FB-2AA78A3DB586";
					public const string FilterSource = "51CF74C8-FD80-45C8-BBF7-FE87BD159370";
					public const string FilterValues = "BCFA4921-DFD1-4407-9333-48BA79CB8EE9";
					public const string FooterTemplate = "CDDD1177-56F7-4875-8534-99ACE7329407";
					public const string Graph_MaxValue = "70736B50-4830-8561-D142-B21FD0EFCAA3";
					public const string Graph_MinValue = "A5AF7B29-9E64-2512-D463-D97192B66496";
					public const string GraphDataFieldOne = "E0884948-D2B9-49EB-8A7A-DB7F024618CC";
					public const string GraphLabelField = "90D0F245-565F-4722-B86F-F332D60146F6";
					public const string GroupAlphabetically = "3A7D1DA8-2F33-427D-9ABE-85EAA969DAC3";
					public const string GroupField = "5136463F-C7E2-40F4-9D3F-86E2E192F369";
					public const string HeaderField = "F6F6C776-D7EA-4B4B-A5A3-AC1691F1EEC1";
					public const string HeaderTemplate = "64A3DEEB-A4C5-4B54-9642-A502C898844B";
					public const string HintText = "C8DD6238-743E-4915-9AA9-643A94BF64E3";
					public const string IndexField = "143D979B-384A-449A-A5B8-099632FCF240";
					public const string IsCalendarViewEnabled = "A584FB77-82F3-48CC-92EA-557F04993FE1";
					public const string IsChartViewEnabled = "2B2EED4A-90B8-4385-8978-1BF9E4C81206";
					public const string IsChild = "D428FEBA-4192-46AD-BB9B-585FD02E0813";
					public const string IsCommentsEnabled = "F4E34385-6CBD-47D9-9F64-3802CDCD43E0";
					public const string IsCoverflowViewEnabled = "2C0070AA-1EBA-4952-99A3-04D8F651E5AD";
					public const string IsLikesEnabled = "1174DEC2-4FB9-4706-9DEB-47296BA1FD6D";
					public const string IsListViewEnabled = "A52D2202-4CAC-46B0-8F93-EC111BCA15AC";
					public const string IsMapViewEnabled = "5983BD2D-7E42-45AF-8B63-DA9B8330AE5A";
					public const string IsPhotoViewEnabled = "FDA618FF-FF76-144D-8080-9614B89FC124";
					public const string IsSearchable = "90F7F6EC-579B-43C2-B96E-068034039998";
					public const string IsSharingEnabled = "78B28693-FF24-40B1-80F9-03457E849ED7";
					public const string ItemTemplate = "A769891B-3AFF-49D1-A138-990D208FA6B7";
					public const string ItemTemplate_Tablet = "619A07AC-36F7-420F-98AD-75BF2CB2716C";
					public const string JavaScript_Hint = "6F19A57B-E64D-408F-8CC6-2782216F313B";
					public const string JavaScript_IsEnabled = "16D83D2C-8EB6-4E67-8275-694A6A525092";
					public const string JavaScript_Src = "6CB84A98-B725-4FFB-A80F-7D73AB72B997";
					public const string LastSave = "0AF7954A-DBEF-8399-50F4-106C138115DC";
					public const string LatitudeField = "8B8830D4-6F5B-4965-9537-95F82D8CEFED";
					public const string ListSource = "8932B8F3-A26D-494A-8C6B-32483951ACAA";
					public const string LongitudeField = "393FDD8A-B22F-4E46-B400-8676DF8BE613";
					public const string MailBody = "EC84F0FA-2B6C-41A5-870B-93A70A4F66F2";
					public const string MailSubject = "899FD8B7-ACD4-4B3C-80BC-E9D0FD12051D";
					public const string Map_ShowUserLocation = "15F208D8-6CD6-4E02-B795-D2C63D2B38EC";
					public const string Map_TitleField = "D34D540E-9565-4B30-B919-41BA1996F30D";
					public const string MaxItems = "D1E0EAB6-7320-4445-95F2-C276E6B0EA8C";
					public const string Overig = "B1A531A6-FA4C-4751-B414-DCC676E7F79B";
					public const string PhotoDescriptionField = "D944E279-7C08-E69D-E7FE-1B67FB91C2FD";
					public const string PhotoImageField = "B66FC85A-8A86-EE53-65B5-AD204E5CE0A2";
					public const string PhotoThumbField = "DDFC900B-4397-B037-703C-3C95989A6E40";
					public const string PhotoTitleField = "97EB792C-3EB5-441F-B22A-96D7678D0CB1";
					public const string PinField = "BAC07751-0451-4765-94C3-43CC0A98CE35";
					public const string RankFilter = "36215587-8603-472E-8E84-DCB4FAA19C5B";
					public const string SearchFields = "E215117F-4899-4D2B-88B1-B4C8CD401368";
					public const string SearchHint = "A20A4794-ECD8-4F57-AD0B-C501E13F0F59";
					public const string SearchLookupFields = "33B94C1B-38F8-43A9-AABD-475BB9CAEFC5";
					public const string ShareTemplate = "43EABC67-2E6E-4B42-A6A2-3A541611BB16";
					public const string ShowIndexer = "6046AD11-6701-49CC-B2E3-6146592D2DC8";
					public const string ShowRelations = "765B0CE6-F3CA-406F-8371-F455624FB332";
					public const string SkipListWithOneItem = "4AADF625-477C-4CE0-8431-C416B3193F7E";
					public const string SortFields = "5424FBE0-CB1B-4B37-9164-9997EF73C62C";
					public const string SummaryRows = "0ADF8E1F-9E39-4AA1-BAF5-5748958953D0";
					public const string TabletMode = "51EFB69C-9AA6-4E73-E61A-FA00826CC296";
					public const string TemplateLayout = "B073BA3B-F11C-4BA8-8E10-7C0D9245E2D8";
					public const string TempTemplate = "BB8DC876-BCE2-4500-A398-4193AE8B1458";
					public const string TopImage = "3FC0196A-057F-4A22-BFB7-19A3ADB64985";
					public const string Velden = "178E0E22-3A34-4BE4-9ED5-486FAD825621";
					public const string Views = "D569A309-CAAA-4615-88F4-6E3977D23457";
					public const string weergave = "3A3046A9-C82C-C162-6DC1-9DAD02CC926C";
					public const string Zoeken = "2F9C86E1-769E-41E7-9697-37EBA0CEBB15";
					/// <summary>
					/// A test of the form Guid.Parse(Constants.ZoomLevel) == DataList.ZoomLevel,
					/// repeated for each of the 101 pairs, would catch texts that have drifted
					/// apart. Guid equality compares the 128-bit value, so letter case in the text
					/// does not affect the result.
					/// </summary>
					public const string ZoomLevel = "7979D68A-4BAB-45A2-B7C8-06579F47AEC2";
				}
			}
			public static partial class DataProvider
			{
				/// <summary>
				/// These 41 keys follow the same pattern as DataList: each is a static readonly
				/// Guid built by Environment.GUID. They are initialized by DataProvider's own type
				/// initializer, which is separate from DataList's, so a throwing initializer in
				/// DataList does not by itself make this class unusable, and the reverse also
				/// holds.
				/// </summary>
				public static readonly System.Guid AccessToken = Environment.GUID("0F704333-4461-4EB2-92B7-0B459C95AAA7");
				public static readonly System.Guid AuthenticationRequired = Environment.GUID("93BD57BE-24BB-42B5-9447-A7EA0FA4CFAD");
				public static readonly System.Guid Category = Environment.GUID("BD811B8F-9515-4E10-ABA0-12BB207557EC");
				public static readonly System.Guid Company = Environment.GUID("21ED1579-A4E0-42F7-8B54-058650DAF226");
				public static readonly System.Guid CreateNewDeployment = Environment.GUID("245C38B1-B579-4ABB-AC5A-C56224FBC8FA");
				public static readonly System.Guid Culture = Environment.GUID("90E43B22-881B-46D2-951A-D6E737FF3F09");
				public static readonly System.Guid Data = Environment.GUID("D79887C9-DAA1-48C5-8D33-D0D12FA0EFC1");
				public static readonly System.Guid Description = Environment.GUID("0EFA45FC-9B74-4440-9CFD-7CC2041F08E2");
				public static readonly System.Guid DisableCaching = Environment.GUID("A0B02526-5759-9BD2-1013-282D7FDB0719");
				public static readonly System.Guid Document = Environment.GUID("136B970F-4D9D-417F-BB2B-5BFF9E3F0C30");
				public static readonly System.Guid DocumentationUrl = Environment.GUID("564A9D3D-442B-42FC-B704-3E8DC15E95C1");
				public static readonly System.Guid DocumentId = Environment.GUID("640CB94B-42C1-4A8B-9DF9-97E52A2E2053");
				/// <summary>
				/// Inside DataProvider, a simple name in an expression finds these fields before
				/// any imported type. Path.Combine(...) written in this class would look for
				/// Combine on the Guid field Path and fail to compile. The same applies to
				/// Encoding, Version and Type, so framework types with those names must be fully
				/// qualified in code added to this class; typeof(Type) is unaffected because fields
				/// are not considered where a type name is expected.
				/// </summary>
				public static readonly System.Guid Encoding = Environment.GUID("EE99A853-95D1-4290-9E4E-82386F79D67C");
				public static readonly System.Guid InputParameters = Environment.GUID("56055273-EDC1-4BD2-B39F-FC4772BD193D");
				public static readonly System.Guid InputDefinition = Environment.GUID("9ECF257D-B998-4BB6-A1F3-9F8DAF725F91");
				public static readonly System.Guid InstanceUrl = Environment.GUID("452479F4-EA3C-4CB6-A443-D86E487CC6AC");
				public static readonly System.Guid IsPelveDor = Environment.GUID("F4889D86-0C9F-418D-A538-E61A2DDE5295");
				public static readonly System.Guid IsDemoData = Environment.GUID("23151BA4-A1B3-4417-4353-4B742D048CA2");
				public static readonly System.Guid IsEnterprise = Environment.GUID("F3787EAE-E1B7-4600-B2C8-317E4B09A805");
				public static readonly System.Guid IsExcelFirstRowAsColumnNames = Environment.GUID("4DD007C8-7909-4B13-B1F7-D29BD8FAA647");
				public static readonly System.Guid IsLive = Environment.GUID("AEBF2398-D406-4964-9BF2-59FCA9A31379");
				public static readonly System.Guid IsSystem = Environment.GUID("C784D2EA-E080-4779-90A4-8A24BBB44AD3");
				public static readonly System.Guid LastUpdate = Environment.GUID("DA5C4FA1-98E7-49BB-B0DB-06A2EB97D6C6");
				public static readonly System.Guid LayoutDefinition = Environment.GUID("62D1E74E-41D4-465B-9AF9-DD5FBB412E69");
				public static readonly System.Guid MappingDefinition = Environment.GUID("C4170EAA-0075-48A5-A788-80BA21D7FDAE");
				public static readonly System.Guid Md5Hash = Environment.GUID("28E0EACB-1A00-47CF-91AA-AB0F5DB4889C");
				public static readonly System.Guid Method = Environment.GUID("37DE1501-C9D9-45AF-ADBC-95841F9B369D");
				public static readonly System.Guid NextUpdate = Environment.GUID("154C591E-97DA-4594-8BB5-DACBAB247CC8");
				public static readonly System.Guid OuputParameters = Environment.GUID("EC05C0B2-D213-4C58-A6C9-F7D90FCDF556");
				public static readonly System.Guid OutputDefinition = Environment.GUID("B144D06D-4A71-4850-9C40-6A7A0357146A");
				public static readonly System.Guid Path = Environment.GUID("39D9B0C1-D26B-498E-BE4C-A3E7EAB5C38F");
				public static readonly System.Guid Protocol = Environment.GUID("D568A9C6-B065-4490-96E3-A8DFC7DB34D5");
				public static readonly System.Guid ReferencedDataProviderId = Environment.GUID("617DF15B-1CFC-46FF-8A0A-708D8F43CBA7");
				public static readonly System.Guid RefreshToken = Environment.GUID("4BB226F7-6654-46BE-BCC7-C915185FBE2B");
				public static readonly System.Guid ServiceProviderApplicationItemId = Environment.GUID("CD4A59E1-2B97-4C85-BD9F-70CCBE102161");
				public static readonly System.Guid Tag = Environment.GUID("B3CD5768-A6F9-48F8-B28E-466BF6774BDB");
				public static readonly System.Guid Type = Environment.GUID("71C44697-C6BD-4D30-9081-D0E38E49CDEE");
				public static readonly System.Guid UpdateAfter = Environment.GUID("E0A03BFD-490C-4D5B-B3E1-A406F9D9AEC1");
				public static readonly System.Guid Url = Environment.GUID("8CF3FB86-8DC3-4B65-ADA7-D5D4EB5CD50F");
				public static readonly System.Guid Version = Environment.GUID("3E4FB44F-5E18-472A-91B9-B82DC7D5C94B");
				/// <summary>
				/// WadlReference is the last key of this class. Since these keys are static
				/// readonly and not const, a switch on a Guid cannot use them as case labels.
				/// Compare with == instead, or use a pattern with a when guard such as case var g
				/// when g == DataProvider.Url.
				/// </summary>
				public static readonly System.Guid WadlReference = Environment.GUID("873E76E3-CAE4-46E5-8DBB-8E4F2236B96E");
			}
		}
	}
}
