/*
 * Gathers string constants, each a GUID written as text, under
 * Environment.PropertyDefinitions.Constants, so code in this assembly can name a property
 * definition by an identifier instead of repeating the literal. The classes hold no state and no
 * methods. Because the members are const, the compiler copies each value into every place that
 * uses it, so they can serve as switch case labels and attribute arguments. Several names hold the
 * same value and select the same definition. Inside the Pelvedor namespace the bare name
 * Environment binds to this class rather than System.Environment, so framework calls made from
 * here must name System.Environment in full.
 */
namespace Pelvedor
{
    internal static partial class Environment
    {
        public static partial class PropertyDefinitions
        {
            #region Nested Types

            /// <summary>
            /// Property definitions as constant's
            /// </summary>
            public static class Constants
            {
                /// <summary>
                /// Constants is declared public, but it sits inside the internal Environment class,
                /// so its members can only be reached from this assembly or one granted access to
                /// its internals. Ordinal string equality is case-sensitive, and Guid.ToString()
                /// writes lowercase hex. So Guid.Parse(HtmlQRCode).ToString() does not equal
                /// HtmlQRCode under ==, although both name the same GUID. Comparing parsed Guid
                /// values, or comparing with StringComparison.OrdinalIgnoreCase, matches either
                /// form.
                /// </summary>
                public const string HtmlQRCode = "6C0E7187-4764-425B-934E-C25F7D9BC1C3";

                public const string QRCode = "292A102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// This value is in lowercase hex, while the two lines above are uppercase. An ==
                /// test against an uppercase copy of the same GUID returns false, so a lookup keyed
                /// by these strings has to normalise case or parse to Guid before it compares.
                /// </summary>
                public const string QRCodeFilterField = "d8ccda2c-18a7-49c9-8bf7-2a1b12c660e7";

                /// <summary>
                /// Because these are const rather than static readonly, a changed value reaches
                /// only code that is recompiled. A copy of the literal kept outside the build, such
                /// as in stored data, is not updated and stops matching.
                /// </summary>
                public const string KlantUrl = "EC2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string KlantLogo = "ED2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string Tagline = "0A0C0085-567A-45C6-9F34-654C9F9E63E7";

                public const string Caption = "ED2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string MenuWeergave = "332A102E-FBD6-E111-BE16-00155D130A1E";

                public const string MenuStylingWeergave = "7E915F84-FF61-40AC-ADB2-939DEC631AA5";

                public const string MenuStylingAppType = "A52A102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// The names that begin with Application form the largest run in the class. Their
                /// casing varies, as in Applicationflurryanalytics and Applicationgoogleanalytics,
                /// and each identifier must be referenced exactly as written. Renaming one breaks
                /// every use by name, even though the value it stands for does not change.
                /// </summary>
                public const string ApplicationStoreUpdateNeeded = "A962C073-6307-44BA-8BD2-EF65D13EF7F3";

                public const string ApplicationAppType = "087C7C53-070B-4DEA-A985-8A68CA066568";

                /// <summary>
                /// Holds the same string as ApplicationWhitelabelFriendlyName further down, so code
                /// that reads a property through either name reaches the same definition. Since
                /// both are const and equal, they cannot both be case labels in one switch
                /// statement. The compiler rejects the second as a duplicate label.
                /// </summary>
                public const string ApplicationResellerFriendlyname = "642B6329-5032-4152-B4B4-B854B2328D44";

                public const string ApplicationResellerId = "D45BE571-4320-448A-AB3E-2E274F300358";

                public const string ApplicationAllowDownloadFromAppsite = "98F9C9BB-07D3-4787-9085-27FAC03F1F8A";

                public const string ApplicationAndroidFlurryanalytics = "733F8D72-3504-455D-AA6B-386A2C4CED87";

                public const string ApplicationAnimatingSplashScreen = "B5B2BD5B-9EC4-4A4A-8487-496BBDB9CFD2";

                public const string ApplicationAppCategory = "0C6FC120-CDE6-4EF3-AABA-E3B2E876B217";

                public const string ApplicationApplicationStatus = "100A9433-89EB-4737-8AE7-C59F1DDBDA55";

                public const string ApplicationApplicationStatusAmazon = "291530C5-4D3C-4C42-A737-C892660E81C5";

                public const string ApplicationApplicationStatusApple = "42C0F7BD-8095-497D-AA5F-72718F8F8675";

                public const string ApplicationApplicationStatusGoogle = "670FF846-A312-4664-86C2-37275B3EDCBC";

                public const string ApplicationApplicationStatusWindowsPhone = "BFAF1AC4-DA4D-4FA6-AE3E-47BCF3B0C50F";

                /// <summary>
                /// Same value as AppSiteDownloadPassword, which stands outside the Application run.
                /// Either name selects the same definition, and keeping the two literals identical
                /// keeps them interchangeable.
                /// </summary>
                public const string ApplicationAppSiteDownloadPassword = "5EB61BBC-337D-4577-B2AA-93154A53BE2E";

                public const string ApplicationBuildIOS8 = "2EEF4FB1-5EF0-4E05-B195-416B50481F3D";

                public const string ApplicationCurrencySelector = "3633B01D-123E-447E-8EAE-8497B3D96A16";

                public const string ApplicationDefaultLanguage = "CF5700BD-1245-4FA8-92B9-3820EEDF9CCA";

                public const string ApplicationDisplayGroupEnd = "4F20F01B-5393-448A-B358-4A3421A93170";

                public const string ApplicationEnableiPad = "D3265BFF-ED9C-4CA0-A369-EF71F92C656F";

                public const string ApplicationFacebookAppId = "8DE9542E-464E-C619-E36C-1392643E2C19";

                public const string ApplicationFacebookAppSecret = "2BBE781A-272A-2BAF-115C-782A1974FDC9";

                public const string Applicationflurryanalytics = "89B1ED16-E666-4721-89FB-C19101AB27F9";

                public const string Applicationgoogleanalytics = "0E2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string ApplicationGoogleApiKey = "A9EE2152-88BD-40E5-BE78-A2178252155C";

                public const string ApplicationGooglePlusClientKey = "E0D45680-C2C4-4E8A-86D0-430DE60D51DC";

                public const string ApplicationGooglePlusClientSecret = "30EE6A9A-B38A-405C-A3F9-20A594E6661C";

                public const string ApplicationiPadSplashLandscape = "B57A7589-5644-4B00-9E1E-99586DCCE27D";

                public const string ApplicationiPadSplashPortrait = "BDE45BF8-A416-41F6-AE64-A2F7350B1D86";

                public const string ApplicationIsAnalyticsEnabled = "746C8F0F-E517-4D96-8160-9C706A0561AB";

                public const string ApplicationIsLogsEnabled = "784C0BD3-FF72-432A-8D0B-1ED7D6DE4E71";

                public const string ApplicationIsUserLoginEnabled = "EAE373A6-BC4E-4248-95A0-49623E10A794";

                public const string ApplicationIsUserLoginRequired = "DF78BDC1-BA6E-41AC-BB74-3302823E77D0";

                public const string ApplicationLanguages = "8E3B37D8-D254-4793-830D-79295097B5A4";

                public const string ApplicationLinkedInClientKey = "E465AB5B-DD07-44CE-846A-95A774DACC4A";

                public const string ApplicationLinkedInClientSecret = "CA9F5583-E700-4548-975F-F5D27E9FE7A2";

                public const string ApplicationLoginDescription = "919D3955-47CC-46EB-B4B5-59BA023BAD47";

                public const string ApplicationLoginProviders = "618BC3C0-F103-486A-AF9C-74427FC39495";

                public const string ApplicationMakeAppsite = "1082CD19-0CF8-4504-90D4-6083A4030A0D";

                public const string ApplicationOpenAllUrlsInExternalBrowser = "B112D8BE-E6E2-4FB8-9150-23B2C309B822";

                public const string ApplicationOriginalApplicationId = "312B102E-FBD6-E111-BE16-00155D130A1E";

                public const string ApplicationPushLogsInterval = "245597EE-6D0E-472C-B0E8-6D5EC448C075";

                public const string ApplicationRegisterUpgradeCode = "71E632B0-8B5D-17A1-CFC8-F9A5B57CC3D8";

                public const string ApplicationSplashscreen = "2D2B102E-FBD6-E111-BE16-00155D130A1E";

                public const string ApplicationSplashscreenIPhone5 = "14DAFC73-5164-4F96-B1A9-BCD9E9E44954";

                public const string ApplicationSplashscreenIPhone6 = "0DE6CAF3-67A9-406A-9407-F3EE99E12DE9";

                public const string ApplicationSplashscreenIPhone6Plus = "87547C5C-D1F1-43EC-947A-43F4B0521C56";

                public const string ApplicationStoreAppInApplicationStore = "576B64D7-E939-4153-87FF-AAA066DCA524";

                public const string ApplicationTwitterAccessToken = "83BC075E-B277-4557-AB2F-180126473331";

                public const string ApplicationTwitterAccessTokenSecret = "11B0B296-5D74-4E2D-AA76-7E1811C0FBBB";

                public const string ApplicationTwitterConsumerKey = "8615B84F-DBCC-4483-8CA9-D33A506DD7DB";

                public const string ApplicationTwitterConsumerKeySecret = "666160DD-0131-4B6A-B5F9-9F967108AFE0";

                public const string ApplicationUpdateCheckInterval = "E83263D8-B65D-43C0-91B0-34760D9BCF9D";

                public const string ApplicationUstreamDevKey = "74A56290-6F6E-47A6-86FC-4C1C7ECC0260";

                /// <summary>
                /// Shares its value with ApplicationResellerFriendlyname. Editing one literal
                /// without the other would split two names that now resolve to the same definition.
                /// </summary>
                public const string ApplicationWhitelabelFriendlyName = "642B6329-5032-4152-B4B4-B854B2328D44";

                public const string ApplicationWP8FlurryAnalytics = "FFE099BE-4770-4B43-B7D4-E3AD20412089";

                /// <summary>
                /// Equal to ApplicationAppSiteDownloadPassword. As with every alias here, the two
                /// constants stay equal only as long as both literals are edited together.
                /// </summary>
                public const string AppSiteDownloadPassword = "5EB61BBC-337D-4577-B2AA-93154A53BE2E";

                /// <summary>
                /// The AppInfo entries and InfoText are plain uppercase GUID strings with values
                /// distinct from each other, so each name selects its own definition.
                /// </summary>
                public const string AppInfoSupportEmail = "4B2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string AppInfoSupportEmailSubject = "522A102E-FBD6-E111-BE16-00155D130A1E";

                public const string AppInfoSupportEmailText = "532A102E-FBD6-E111-BE16-00155D130A1E";

                public const string AppInfoEmailSubject = "4F2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string AppInfoEmailMessage = "4E2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string AppInfoFacebookShareUrl = "502A102E-FBD6-E111-BE16-00155D130A1E";

                public const string AppInfoTwitterMessage = "4C2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string InfoText = "5B2A102E-FBD6-E111-BE16-00155D130A1E";

                public const string CustomApplicationId = "EDF6DD10-0FED-4232-8447-EAE2EE742440";

                public const string CustomProperties = "43AC0DFA-87E7-47E6-9625-52D42BE619BB";

                /// <summary>
                /// Its value differs from BlueAppMinimumRuntimeVersion on the next line, so the two
                /// similar names select different definitions.
                /// </summary>
                public const string BlueMinimumRuntimeVersion = "F730D78A-29A0-4539-8DBB-6A68F801E0A1";

                /// <summary>
                /// Same value as CustomAppMinimumRuntimeVersion further down. A switch over
                /// property ids can carry only one of the two as a case label.
                /// </summary>
                public const string BlueAppMinimumRuntimeVersion = "1C239FEA-F673-461A-A2F9-54D424E7EB82";

                /// <summary>
                /// The Styling run mixes hex cases. StylingBackgroundImage2,
                /// StylingSelectionTextColor, StylingIconColor, StylingIconSelectedColor and
                /// StylingCellSelectionColor are lowercase, and the rest are uppercase. A lookup
                /// that compares case-sensitively would treat the two groups differently.
                /// </summary>
                public const string StylingTextColor = "CD72C6D2-DC5B-44CA-9AFC-F3238CFB34A1";

                public const string StylingSecondTextColor = "87D6E253-B81B-4A09-A680-781C6D54B0FA";

                public const string StylingThirdTextColor = "D4F247C5-BB46-4830-ADEA-44F7F77523A4";

                public const string StylingHeaderTextColor = "D3F85689-4D3C-4995-8C28-912BC27EA8F5";

                public const string StylingBackgroundColor = "52F71850-B2C0-4131-896E-680483972B14";

                public const string StylingBackgroundImage2 = "447658f5-7f5f-45fd-9d33-3f1c29f3c987";

                public const string StylingNavigationBarColor = "C1C1132B-F2ED-4BA7-8B03-FA4A5DFF1FBF";

                public const string StylingCellBackgroundColor = "0CF6CDE7-C7BF-461E-8158-E8F13B3F9358";

                public const string StylingCellAlternatingBackgroundColor = "47F2DF79-5EB0-472A-B510-CA44F13F6DD3";

                public const string StylingCellSeperatorColor = "02C679F1-C853-4B1B-8261-985383F9A6FF";

                public const string StylingControlBackgroundColor = "95085898-4A3C-4EA6-8E95-17899A919274";

                public const string StylingSelectionColor = "95085898-4A3C-4EA6-8E95-17899A919274";

                public const string StylingControlTextColor = "75230E39-D550-4920-B7A7-5C1AE434399D";

                public const string StylingSelectionTextColor = "bef46ba5-2f8d-4f7a-a4a0-7515f1bb5425";

                public const string StylingSkinAppId = "5AD1A679-22A7-4730-9F9A-0757A1BFD897";

                public const string StylingIconColor = "84b48070-e972-db6f-26c2-5c933bb945a8";

                public const string StylingIconSelectedColor = "486e2b79-7644-4b65-80b5-0ad416e685e2";

                public const string StylingCellSelectionColor = "0bfdc29d-f9a7-323d-2c80-880f758fc2f5";

                public const string StylingColorScheme = "8CDE8981-180F-45C9-895F-06839710732D";

                /// <summary>
                /// The first four ShopManual values are lowercase and the later ones uppercase. The
                /// same comparison rule applies: parse to Guid or ignore case when matching them
                /// against text from elsewhere.
                /// </summary>
                public const string ShopManualShippingFirstItemCost = "ada732a8-df95-6afb-12c6-3ad53a792ed6";

                public const string ShopManualShippingAdditinalItemCost = "dccd1eeb-edfd-e412-2763-e62d793e920f";

                public const string ShopManualSendNotificationFrom = "6b1a177c-51db-0e0d-3266-0c2341368974";

                public const string ShopManualSendNotificationTo = "897137f6-5cc3-bad3-d1fe-f112db6d6409";

                public const string ShopManualChargeTaxes = "802E452F-0609-AFE0-735F-D7E6123EB341";

                public const string ShopManualPayPalMerchantEmail = "9C3857A5-07C7-0718-D18B-BC32CCC3A5E3";

                public const string ShopManualMollieApiKey = "7E595E75-E55C-1339-3E59-F995047B9FDA";

                public const string ShopManualPagSeguroProvider = "95AE322F-5517-4425-AB73-A521688BE55C";

                public const string ShopManualCalculateTaxOverShipping = "01C3C6D1-4AE8-43EE-AD22-65CDBE9E0A44";

                public const string ShopManualOrderNumberPrefix = "CFBB7392-9C37-4D59-AF13-070CF9A28BEE";

                public const string ShopManualOrderNumberStart = "A2F9B0AB-29FB-436F-99B7-F8583CB53AB9";

                public const string ShopManualTaxPercent = "D99D22A9-EE49-4780-BF15-96405E023080";

                public const string ShopManualPricesInclTax = "8BE671E3-43B6-4E37-A434-AC8618169247";

                /// <summary>
                /// Lowercase, like the two MenuCard values that follow. The TableId and Id values
                /// elsewhere in the class are mostly uppercase.
                /// </summary>
                public const string StoreFrontCategory = "7ed804eb-f308-24b1-f800-8a0c38e8db4c";

                public const string MenuCardSinglePlatformId = "318c911a-fad2-4646-b4c0-4a075784ca09";

                public const string MenuCardLocuId = "554784c2-3221-4d3b-97a4-6b6cfa8bab3f";

                /// <summary>
                /// The ToevoegenDisplayTab constants each hold a distinct value. Their names are
                /// kept exactly as written.
                /// </summary>
                public const string VideoNewToevoegenDisplayTab = "846D34E9-41CA-4121-9916-C17E98AAE5E2";

                public const string MuziekToevoegenDisplayTab = "352B102E-FBD6-E111-BE16-00155D130A1E";

                public const string EventsToevoegenDisplayTab = "322B102E-FBD6-E111-BE16-00155D130A1E";

                public const string DiscografieToevoegenDisplayTab = "102B102E-FBD6-E111-BE16-00155D130A1E";

                public const string Foto2ToevoegenDisplayTab = "022B102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// Same value as DataListEntityApplicationItemId. The Datalijst and Datalist names
                /// here repeat several DataList values below, so each of these is an alias, not a
                /// separate definition.
                /// </summary>
                public const string DatalijstEntityApplicationItemId = "87617D53-D4FB-4606-9A85-5B088D6ACBEC";

                /// <summary>
                /// Equal to DataListDataProviderKeyfields. DatalistProviderKeyField2 on the next
                /// line has its own value with no alias.
                /// </summary>
                public const string DatalistProviderKeyField = "65851311-AF91-4CE8-B92E-5AB069A1A105";

                public const string DatalistProviderKeyField2 = "368B2763-A641-436D-8DAC-19BBD9ABD8D5";

                /// <summary>
                /// Equal to DataListPinField, so a marker field and a pin field read through these
                /// two names are the same definition.
                /// </summary>
                public const string DatalistMapMarkerField = "BAC07751-0451-4765-94C3-43CC0A98CE35";

                /// <summary>
                /// Equal to DataListLatitudeField. The longitude constant on the next line pairs in
                /// the same way with DataListLongitudeField.
                /// </summary>
                public const string DatalistMapLatitudeField = "8B8830D4-6F5B-4965-9537-95F82D8CEFED";

                /// <summary>
                /// Equal to DataListLongitudeField.
                /// </summary>
                public const string DatalistMapLongitudeField = "393FDD8A-B22F-4E46-B400-8676DF8BE613";

                /// <summary>
                /// Equal to DataListCoverflow_ImageField. DataListCoverflow_TitleField has no
                /// alias.
                /// </summary>
                public const string DatalistCoverflowImageField = "ED462A3C-B2E9-4126-BC10-CAFC8283063E";

                /// <summary>
                /// Equal to DataListJavaScript_IsEnabled.
                /// </summary>
                public const string DatalistIsJavascriptViewEnabled = "16D83D2C-8EB6-4E67-8275-694A6A525092";

                /// <summary>
                /// Equal to DataListJavaScript_Src. DataListJavaScript_Hint has its own value.
                /// </summary>
                public const string DatalistJavascriptSource = "6CB84A98-B725-4FFB-A80F-7D73AB72B997";

                public const string DataListCommentsProvider = "8D29C3FC-C5B6-427F-9FDD-1A72FB0200F2";

                public const string DataListAllowFavorites = "AFF1833B-3878-421E-9084-DC3989345150";

                public const string DataListPelveDorInternal = "56156B83-A805-4479-A808-956579D88000";

                public const string DataListCal_EndDateField = "D6BF4FE7-C444-42CE-92B5-D11282D5FFDC";

                public const string DataListCal_EndTimeField = "7B70398F-FB1D-4BF7-9854-D4FC8DE033D4";

                public const string DataListCal_EventNameField = "E6E76EDD-8710-47F7-8833-86748BB6EFE7";

                public const string DataListCal_StartDateField = "34001CE1-3093-460D-8578-EB86CA8792A3";

                public const string DataListCal_StartTimeField = "7A0AFDB5-1C37-4EDB-AF8B-42733AF57F79";

                public const string DataListCanSendMail = "CEF8920A-B4D4-41D9-B3A5-416E6DDDCF5B";

                public const string DataListChartType = "51BA3125-DBC2-4FCE-AAA8-FFECF6EEDD44";

                public const string DataListColumns = "4AEAE221-2E1F-40F2-B407-78031AF3E053";

                /// <summary>
                /// Alias of DatalistCoverflowImageField above. Only one of the two can label a case
                /// in a single switch.
                /// </summary>
                public const string DataListCoverflow_ImageField = "ED462A3C-B2E9-4126-BC10-CAFC8283063E";

                public const string DataListCoverflow_TitleField = "8ADCC27E-4187-4332-9877-00961D4F58E4";

                public const string DataListDataProviderId = "E2AD8B3F-294B-4DB5-96A3-94457F4B3345";

                /// <summary>
                /// Alias of DatalistProviderKeyField, and unrelated to DataListDataProviderId and
                /// DataListDataProviderTableId, which hold their own values.
                /// </summary>
                public const string DataListDataProviderKeyfields = "65851311-AF91-4CE8-B92E-5AB069A1A105";

                public const string DataListDataProviderTableId = "EFC070F6-594C-47E4-B8FA-075B026D07F4";

                public const string DataListDataTableId = "CC43EF90-378F-48F0-8B9A-39CE7EA45C9E";

                public const string DataListDefaultView = "7A1E8C3A-35B7-4A5C-BD5C-5ADB2E861FC5";

                public const string DataListDesktop_Columns = "72C2A21B-2251-4CE5-B711-A9E700339088";

                public const string DataListDesktopDetailView = "A08A4A6E-1B8C-4753-AAEA-65DADC9DF88D";

                public const string DataListDirectionField = "AFE5703B-09C5-414F-B124-A4387191E77A";

                public const string DataListEmptyText = "453BFAB6-164C-4864-8050-12482807F285";

                /// <summary>
                /// Holds a value distinct from DataListFeatureditems two lines below. The names
                /// differ only in wording, and each is a separate definition.
                /// </summary>
                public const string DataListEnableFeaturedItems = "E274F6D3-4EEA-B0D8-1D2C-44DFAF4AFDFD";

                /// <summary>
                /// Alias of DatalijstEntityApplicationItemId.
                /// </summary>
                public const string DataListEntityApplicationItemId = "87617D53-D4FB-4606-9A85-5B088D6ACBEC";

                public const string DataListFeatureditems = "E98CAE74-815C-4DBC-C844-C3E37A82CC89";

                public const string DataListFeaturedItemsCount = "3F08566C-22BC-1463-D813-F57C0184454F";

                public const string DataListFeaturedItemsFilter = "74B7817E-CE5A-83F9-2AAB-F3E9CBD4597E";

                public const string DataListFeaturedItemsTemplate = "2FDC1EC7-7EA0-9418-13F1-EE3107A544F7";

                public const string DataListFilterExpression = "C6F2D496-C94E-4A89-9F4F-934F6E687A4D";

                public const string DataListFilterFields = "B0631CB5-83E8-4592-B0E4-F037D8DEF1A7";

                public const string DataListFilterOperators = "86FC0CFB-2DB4-4A9F-AFDE-FC10FE6B022E";

                public const string DataListFilterValues = "BCFA4921-DFD1-4407-9333-48BA79CB8EE9";

                public const string DataListFooterTemplate = "CDDD1177-56F7-4875-8534-99ACE7329407";

                public const string DataListGraph_MaxValue = "70736B50-4830-8561-D142-B21FD0EFCAA3";

                public const string DataListGraph_MinValue = "A5AF7B29-9E64-2512-D463-D97192B66496";

                public const string DataListGraphDataFieldOne = "E0884948-D2B9-49EB-8A7A-DB7F024618CC";

                public const string DataListGraphLabelField = "90D0F245-565F-4722-B86F-F332D60146F6";

                public const string DataListGroupAlphabetically = "3A7D1DA8-2F33-427D-9ABE-85EAA969DAC3";

                public const string DataListHeaderField = "F6F6C776-D7EA-4B4B-A5A3-AC1691F1EEC1";

                public const string DataListHeaderTemplate = "64A3DEEB-A4C5-4B54-9642-A502C898844B";

                public const string DataListHintText = "C8DD6238-743E-4915-9AA9-643A94BF64E3";

                public const string DataListIsCalendarViewEnabled = "A584FB77-82F3-48CC-92EA-557F04993FE1";

                public const string DataListIsChartViewEnabled = "2B2EED4A-90B8-4385-8978-1BF9E4C81206";

                public const string DataListIsCommentsEnabled = "F4E34385-6CBD-47D9-9F64-3802CDCD43E0";

                public const string DataListIsCoverflowViewEnabled = "2C0070AA-1EBA-4952-99A3-04D8F651E5AD";

                public const string DataListIsLikesEnabled = "1174DEC2-4FB9-4706-9DEB-47296BA1FD6D";

                public const string DataListIsListViewEnabled = "A52D2202-4CAC-46B0-8F93-EC111BCA15AC";

                public const string DataListIsMapViewEnabled = "5983BD2D-7E42-45AF-8B63-DA9B8330AE5A";

                public const string DataListIsPhotoViewEnabled = "FDA618FF-FF76-144D-8080-9614B89FC124";

                public const string DataListItemTemplate = "A769891B-3AFF-49D1-A138-990D208FA6B7";

                public const string DataListItemTemplate_Tablet = "619A07AC-36F7-420F-98AD-75BF2CB2716C";

                public const string DataListJavaScript_Hint = "6F19A57B-E64D-408F-8CC6-2782216F313B";

                /// <summary>
                /// Alias of DatalistIsJavascriptViewEnabled. The next line is likewise an alias of
                /// DatalistJavascriptSource.
                /// </summary>
                public const string DataListJavaScript_IsEnabled = "16D83D2C-8EB6-4E67-8275-694A6A525092";

                public const string DataListJavaScript_Src = "6CB84A98-B725-4FFB-A80F-7D73AB72B997";

                /// <summary>
                /// Alias of DatalistMapLatitudeField. DataListLongitudeField below is an alias of
                /// DatalistMapLongitudeField.
                /// </summary>
                public const string DataListLatitudeField = "8B8830D4-6F5B-4965-9537-95F82D8CEFED";

                public const string DataListListSource = "8932B8F3-A26D-494A-8C6B-32483951ACAA";

                public const string DataListLongitudeField = "393FDD8A-B22F-4E46-B400-8676DF8BE613";

                public const string DataListMailBody = "EC84F0FA-2B6C-41A5-870B-93A70A4F66F2";

                public const string DataListMailSubject = "899FD8B7-ACD4-4B3C-80BC-E9D0FD12051D";

                public const string DataListMap_ShowUserLocation = "15F208D8-6CD6-4E02-B795-D2C63D2B38EC";

                public const string DataListMap_TitleField = "D34D540E-9565-4B30-B919-41BA1996F30D";

                public const string DataListOverig = "B1A531A6-FA4C-4751-B414-DCC676E7F79B";

                public const string DataListPhotoDescriptionField = "D944E279-7C08-E69D-E7FE-1B67FB91C2FD";

                public const string DataListPhotoImageField = "B66FC85A-8A86-EE53-65B5-AD204E5CE0A2";

                public const string DataListPhotoThumbField = "DDFC900B-4397-B037-703C-3C95989A6E40";

                /// <summary>
                /// Alias of DatalistMapMarkerField.
                /// </summary>
                public const string DataListPinField = "BAC07751-0451-4765-94C3-43CC0A98CE35";

                public const string DataListRankFilter = "36215587-8603-472E-8E84-DCB4FAA19C5B";

                public const string DataListSearchFields = "E215117F-4899-4D2B-88B1-B4C8CD401368";

                public const string DataListSearchHint = "A20A4794-ECD8-4F57-AD0B-C501E13F0F59";

                public const string DataListSearchLookupFields = "33B94C1B-38F8-43A9-AABD-475BB9CAEFC5";

                public const string DataListSkipListWithOneItem = "4AADF625-477C-4CE0-8431-C416B3193F7E";

                public const string DataListSortFields = "5424FBE0-CB1B-4B37-9164-9997EF73C62C";

                public const string DataListTabletMode = "51EFB69C-9AA6-4E73-E61A-FA00826CC296";

                public const string DataListTemplateLayout = "B073BA3B-F11C-4BA8-8E10-7C0D9245E2D8";

                public const string DataListTopImage = "3FC0196A-057F-4A22-BFB7-19A3ADB64985";

                public const string DataListZoeken = "2F9C86E1-769E-41E7-9697-37EBA0CEBB15";

                public const string DataListZoomLevel = "7979D68A-4BAB-45A2-B7C8-06579F47AEC2";

                /// <summary>
                /// Lowercase, while LookupFieldDataProviderTableId on the next line is uppercase. A
                /// case-sensitive comparison treats the two differently even though both are plain
                /// GUID text.
                /// </summary>
                public const string LookupFieldDataProviderId = "a5852d11-65a6-418c-ad89-75f5bd86a1b6";

                public const string LookupFieldDataProviderTableId = "E98B224D-8749-4BAE-A184-5B32B7BC6DA0";

                public const string LookupFieldValidationServiceId = "FC85C927-E443-6AF2-2201-B959BE8838F1";

                /// <summary>
                /// The LikeProvider names pair a provider with the field read from its result:
                /// UserHasLikedProvider with UserHasLikedProviderField, and NumberOfLikesProvider
                /// with NumberOfLikesProviderField. The values in each pair differ.
                /// </summary>
                public const string LikeProviderCompany = "51E87DBF-648A-4E82-A88C-D075907BB76E";

                public const string LikeProviderLikeProvider = "881AA1FC-7AAD-4B56-BC76-422818DF3B3B";

                public const string LikeProviderUnlikeProvider = "A263C6A9-36FE-438A-A9A9-AA4FDDADEE56";

                public const string LikeProviderUserHasLikedProvider = "49074044-27BD-462C-991D-AC44C6DCA78C";

                public const string LikeProviderUserHasLikedProviderField = "A0C20F5C-2F53-4406-97D3-DA604474F85A";

                public const string LikeProviderNumberOfLikesProvider = "9DF25F53-CB16-4DF6-B2E9-6DAB6098625F";

                public const string LikeProviderNumberOfLikesProviderField = "F561026D-76C5-41CA-B14F-A2358F8903A5";

                /// <summary>
                /// CommentProvider names follow the form provider, then Field or InputParameter.
                /// Each Field and InputParameter has a value distinct from its provider, so looking
                /// up a provider id never yields one of its fields.
                /// </summary>
                public const string CommentProviderCompany = "3C8C9D97-90C9-4DAF-98C1-F95BD1CD37A6";

                public const string CommentProviderCountCommentsProviderField = "D6980059-D172-4ACE-BBF7-75674F42B2CB";

                public const string CommentProviderCountCommentsProvider = "6A402E61-83E9-45D7-8E5E-84D8585EA8ED";

                public const string CommentProviderGetCommentsProvider = "0E439721-7B8B-406F-A8DF-B1D93FEBEF33";

                public const string CommentProviderGetCommentsProviderUserField = "3D4C4F64-E544-4474-8BFE-DD3E9CB9E2CB";

                public const string CommentProviderGetCommentsProviderMessageField = "010EBD9F-8F5C-47FC-8214-69F385098725";

                public const string CommentProviderGetCommentsProviderCreatedField = "2262335E-9620-46A7-A2E6-C6CFF907FEF8";

                public const string CommentProviderGetCommentsProviderCommentIdField = "0E307D69-EF39-4682-B289-85EDAC589E24";

                public const string CommentProviderPostCommentProvider = "24D26D03-C83B-4525-812C-FF53EAD7EDCA";

                public const string CommentProviderPostCommentProviderMessageInputParameter = "FAA95642-B048-4468-A889-ABCFBF969E37";

                public const string CommentProviderPutCommentProvider = "5C04AB03-A7FD-4310-B662-07A68BEF01CC";

                public const string CommentProviderPutCommentProviderCommentIdInputParameter = "E531DC76-485A-4474-A2BC-2056D557A5D2";

                public const string CommentProviderPutCommentProviderMessageInputParameter = "B2DE9B0F-9293-42BE-BC2B-201EB51AF050";

                public const string CommentProviderDeleteCommentProvider = "29BEA41C-8FDD-473E-AA19-7D2E725B0DF9";

                public const string CommentProviderDeleteCommentProviderCommentIdInputParameter = "A677A6D5-80C4-45D4-A88F-F6F6BDCC6D30";

                public const string CommentsKeyField = "46264F3A-E659-4787-A256-66530B51C7D2";

                /// <summary>
                /// The first two DataProvider definitions are lowercase and the next two are
                /// uppercase.
                /// </summary>
                public const string DataProviderOutputDefinition = "b144d06d-4a71-4850-9c40-6a7a0357146a";

                public const string DataProviderInputDefinition = "9ecf257d-b998-4bb6-a1f3-9f8daf725f91";

                public const string DataProviderLayoutDefinition = "62D1E74E-41D4-465B-9AF9-DD5FBB412E69";

                public const string DataProviderServiceProvider = "CD4A59E1-2B97-4C85-BD9F-70CCBE102161";

                public const string ServiceProviderInputDefinition = "0B2AB0A0-87C0-4F5F-9174-5B5AD54A0E2B";

                public const string ServiceProviderUsername = "22CF79EA-574B-47C8-B98C-A56AC674ECC8";

                public const string ServiceProviderPassword = "A7FEE9B8-B45C-40E0-BFDD-203FC4698E56";

                /// <summary>
                /// The Monetize entries form a grid: a key each for Apple, Android and Web, then a
                /// slot for each of those platforms under InMobi, AdMob and Amazon. Each cell has
                /// its own value.
                /// </summary>
                public const string MonetizeNetwork = "D1207A82-D766-41DD-BA73-5D65C8BFFB09";

                public const string MonetizeAppleKey = "7D492041-99D9-4E23-9BC7-DC9F33CE0A30";

                public const string MonetizeAndroidKey = "91F39850-5575-45B6-B886-B250D40B6CFA";

                public const string MonetizeWebKey = "6F69B47C-4451-4B24-B036-4B0E3AA23CBA";

                public const string MonetizeAppleSlotInMobi = "B0A13797-6AD0-4AC4-981F-BB917797E19E";

                public const string MonetizeAndroidSlotInMobi = "87EF7460-72E5-4342-A0E5-E51774A45967";

                public const string MonetizeWebSlotInMobi = "2FC23B78-7D1E-4154-86BB-F54AEA5035B4";

                public const string MonetizeAppleSlotAdMob = "EB0781AC-D284-4A8B-ACF4-C66001AAE955";

                public const string MonetizeAndroidSlotAdMob = "A4026F03-8C3B-446A-B08D-239F984EEFC1";

                public const string MonetizeWebSlotAdMob = "07909839-A641-4394-AE43-00910342C232";

                public const string MonetizeAppleSlotAmazon = "BDC6211F-4F61-43EC-8039-6F4BBB50343C";

                public const string MonetizeAndroidSlotAmazon = "3DB974FA-E449-4677-AF8D-559DC0D70591";

                public const string MonetizeWebSlotAmazon = "4EF83FAE-1881-433D-B959-6E16B11C1536";

                public const string CusomJsSrc = "7F5661C8-D630-43DE-88E5-D72D74621E92";

                public const string CustomJsProperties = "83F68A97-7245-4878-84B6-8200D70D042E";

                /// <summary>
                /// PDFFile and the two Form constants after it are lowercase.
                /// </summary>
                public const string PDFFile = "d7f6a398-6af7-11e2-bd02-00155d130a30";

                public const string FormFormbuilder = "28cdc16b-9e93-455f-bf00-bab3f6f0c388";

                public const string FormDataProviderId = "5483f575-2730-429f-80c8-e78c13761827";

                public const string IOSPhoneNumber = "75B7ED51-5A81-4B49-AF37-AB765823F231";

                /// <summary>
                /// The screenshot constants come in sets of four, numbered 1 to 4 per device or
                /// store. Within each set the four values differ, so the number in the name alone
                /// picks the definition.
                /// </summary>
                public const string IOSi4ScreenShot1 = "A02A102E-FBD6-E111-BE16-00155D130A1E";

                public const string IOSi4ScreenShot2 = "A12A102E-FBD6-E111-BE16-00155D130A1E";

                public const string IOSi4ScreenShot3 = "A22A102E-FBD6-E111-BE16-00155D130A1E";

                public const string IOSi4ScreenShot4 = "A32A102E-FBD6-E111-BE16-00155D130A1E";

                public const string IOSi5ScreenShot1 = "0E3DD3FB-C7FF-4898-91E9-72A9E539584C";

                public const string IOSi5ScreenShot2 = "C27526BB-B09C-4934-AC23-72C91B009F8B";

                public const string IOSi5ScreenShot3 = "ED843B1A-8001-44CB-8E97-4AA81C7871F3";

                public const string IOSi5ScreenShot4 = "8FBF1AF8-965D-4175-BCE1-6C9E749F4D9B";

                public const string IOSi6ScreenShot1 = "539F04C1-9A2D-4908-B0C6-6DEF0830D472";

                public const string IOSi6ScreenShot2 = "D05BCC5D-2BB5-4372-9F5F-DAD785F531E4";

                public const string IOSi6ScreenShot3 = "A5D9B910-426F-438C-8276-371A73467DD1";

                public const string IOSi6ScreenShot4 = "0AEF62AC-8DB2-4D41-9421-6784CD1DA930";

                public const string IOSi6PlusScreenShot1 = "FC062919-4AD8-492C-967D-745652D5ADF3";

                public const string IOSi6PlusScreenShot2 = "460FD7AB-96AC-4131-9DD9-738756CD01A4";

                public const string IOSi6PlusScreenShot3 = "93411F60-7854-4C1E-BC35-5E3563272A0C";

                public const string IOSi6PlusScreenShot4 = "B2C5F9B6-AA1B-4E83-BE7A-E1B37FED665E";

                public const string IOSixScreenShot1 = "082285DB-EC5F-482D-A8D7-48F2C8F6D017";

                public const string IOSixScreenShot2 = "1C714B0C-2DAD-41D9-8D46-07151684CFEB";

                public const string IOSixScreenShot3 = "03F8E1F3-8893-4FC4-B5F8-EB44E4285FE0";

                public const string IOSixScreenShot4 = "73DF96F8-DEDF-424C-886C-0BC2372ABE8F";

                public const string IOSiPadScreenShot1 = "8C4F0FEA-4EBB-462D-975A-B925404F08FB";

                public const string IOSiPadScreenShot2 = "6E94B70A-6CE1-4832-B781-989B99749066";

                public const string IOSiPadScreenShot3 = "2283675A-D340-442B-9462-E3DA8B2C81E0";

                public const string IOSiPadScreenShot4 = "F51BDC68-C67F-480B-B84A-45B72AF59D24";

                /// <summary>
                /// The WindowPhone prefix is part of the identifiers and must be used as written.
                /// </summary>
                public const string WindowPhoneScreenShot1 = "56C255BF-9C6C-4E6C-87FF-B29658746574";

                public const string WindowPhoneScreenShot2 = "8AED40F0-9743-4C06-B294-3F4D6AD52BFB";

                public const string WindowPhoneScreenShot3 = "E20E8D2C-F5FC-46E3-BA3E-AF604512F44C";

                public const string WindowPhoneScreenShot4 = "6A2A76A1-CD27-4899-BEC3-C85C59EBD4A6";

                public const string GooglePlayScreenShot1 = "952A102E-FBD6-E111-BE16-00155D130A1E";

                public const string GooglePlayScreenShot2 = "962A102E-FBD6-E111-BE16-00155D130A1E";

                public const string GooglePlayScreenShot3 = "972A102E-FBD6-E111-BE16-00155D130A1E";

                public const string GooglePlayScreenShot4 = "982A102E-FBD6-E111-BE16-00155D130A1E";

                public const string GoogleFeaturedImage = "9C2A102E-FBD6-E111-BE16-00155D130A1E";

                /// <summary>
                /// DataProviderId, DataListDataProviderId and LookupFieldDataProviderId hold three
                /// different values, so these names are not interchangeable.
                /// </summary>
                public const string DataProviderId = "990518D4-3DC0-7273-502B-A3552FFF1ACB";

                public const string DataProviderTableId = "252A29CC-55C5-6537-E160-97EDCFDA144B";

                public const string ValidationParameter = "BD723823-8355-A0BE-CAC2-35D73DFAEB52";

                public const string ValidationResultDisplayField = "863D201D-3066-D196-B0AD-9F6B54AFE555";

                public const string ValidationResultLargeImageField = "769F2750-405A-4C7C-F1C8-E0CC00B79F11";

                public const string ValidationResultSmallImageField = "2FE47393-D293-9669-2D95-DF0CCF008133";

                public const string WebServiceIsLive = "AEBF2398-D406-4964-9BF2-59FCA9A31379";

                public const string CustomAppDescription = "E1361EDF-E494-4CA5-A996-5B819AEC05C4";

                public const string CustomAppDisplayContent = "60642B77-E311-4064-B29B-E2092831F901";

                public const string CustomAppDisplayPublishLabel = "A7409C9D-199F-40D4-AD00-3FBAF159A0D9";

                /// <summary>
                /// Alias of BlueAppMinimumRuntimeVersion, and different from
                /// BlueMinimumRuntimeVersion.
                /// </summary>
                public const string CustomAppMinimumRuntimeVersion = "1C239FEA-F673-461A-A2F9-54D424E7EB82";

                public const string CustomAppPrimaryCategory = "7599D163-12FD-421C-80DA-32BD80749680";

                public const string CustomAppProperties = "5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3";

                public const string CustomAppPublishedAppId = "0906E6D8-2B15-4019-8D14-1AC8A90E56FA";

                public const string CustomAppPublishedLabel = "3F2037A9-785A-4EB5-9734-8C63D9B582D2";

                public const string CustomAppPublisher = "D635FDBB-A04A-43AA-A6FF-4E1F32D8A9BF";

                public const string CustomAppPublishYourBlock = "35F7D246-6A4D-44C0-A9D5-BDA486DD23FC";

                public const string CustomAppScreenShot1 = "04F307F4-4837-4252-A7DA-3CDF8F5A0C49";

                public const string CustomAppScreenShot2 = "76DDDD2A-7329-416E-88DE-194A1523945F";

                public const string CustomAppSecondaryCategory = "323A6879-67E9-4104-B1EA-E03CB4DAE46B";

                public const string CustomAppShortDescription = "124B2C9B-7619-AABD-EEC1-2C8979C1D072";

                public const string CustomAppSourceAppId = "4CB0E5B5-2626-4515-BB3D-C7A2247032D5";

                public const string CustomAppState = "E98CCD1A-2BC3-4BD2-B31F-3626492806E4";

                public const string CustomAppSupportUrl = "EF955D07-CC16-40E6-AA4C-34B734FD33D5";

                public const string CustomAppSupportVideo = "B497BA5B-1AE6-4DC1-8876-0F9C7DE28F5E";

                public const string CustomAppVersion = "45D17EB0-4B4E-436E-A862-198949161E3A";

                public const string CustomAppSupportsDemoData = "2E60677F-E810-8BC2-16B9-4A6064CEA64E";

                public const string CustomAppDemoDataDescription = "15F545D1-684B-19F4-5F6F-EF127B733944";

                /// <summary>
                /// ContactForm labels and Show flags come in pairs named One to Seven. They are
                /// listed in alphabetical order of the number word, not in numeric order, so Five
                /// comes before One. Each label and each Show flag has its own value.
                /// </summary>
                public const string ContactFormAutoResponseText = "187E736E-D1AD-4E64-AF97-5C109CB202A5";

                public const string ContactFormFieldFiveLabel = "7E93384B-878C-42CF-B485-C28DD37D1584";

                public const string ContactFormFieldFourLabel = "C7F2BDF5-C3E7-4615-AF2F-0BD1A0164249";

                public const string ContactFormFieldOneLabel = "93BB0763-7401-4B31-8841-A9922474C584";

                public const string ContactFormFieldSevenLabel = "E7C3E280-4DDD-4A00-83D2-0A6493B4663F";

                public const string ContactFormFieldSixLabel = "145F6AA7-07F6-4412-B125-C21F4CEB9924";

                public const string ContactFormFieldThreeLabel = "312E3DB2-B83F-4102-9991-36D039398DB2";

                public const string ContactFormFieldTwoLabel = "DD7B0C88-C4EA-4A8B-91AD-1C706922F565";

                public const string ContactFormHeaderText = "CCD3B482-1218-4FB5-BD6B-EA49F59388E3";

                public const string ContactFormRecipientEmailAddress = "F84F466A-CD9F-4E38-9BF1-C3CCFCF01B3C";

                public const string ContactFormShowFieldFive = "404AC193-63EB-41E0-868C-C199784D12B4";

                public const string ContactFormShowFieldFour = "9973EC12-39AC-4AC9-A6B1-D5FE3BBEBD23";

                public const string ContactFormShowFieldOne = "076B2C82-D9FB-4046-AB25-5EE79B827B43";

                public const string ContactFormShowFieldSeven = "BE5AB63B-B984-417C-8867-3AFE59F9CE13";

                public const string ContactFormShowFieldSix = "87A8DDC1-7E85-43CB-AEDE-6ACCEEA395FD";

                public const string ContactFormShowFieldThree = "399091BB-7208-4119-BF90-D7D75412E18A";

                public const string ContactFormShowFieldTwo = "19F70D98-ADF1-4BD5-8235-0724435C2312";

                public const string ContactFormSubmitText = "F2853904-1D50-45C4-A322-C6FBD4782EE7";

                public const string ContactFormThankYouMessage = "4456FBE7-D55C-4936-AC73-50931D9BEA5F";

                public const string ContactFormThankYouTitle = "6ED2D631-B97D-4EC9-9DFD-041846E01182";

                public const string ContactFormTopImage = "ACFF1F2A-2C13-4DF3-98A8-57E8A174F20D";

                /// <summary>
                /// WebServiceIsDemoData is unrelated in value to WebServiceIsLive and to the
                /// CustomApp demo data constants.
                /// </summary>
                public const string WebServiceIsDemoData = "23151BA4-A1B3-4417-4353-4B742D048CA2";

                public const string ContactRegistrationNumber = "8EF4D60E-3EAF-4434-9DAD-E61FE2305701";

                public const string ContactTaxId = "D170F332-CF52-4752-BB41-BEC4EF0CDA44";

                public const string SeoTab = "EBE12798-6629-4F14-8DA3-AF66D814773C";

                public const string SeoSettings = "0FF72FD9-B55D-43FC-BB34-442E6C129DD9";

                /// <summary>
                /// Order carries no meaning for const fields, so new entries can go anywhere in the
                /// class. A new literal that repeats an existing one makes the two names aliases,
                /// and both can no longer be case labels in one switch.
                /// </summary>
                public const string WeightUnit = "CC5443EB-CC4C-4DC2-A7A2-B28D5103B982";
            }

            #endregion
        }
    }
}
