/*
 * Defines a fixed table of Guid keys, one per named setting, grouped by area: reseller branding,
 * general app information, styling, data lists, comment and like providers, data and service
 * providers, monetization, forms, store screenshots, validation services, shop, custom apps and
 * contact forms. Each value is computed once, during type initialization, by passing a string
 * literal to GUID. After that it never changes, because the fields are static readonly and Guid is
 * a value type. Several names carry the same string and so hold equal keys, which lets either
 * spelling match one setting. There are no methods and no required call order; callers only read
 * the fields.
 */
namespace Pelvedor
{
    using System;

    internal static partial class Environment
    {
        #region Class:      Properties

        public static partial class PropertyDefinitions
        {
            //reseller
            public static readonly Guid HtmlQRCode = GUID("6C0E7187-4764-425B-934E-C25F7D9BC1C3");	//HTML QR-CODE
            /// <summary>
            /// Guid has no const form in C#, so every key here is a static readonly field instead.
            /// Such a field can't serve as a switch case label or an attribute argument. Code that
            /// branches on a key has to compare it with == or Equals, as in if (id ==
            /// PropertyDefinitions.QRCode).
            /// </summary>
            public static readonly Guid QRCode = GUID("292A102E-FBD6-E111-BE16-00155D130A1E");	//QR-CODE
            /// <summary>
            /// Lookups by QRCode, HtmlQRCode and this key never match one another, since their
            /// strings differ and Guid equality compares all sixteen bytes.
            /// </summary>
            public static readonly Guid QRCodeFilterField = GUID("d8ccda2c-18a7-49c9-8bf7-2a1b12c660e7");
            /// <summary>
            /// Static field initializers within one file run in the order they are written, so
            /// KlantUrl is set after QRCodeFilterField. Across the partial declarations of a class
            /// that order is not defined. No initializer here reads another field, so neither rule
            /// changes any value.
            /// </summary>
            public static readonly Guid KlantUrl = GUID("EC2A102E-FBD6-E111-BE16-00155D130A1E");	//KLANT URL
            public static readonly Guid KlantLogo = GUID("ED2A102E-FBD6-E111-BE16-00155D130A1E");	//KLANT LOGO
            public static readonly Guid Tagline = GUID("0A0C0085-567A-45C6-9F34-654C9F9E63E7");	//TAGLINE
            /// <summary>
            /// MenuWeergave, MenuStylingWeergave and MenuStylingAppType sit under one menu area in
            /// their notes, yet each has its own string and is a separate key.
            /// </summary>
            public static readonly Guid MenuWeergave = GUID("332A102E-FBD6-E111-BE16-00155D130A1E");	//Builder->Menu->Tabblad->Menu->Weergave
            public static readonly Guid MenuStylingWeergave = GUID("7E915F84-FF61-40AC-ADB2-939DEC631AA5");	//Builder->Menu->Styling->Weergave
            public static readonly Guid MenuStylingAppType = GUID("A52A102E-FBD6-E111-BE16-00155D130A1E");	//Builder->Menu->Styling->App type

            //general app information
            public static readonly Guid ApplicationStoreUpdateNeeded = GUID("A962C073-6307-44BA-8BD2-EF65D13EF7F3");
            /// <summary>
            /// The general application settings start here. The Application and AppInfo prefixes
            /// are only naming. A key's identity is its Guid value, so renaming a field leaves the
            /// key as it was, while editing its string turns it into a different key.
            /// </summary>
            public static readonly Guid ApplicationAppType = GUID("087C7C53-070B-4DEA-A985-8A68CA066568");
            /// <summary>
            /// Uses the same string as ApplicationWhitelabelFriendlyName further down. Both fields
            /// hold equal Guids, so a dictionary or set keyed by these values keeps one entry for
            /// the pair.
            /// </summary>
            public static readonly Guid ApplicationResellerFriendlyname = GUID("642B6329-5032-4152-B4B4-B854B2328D44");
            /// <summary>
            /// Equal in value to ApplicationAppSiteDownloadPassword. The field holds only the key
            /// under which a password setting is found, not a password.
            /// </summary>
            public static readonly Guid AppSiteDownloadPassword = GUID("5EB61BBC-337D-4577-B2AA-93154A53BE2E");
            public static readonly Guid ApplicationAllowDownloadFromAppsite = GUID("98F9C9BB-07D3-4787-9085-27FAC03F1F8A");
            /// <summary>
            /// Analytics keys are split per platform. This one, Applicationflurryanalytics,
            /// ApplicationWP8FlurryAnalytics and Applicationgoogleanalytics each have their own
            /// string, so a setting filed under one platform's key is not found under another's.
            /// </summary>
            public static readonly Guid ApplicationAndroidFlurryanalytics = GUID("733F8D72-3504-455D-AA6B-386A2C4CED87");
            public static readonly Guid ApplicationAnimatingSplashScreen = GUID("B5B2BD5B-9EC4-4A4A-8487-496BBDB9CFD2");
            public static readonly Guid ApplicationAppCategory = GUID("0C6FC120-CDE6-4EF3-AABA-E3B2E876B217");
            /// <summary>
            /// A general status key is followed by one per store: Amazon, Apple, Google and Windows
            /// Phone. All five strings differ, so the store keys are separate settings rather than
            /// aliases of the general one.
            /// </summary>
            public static readonly Guid ApplicationApplicationStatus = GUID("100A9433-89EB-4737-8AE7-C59F1DDBDA55");
            public static readonly Guid ApplicationApplicationStatusAmazon = GUID("291530C5-4D3C-4C42-A737-C892660E81C5");
            public static readonly Guid ApplicationApplicationStatusApple = GUID("42C0F7BD-8095-497D-AA5F-72718F8F8675");
            public static readonly Guid ApplicationApplicationStatusGoogle = GUID("670FF846-A312-4664-86C2-37275B3EDCBC");
            public static readonly Guid ApplicationApplicationStatusWindowsPhone = GUID("BFAF1AC4-DA4D-4FA6-AE3E-47BCF3B0C50F");
            /// <summary>
            /// Same string as AppSiteDownloadPassword above, so code may use either name and get an
            /// equal Guid.
            /// </summary>
            public static readonly Guid ApplicationAppSiteDownloadPassword = GUID("5EB61BBC-337D-4577-B2AA-93154A53BE2E");
            public static readonly Guid ApplicationBuildIOS8 = GUID("2EEF4FB1-5EF0-4E05-B195-416B50481F3D");
            public static readonly Guid ApplicationCurrencySelector = GUID("3633B01D-123E-447E-8EAE-8497B3D96A16");
            public static readonly Guid ApplicationDefaultLanguage = GUID("CF5700BD-1245-4FA8-92B9-3820EEDF9CCA");
            public static readonly Guid ApplicationDisplayGroupEnd = GUID("4F20F01B-5393-448A-B358-4A3421A93170");
            public static readonly Guid ApplicationEnableiPad = GUID("D3265BFF-ED9C-4CA0-A369-EF71F92C656F");
            /// <summary>
            /// Social login keys come in pairs: FacebookAppId with FacebookAppSecret,
            /// GooglePlusClientKey with GooglePlusClientSecret, LinkedInClientKey with
            /// LinkedInClientSecret. There are also four Twitter keys. Every member has its own
            /// string, so each half of a pair must be looked up on its own.
            /// </summary>
            public static readonly Guid ApplicationFacebookAppId = GUID("8DE9542E-464E-C619-E36C-1392643E2C19");
            /// <summary>
            /// The Guid only identifies where the secret setting lives. The secret value itself
            /// does not appear in this table.
            /// </summary>
            public static readonly Guid ApplicationFacebookAppSecret = GUID("2BBE781A-272A-2BAF-115C-782A1974FDC9");
            public static readonly Guid Applicationflurryanalytics = GUID("89B1ED16-E666-4721-89FB-C19101AB27F9");
            public static readonly Guid Applicationgoogleanalytics = GUID("0E2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid ApplicationGoogleApiKey = GUID("A9EE2152-88BD-40E5-BE78-A2178252155C");
            public static readonly Guid ApplicationGooglePlusClientKey = GUID("E0D45680-C2C4-4E8A-86D0-430DE60D51DC");
            public static readonly Guid ApplicationGooglePlusClientSecret = GUID("30EE6A9A-B38A-405C-A3F9-20A594E6661C");
            public static readonly Guid ApplicationiPadSplashLandscape = GUID("B57A7589-5644-4B00-9E1E-99586DCCE27D");
            public static readonly Guid ApplicationiPadSplashPortrait = GUID("BDE45BF8-A416-41F6-AE64-A2F7350B1D86");
            /// <summary>
            /// The table holds only keys, not values or types. Whether a setting such as this one
            /// or ApplicationPushLogsInterval holds a flag or a number is decided by the code that
            /// reads it.
            /// </summary>
            public static readonly Guid ApplicationIsAnalyticsEnabled = GUID("746C8F0F-E517-4D96-8160-9C706A0561AB");
            public static readonly Guid ApplicationIsLogsEnabled = GUID("784C0BD3-FF72-432A-8D0B-1ED7D6DE4E71");
            /// <summary>
            /// Enabled and required login are two keys with different strings. Checking one says
            /// nothing about the other.
            /// </summary>
            public static readonly Guid ApplicationIsUserLoginEnabled = GUID("EAE373A6-BC4E-4248-95A0-49623E10A794");
            public static readonly Guid ApplicationIsUserLoginRequired = GUID("DF78BDC1-BA6E-41AC-BB74-3302823E77D0");
            public static readonly Guid ApplicationLanguages = GUID("8E3B37D8-D254-4793-830D-79295097B5A4");
            public static readonly Guid ApplicationLinkedInClientKey = GUID("E465AB5B-DD07-44CE-846A-95A774DACC4A");
            public static readonly Guid ApplicationLinkedInClientSecret = GUID("CA9F5583-E700-4548-975F-F5D27E9FE7A2");
            public static readonly Guid ApplicationLoginDescription = GUID("919D3955-47CC-46EB-B4B5-59BA023BAD47");
            public static readonly Guid ApplicationLoginProviders = GUID("618BC3C0-F103-486A-AF9C-74427FC39495");
            public static readonly Guid ApplicationMakeAppsite = GUID("1082CD19-0CF8-4504-90D4-6083A4030A0D");
            public static readonly Guid ApplicationOpenAllUrlsInExternalBrowser = GUID("B112D8BE-E6E2-4FB8-9150-23B2C309B822");
            public static readonly Guid ApplicationOriginalApplicationId = GUID("312B102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid ApplicationPushLogsInterval = GUID("245597EE-6D0E-472C-B0E8-6D5EC448C075");
            public static readonly Guid ApplicationRegisterUpgradeCode = GUID("71E632B0-8B5D-17A1-CFC8-F9A5B57CC3D8");
            public static readonly Guid ApplicationResellerId = GUID("D45BE571-4320-448A-AB3E-2E274F300358");
            public static readonly Guid ApplicationSplashscreen = GUID("2D2B102E-FBD6-E111-BE16-00155D130A1E");
            /// <summary>
            /// Splash screen keys differ per device size, as do ApplicationiPadSplashLandscape and
            /// ApplicationiPadSplashPortrait above. None shares a string with
            /// ApplicationSplashscreen, so each size is its own setting.
            /// </summary>
            public static readonly Guid ApplicationSplashscreenIPhone5 = GUID("14DAFC73-5164-4F96-B1A9-BCD9E9E44954");
            public static readonly Guid ApplicationSplashscreenIPhone6 = GUID("0DE6CAF3-67A9-406A-9407-F3EE99E12DE9");
            public static readonly Guid ApplicationSplashscreenIPhone6Plus = GUID("87547C5C-D1F1-43EC-947A-43F4B0521C56");
            public static readonly Guid ApplicationStoreAppInApplicationStore = GUID("576B64D7-E939-4153-87FF-AAA066DCA524");
            public static readonly Guid ApplicationTwitterAccessToken = GUID("83BC075E-B277-4557-AB2F-180126473331");
            public static readonly Guid ApplicationTwitterAccessTokenSecret = GUID("11B0B296-5D74-4E2D-AA76-7E1811C0FBBB");
            public static readonly Guid ApplicationTwitterConsumerKey = GUID("8615B84F-DBCC-4483-8CA9-D33A506DD7DB");
            public static readonly Guid ApplicationTwitterConsumerKeySecret = GUID("666160DD-0131-4B6A-B5F9-9F967108AFE0");
            public static readonly Guid ApplicationUpdateCheckInterval = GUID("E83263D8-B65D-43C0-91B0-34760D9BCF9D");
            public static readonly Guid ApplicationUstreamDevKey = GUID("74A56290-6F6E-47A6-86FC-4C1C7ECC0260");
            /// <summary>
            /// Second name for the key held by ApplicationResellerFriendlyname; comparing the two
            /// fields with == yields true.
            /// </summary>
            public static readonly Guid ApplicationWhitelabelFriendlyName = GUID("642B6329-5032-4152-B4B4-B854B2328D44");
            public static readonly Guid ApplicationWP8FlurryAnalytics = GUID("FFE099BE-4770-4B43-B7D4-E3AD20412089");
            /// <summary>
            /// The AppInfo keys cover support mail and sharing text. Subject and body of the
            /// support mail, and subject and message of the share mail, are each separate strings
            /// and so separate settings.
            /// </summary>
            public static readonly Guid AppInfoSupportEmail = GUID("4B2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid AppInfoSupportEmailSubject = GUID("522A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid AppInfoSupportEmailText = GUID("532A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid AppInfoEmailSubject = GUID("4F2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid AppInfoEmailMessage = GUID("4E2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid AppInfoFacebookShareUrl = GUID("502A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid AppInfoTwitterMessage = GUID("4C2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid InfoText = GUID("5B2A102E-FBD6-E111-BE16-00155D130A1E");

            /// <summary>
            /// Every initializer in this class runs during type initialization. If any GUID call
            /// throws, the first access to any field of PropertyDefinitions fails with a
            /// TypeInitializationException. Later accesses in the same application domain keep
            /// failing, so one bad literal makes every key here unreachable.
            /// </summary>
            public static readonly Guid BlueApplicationId = GUID("EDF6DD10-0FED-4232-8447-EAE2EE742440");

            /// <summary>
            /// Blue keys come in a general and an App form. BlueProperties differs from
            /// BlueAppProperties, and BlueMinimumRuntimeVersion from BlueAppMinimumRuntimeVersion.
            /// The App forms equal CustomAppProperties and CustomAppMinimumRuntimeVersion in value.
            /// </summary>
            public static readonly Guid BlueProperties = GUID("43AC0DFA-87E7-47E6-9625-52D42BE619BB");
            public static readonly Guid BlueAppProperties = GUID("5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3");
            public static readonly Guid BlueMinimumRuntimeVersion = GUID("F730D78A-29A0-4539-8DBB-6A68F801E0A1");
            public static readonly Guid BlueAppMinimumRuntimeVersion = GUID("1C239FEA-F673-461A-A2F9-54D424E7EB82");

            /// <summary>
            /// The styling keys cover colours for text, headers, backgrounds, the navigation bar,
            /// cells, controls, icons and selection. The group also has a background image, a skin
            /// app id and a colour scheme.
            /// </summary>
            public static readonly Guid StylingTextColor = GUID("CD72C6D2-DC5B-44CA-9AFC-F3238CFB34A1");
            public static readonly Guid StylingSecondTextColor = GUID("87D6E253-B81B-4A09-A680-781C6D54B0FA");
            public static readonly Guid StylingThirdTextColor = GUID("D4F247C5-BB46-4830-ADEA-44F7F77523A4");
            public static readonly Guid StylingHeaderTextColor = GUID("D3F85689-4D3C-4995-8C28-912BC27EA8F5");
            public static readonly Guid StylingBackgroundColor = GUID("52F71850-B2C0-4131-896E-680483972B14");
            public static readonly Guid StylingBackgroundImage2 = GUID("447658f5-7f5f-45fd-9d33-3f1c29f3c987");
            public static readonly Guid StylingNavigationBarColor = GUID("C1C1132B-F2ED-4BA7-8B03-FA4A5DFF1FBF");
            public static readonly Guid StylingCellBackgroundColor = GUID("0CF6CDE7-C7BF-461E-8158-E8F13B3F9358");
            public static readonly Guid StylingCellAlternatingBackgroundColor = GUID("47F2DF79-5EB0-472A-B510-CA44F13F6DD3");
            public static readonly Guid StylingCellSeperatorColor = GUID("02C679F1-C853-4B1B-8261-985383F9A6FF");
            public static readonly Guid StylingControlBackgroundColor = GUID("95085898-4A3C-4EA6-8E95-17899A919274");
            /// <summary>
            /// Holds the same string as StylingControlBackgroundColor on the line above. The two
            /// fields compare equal and cannot be told apart by value; changing either string would
            /// make them two keys.
            /// </summary>
            public static readonly Guid StylingSelectionColor = GUID("95085898-4A3C-4EA6-8E95-17899A919274");
            public static readonly Guid StylingControlTextColor = GUID("75230E39-D550-4920-B7A7-5C1AE434399D");
            /// <summary>
            /// Has a string of its own, distinct from StylingControlTextColor.
            /// </summary>
            public static readonly Guid StylingSelectionTextColor = GUID("bef46ba5-2f8d-4f7a-a4a0-7515f1bb5425");
            public static readonly Guid StylingSkinAppId = GUID("5AD1A679-22A7-4730-9F9A-0757A1BFD897");
            public static readonly Guid StylingIconColor = GUID("84b48070-e972-db6f-26c2-5c933bb945a8");
            public static readonly Guid StylingIconSelectedColor = GUID("486e2b79-7644-4b65-80b5-0ad416e685e2");
            /// <summary>
            /// Distinct from StylingSelectionColor, so cell selection and general selection are
            /// separate settings.
            /// </summary>
            public static readonly Guid StylingCellSelectionColor = GUID("0bfdc29d-f9a7-323d-2c80-880f758fc2f5");
            public static readonly Guid StylingColorScheme = GUID("8CDE8981-180F-45C9-895F-06839710732D");

            /// <summary>
            /// Display-tab keys for five content areas; all five strings differ.
            /// </summary>
            public static readonly Guid VideoNewToevoegenDisplayTab = GUID("846D34E9-41CA-4121-9916-C17E98AAE5E2");
            public static readonly Guid MuziekToevoegenDisplayTab = GUID("352B102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid EventsToevoegenDisplayTab = GUID("322B102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid DiscografieToevoegenDisplayTab = GUID("102B102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid Foto2ToevoegenDisplayTab = GUID("022B102E-FBD6-E111-BE16-00155D130A1E");

            /// <summary>
            /// The Datalijst and Datalist names start here. Many are repeated in the DataList block
            /// below with the same strings, this one included: it equals
            /// DataListEntityApplicationItemId.
            /// </summary>
            public static readonly Guid DatalijstEntityApplicationItemId = GUID("87617D53-D4FB-4606-9A85-5B088D6ACBEC");
            /// <summary>
            /// Equals DataListSearchLookupFields, and DatalistSearchFields on the next line equals
            /// DataListSearchFields.
            /// </summary>
            public static readonly Guid DatalistSearchLookupFields = GUID("33B94C1B-38F8-43A9-AABD-475BB9CAEFC5");
            public static readonly Guid DatalistSearchFields = GUID("E215117F-4899-4D2B-88B1-B4C8CD401368");
            /// <summary>
            /// Same strings as DataListDataProviderId and DataListDataProviderTableId, so code
            /// using either naming finds the same provider keys.
            /// </summary>
            public static readonly Guid DatalistDataProviderId = GUID("E2AD8B3F-294B-4DB5-96A3-94457F4B3345");
            public static readonly Guid DatalistDataProviderTableId = GUID("EFC070F6-594C-47E4-B8FA-075B026D07F4");

            /// <summary>
            /// Equals DataListDataProviderKeyfields in value. DatalistProviderKeyField2 on the next
            /// line has a string found nowhere else in this table.
            /// </summary>
            public static readonly Guid DatalistProviderKeyField = GUID("65851311-AF91-4CE8-B92E-5AB069A1A105");
            public static readonly Guid DatalistProviderKeyField2 = GUID("368B2763-A641-436D-8DAC-19BBD9ABD8D5");
            /// <summary>
            /// The map fields here have DataList twins. The marker field equals DataListPinField,
            /// although the names differ. The latitude and longitude fields equal
            /// DataListLatitudeField and DataListLongitudeField.
            /// </summary>
            public static readonly Guid DatalistMapMarkerField = GUID("BAC07751-0451-4765-94C3-43CC0A98CE35");
            public static readonly Guid DatalistMapLatitudeField = GUID("8B8830D4-6F5B-4965-9537-95F82D8CEFED");
            public static readonly Guid DatalistMapLongitudeField = GUID("393FDD8A-B22F-4E46-B400-8676DF8BE613");
            /// <summary>
            /// Equals DataListCoverflow_ImageField.
            /// </summary>
            public static readonly Guid DatalistCoverflowImageField = GUID("ED462A3C-B2E9-4126-BC10-CAFC8283063E");
            /// <summary>
            /// Lookup fields use their own provider and table keys. These differ from the Datalist
            /// ones above and from the validation DataProviderId and DataProviderTableId further
            /// down.
            /// </summary>
            public static readonly Guid LookupFieldDataProviderId = GUID("a5852d11-65a6-418c-ad89-75f5bd86a1b6");
            public static readonly Guid LookupFieldDataProviderTableId = GUID("E98B224D-8749-4BAE-A184-5B32B7BC6DA0");
            public static readonly Guid LookupFieldValidationServiceId = GUID("FC85C927-E443-6AF2-2201-B959BE8838F1");

            /// <summary>
            /// Switches for comments, likes and a JavaScript view. This one,
            /// DatalistIsLikesEnabled, DatalistIsJavascriptViewEnabled and DatalistJavascriptSource
            /// equal DataListIsCommentsEnabled, DataListIsLikesEnabled,
            /// DataListJavaScript_IsEnabled and DataListJavaScript_Src. DataListCommentsProvider
            /// and DataListAllowFavorites have strings of their own.
            /// </summary>
            public static readonly Guid DatalistIsCommentsEnabled = GUID("F4E34385-6CBD-47D9-9F64-3802CDCD43E0");
            public static readonly Guid DataListCommentsProvider = GUID("8D29C3FC-C5B6-427F-9FDD-1A72FB0200F2");
            public static readonly Guid DatalistIsLikesEnabled = GUID("1174DEC2-4FB9-4706-9DEB-47296BA1FD6D");
            public static readonly Guid DatalistIsJavascriptViewEnabled = GUID("16D83D2C-8EB6-4E67-8275-694A6A525092");
            public static readonly Guid DatalistJavascriptSource = GUID("6CB84A98-B725-4FFB-A80F-7D73AB72B997");
            public static readonly Guid DataListAllowFavorites = GUID("AFF1833B-3878-421E-9084-DC3989345150");

            /// <summary>
            /// After this key the DataList names run in roughly alphabetical order. That keeps keys
            /// for one view apart: the map fields, for instance, sit under Latitude, Longitude,
            /// Map_ and Pin rather than together.
            /// </summary>
            public static readonly Guid DataListPelveDorInternal = GUID("56156B83-A805-4479-A808-956579D88000");
            /// <summary>
            /// Calendar view keys: the event name and separate date and time fields for start and
            /// end, five distinct strings.
            /// </summary>
            public static readonly Guid DataListCal_EndDateField = GUID("D6BF4FE7-C444-42CE-92B5-D11282D5FFDC");
            public static readonly Guid DataListCal_EndTimeField = GUID("7B70398F-FB1D-4BF7-9854-D4FC8DE033D4");
            public static readonly Guid DataListCal_EventNameField = GUID("E6E76EDD-8710-47F7-8833-86748BB6EFE7");
            public static readonly Guid DataListCal_StartDateField = GUID("34001CE1-3093-460D-8578-EB86CA8792A3");
            public static readonly Guid DataListCal_StartTimeField = GUID("7A0AFDB5-1C37-4EDB-AF8B-42733AF57F79");
            public static readonly Guid DataListCanSendMail = GUID("CEF8920A-B4D4-41D9-B3A5-416E6DDDCF5B");
            /// <summary>
            /// Chart settings are spread through the list. Besides this key there are the Graph_
            /// min and max values, GraphDataFieldOne, GraphLabelField and
            /// DataListIsChartViewEnabled.
            /// </summary>
            public static readonly Guid DataListChartType = GUID("51BA3125-DBC2-4FCE-AAA8-FFECF6EEDD44");
            public static readonly Guid DataListColumns = GUID("4AEAE221-2E1F-40F2-B407-78031AF3E053");
            /// <summary>
            /// Same string as DatalistCoverflowImageField above. DataListCoverflow_TitleField on
            /// the next line has no earlier twin.
            /// </summary>
            public static readonly Guid DataListCoverflow_ImageField = GUID("ED462A3C-B2E9-4126-BC10-CAFC8283063E");
            public static readonly Guid DataListCoverflow_TitleField = GUID("8ADCC27E-4187-4332-9877-00961D4F58E4");
            /// <summary>
            /// This and the next two fields repeat DatalistDataProviderId, DatalistProviderKeyField
            /// and DatalistDataProviderTableId in value. DataListDataTableId just after has a
            /// separate string, so it never matches the data provider table key.
            /// </summary>
            public static readonly Guid DataListDataProviderId = GUID("E2AD8B3F-294B-4DB5-96A3-94457F4B3345");
            public static readonly Guid DataListDataProviderKeyfields = GUID("65851311-AF91-4CE8-B92E-5AB069A1A105");
            public static readonly Guid DataListDataProviderTableId = GUID("EFC070F6-594C-47E4-B8FA-075B026D07F4");
            public static readonly Guid DataListDataTableId = GUID("CC43EF90-378F-48F0-8B9A-39CE7EA45C9E");
            public static readonly Guid DataListDefaultView = GUID("7A1E8C3A-35B7-4A5C-BD5C-5ADB2E861FC5");
            /// <summary>
            /// Distinct from DataListColumns, so desktop columns and the general columns are
            /// separate settings.
            /// </summary>
            public static readonly Guid DataListDesktop_Columns = GUID("72C2A21B-2251-4CE5-B711-A9E700339088");
            public static readonly Guid DataListDesktopDetailView = GUID("A08A4A6E-1B8C-4753-AAEA-65DADC9DF88D");
            public static readonly Guid DataListDirectionField = GUID("AFE5703B-09C5-414F-B124-A4387191E77A");
            public static readonly Guid DataListEmptyText = GUID("453BFAB6-164C-4864-8050-12482807F285");
            /// <summary>
            /// Featured items settings: an on/off key, the items, a count, a filter and a template,
            /// each a separate string.
            /// </summary>
            public static readonly Guid DataListEnableFeaturedItems = GUID("E274F6D3-4EEA-B0D8-1D2C-44DFAF4AFDFD");
            public static readonly Guid DataListEntityApplicationItemId = GUID("87617D53-D4FB-4606-9A85-5B088D6ACBEC");
            public static readonly Guid DataListFeatureditems = GUID("E98CAE74-815C-4DBC-C844-C3E37A82CC89");
            public static readonly Guid DataListFeaturedItemsCount = GUID("3F08566C-22BC-1463-D813-F57C0184454F");
            public static readonly Guid DataListFeaturedItemsFilter = GUID("74B7817E-CE5A-83F9-2AAB-F3E9CBD4597E");
            public static readonly Guid DataListFeaturedItemsTemplate = GUID("2FDC1EC7-7EA0-9418-13F1-EE3107A544F7");
            /// <summary>
            /// Filtering has a single expression key and three keys for fields, operators and
            /// values; all four strings differ.
            /// </summary>
            public static readonly Guid DataListFilterExpression = GUID("C6F2D496-C94E-4A89-9F4F-934F6E687A4D");
            public static readonly Guid DataListFilterFields = GUID("B0631CB5-83E8-4592-B0E4-F037D8DEF1A7");
            public static readonly Guid DataListFilterOperators = GUID("86FC0CFB-2DB4-4A9F-AFDE-FC10FE6B022E");
            public static readonly Guid DataListFilterValues = GUID("BCFA4921-DFD1-4407-9333-48BA79CB8EE9");
            public static readonly Guid DataListFooterTemplate = GUID("CDDD1177-56F7-4875-8534-99ACE7329407");
            public static readonly Guid DataListGraph_MaxValue = GUID("70736B50-4830-8561-D142-B21FD0EFCAA3");
            public static readonly Guid DataListGraph_MinValue = GUID("A5AF7B29-9E64-2512-D463-D97192B66496");
            public static readonly Guid DataListGraphDataFieldOne = GUID("E0884948-D2B9-49EB-8A7A-DB7F024618CC");
            public static readonly Guid DataListGraphLabelField = GUID("90D0F245-565F-4722-B86F-F332D60146F6");
            public static readonly Guid DataListGroupAlphabetically = GUID("3A7D1DA8-2F33-427D-9ABE-85EAA969DAC3");
            public static readonly Guid DataListHeaderField = GUID("F6F6C776-D7EA-4B4B-A5A3-AC1691F1EEC1");
            public static readonly Guid DataListHeaderTemplate = GUID("64A3DEEB-A4C5-4B54-9642-A502C898844B");
            public static readonly Guid DataListHintText = GUID("C8DD6238-743E-4915-9AA9-643A94BF64E3");
            /// <summary>
            /// View switches, one each for calendar, chart, coverflow, list, map and photo, all
            /// distinct. The comments and likes switches mixed in here equal the Datalist keys of
            /// the same meaning.
            /// </summary>
            public static readonly Guid DataListIsCalendarViewEnabled = GUID("A584FB77-82F3-48CC-92EA-557F04993FE1");
            public static readonly Guid DataListIsChartViewEnabled = GUID("2B2EED4A-90B8-4385-8978-1BF9E4C81206");
            public static readonly Guid DataListIsCommentsEnabled = GUID("F4E34385-6CBD-47D9-9F64-3802CDCD43E0");
            public static readonly Guid DataListIsCoverflowViewEnabled = GUID("2C0070AA-1EBA-4952-99A3-04D8F651E5AD");
            public static readonly Guid DataListIsLikesEnabled = GUID("1174DEC2-4FB9-4706-9DEB-47296BA1FD6D");
            public static readonly Guid DataListIsListViewEnabled = GUID("A52D2202-4CAC-46B0-8F93-EC111BCA15AC");
            public static readonly Guid DataListIsMapViewEnabled = GUID("5983BD2D-7E42-45AF-8B63-DA9B8330AE5A");
            public static readonly Guid DataListIsPhotoViewEnabled = GUID("FDA618FF-FF76-144D-8080-9614B89FC124");
            /// <summary>
            /// The item template has a separate tablet form on the next line, apart from
            /// DataListTabletMode further down.
            /// </summary>
            public static readonly Guid DataListItemTemplate = GUID("A769891B-3AFF-49D1-A138-990D208FA6B7");
            public static readonly Guid DataListItemTemplate_Tablet = GUID("619A07AC-36F7-420F-98AD-75BF2CB2716C");
            /// <summary>
            /// Only the hint key is new here. DataListJavaScript_IsEnabled and
            /// DataListJavaScript_Src equal DatalistIsJavascriptViewEnabled and
            /// DatalistJavascriptSource.
            /// </summary>
            public static readonly Guid DataListJavaScript_Hint = GUID("6F19A57B-E64D-408F-8CC6-2782216F313B");
            public static readonly Guid DataListJavaScript_IsEnabled = GUID("16D83D2C-8EB6-4E67-8275-694A6A525092");
            public static readonly Guid DataListJavaScript_Src = GUID("6CB84A98-B725-4FFB-A80F-7D73AB72B997");
            public static readonly Guid DataListLatitudeField = GUID("8B8830D4-6F5B-4965-9537-95F82D8CEFED");
            public static readonly Guid DataListListSource = GUID("8932B8F3-A26D-494A-8C6B-32483951ACAA");
            public static readonly Guid DataListLongitudeField = GUID("393FDD8A-B22F-4E46-B400-8676DF8BE613");
            /// <summary>
            /// Mail body and subject, used with DataListCanSendMail above, each have their own key.
            /// </summary>
            public static readonly Guid DataListMailBody = GUID("EC84F0FA-2B6C-41A5-870B-93A70A4F66F2");
            public static readonly Guid DataListMailSubject = GUID("899FD8B7-ACD4-4B3C-80BC-E9D0FD12051D");
            public static readonly Guid DataListMap_ShowUserLocation = GUID("15F208D8-6CD6-4E02-B795-D2C63D2B38EC");
            public static readonly Guid DataListMap_TitleField = GUID("D34D540E-9565-4B30-B919-41BA1996F30D");
            public static readonly Guid DataListOverig = GUID("B1A531A6-FA4C-4751-B414-DCC676E7F79B");
            /// <summary>
            /// Photo view fields for description, image and thumbnail, three distinct strings.
            /// </summary>
            public static readonly Guid DataListPhotoDescriptionField = GUID("D944E279-7C08-E69D-E7FE-1B67FB91C2FD");
            public static readonly Guid DataListPhotoImageField = GUID("B66FC85A-8A86-EE53-65B5-AD204E5CE0A2");
            public static readonly Guid DataListPhotoThumbField = GUID("DDFC900B-4397-B037-703C-3C95989A6E40");
            /// <summary>
            /// Equals DatalistMapMarkerField despite the different name.
            /// </summary>
            public static readonly Guid DataListPinField = GUID("BAC07751-0451-4765-94C3-43CC0A98CE35");
            public static readonly Guid DataListRankFilter = GUID("36215587-8603-472E-8E84-DCB4FAA19C5B");
            /// <summary>
            /// Search keys: the fields and lookup fields equal their Datalist twins.
            /// DataListSearchHint and DataListZoeken have their own strings.
            /// </summary>
            public static readonly Guid DataListSearchFields = GUID("E215117F-4899-4D2B-88B1-B4C8CD401368");
            public static readonly Guid DataListSearchHint = GUID("A20A4794-ECD8-4F57-AD0B-C501E13F0F59");
            public static readonly Guid DataListSearchLookupFields = GUID("33B94C1B-38F8-43A9-AABD-475BB9CAEFC5");
            public static readonly Guid DataListSkipListWithOneItem = GUID("4AADF625-477C-4CE0-8431-C416B3193F7E");
            public static readonly Guid DataListSortFields = GUID("5424FBE0-CB1B-4B37-9164-9997EF73C62C");
            public static readonly Guid DataListTabletMode = GUID("51EFB69C-9AA6-4E73-E61A-FA00826CC296");
            public static readonly Guid DataListTemplateLayout = GUID("B073BA3B-F11C-4BA8-8E10-7C0D9245E2D8");
            public static readonly Guid DataListTopImage = GUID("3FC0196A-057F-4A22-BFB7-19A3ADB64985");
            public static readonly Guid DataListZoeken = GUID("2F9C86E1-769E-41E7-9697-37EBA0CEBB15");
            /// <summary>
            /// With DataListMap_ShowUserLocation and DataListMap_TitleField, this key belongs to
            /// the map settings that have no Datalist twin.
            /// </summary>
            public static readonly Guid DataListZoomLevel = GUID("7979D68A-4BAB-45A2-B7C8-06579F47AEC2");

            /// <summary>
            /// Comment provider keys: a company, then one provider per operation (count, get, post,
            /// put, delete) with its field and input-parameter keys. Post and put each take a
            /// message parameter, and put and delete each take a comment id parameter. All these
            /// strings differ, so the two message parameters are separate settings.
            /// </summary>
            public static readonly Guid CommentProviderCompany = GUID("3C8C9D97-90C9-4DAF-98C1-F95BD1CD37A6");
            public static readonly Guid CommentProviderCountProviderField = GUID("D6980059-D172-4ACE-BBF7-75674F42B2CB");
            public static readonly Guid CommentProviderCountProvider = GUID("6A402E61-83E9-45D7-8E5E-84D8585EA8ED");
            public static readonly Guid CommentProviderGetProvider = GUID("0E439721-7B8B-406F-A8DF-B1D93FEBEF33");
            public static readonly Guid CommentProviderProviderUserField = GUID("3D4C4F64-E544-4474-8BFE-DD3E9CB9E2CB");
            public static readonly Guid CommentProviderProviderMessageField = GUID("010EBD9F-8F5C-47FC-8214-69F385098725");
            public static readonly Guid CommentProviderProviderCreatedField = GUID("2262335E-9620-46A7-A2E6-C6CFF907FEF8");
            public static readonly Guid CommentProviderProviderCommentIdField = GUID("0E307D69-EF39-4682-B289-85EDAC589E24");
            public static readonly Guid CommentProviderPostProvider = GUID("24D26D03-C83B-4525-812C-FF53EAD7EDCA");
            public static readonly Guid CommentProviderPostProviderMessageInputParameter = GUID("FAA95642-B048-4468-A889-ABCFBF969E37");
            public static readonly Guid CommentProviderPutProvider = GUID("5C04AB03-A7FD-4310-B662-07A68BEF01CC");
            public static readonly Guid CommentProviderPutProviderCommentIdInputParameter = GUID("E531DC76-485A-4474-A2BC-2056D557A5D2");
            public static readonly Guid CommentProviderPutProviderMessageInputParameter = GUID("B2DE9B0F-9293-42BE-BC2B-201EB51AF050");
            public static readonly Guid CommentProviderDeleteProvider = GUID("29BEA41C-8FDD-473E-AA19-7D2E725B0DF9");
            public static readonly Guid CommentProviderDeleteProviderCommentIdInputParameter = GUID("A677A6D5-80C4-45D4-A88F-F6F6BDCC6D30");
            /// <summary>
            /// Listed with the comment provider keys but without their prefix; its string is its
            /// own.
            /// </summary>
            public static readonly Guid CommentsKeyField = GUID("46264F3A-E659-4787-A256-66530B51C7D2");

            /// <summary>
            /// Like provider keys: a company, like and unlike providers, a likes-by-user provider
            /// with its field, and a count provider with its field. None shares a string with a
            /// comment key.
            /// </summary>
            public static readonly Guid LikeProviderCompany = GUID("51E87DBF-648A-4E82-A88C-D075907BB76E");
            public static readonly Guid LikeProviderProvider = GUID("881AA1FC-7AAD-4B56-BC76-422818DF3B3B");
            public static readonly Guid LikeProviderUnlikeProvider = GUID("A263C6A9-36FE-438A-A9A9-AA4FDDADEE56");
            public static readonly Guid LikeProviderLikesByUserProvider = GUID("49074044-27BD-462C-991D-AC44C6DCA78C");
            public static readonly Guid LikeProviderLikesByUserProviderField = GUID("A0C20F5C-2F53-4406-97D3-DA604474F85A");
            public static readonly Guid LikeProviderCountProvider = GUID("9DF25F53-CB16-4DF6-B2E9-6DAB6098625F");
            public static readonly Guid LikeProviderCountProviderField = GUID("F561026D-76C5-41CA-B14F-A2358F8903A5");

            /// <summary>
            /// Data provider keys for output, input and layout definitions, plus the service
            /// provider a data provider uses.
            /// </summary>
            public static readonly Guid DataProviderOutputDefinition = GUID("b144d06d-4a71-4850-9c40-6a7a0357146a");
            public static readonly Guid DataProviderInputDefinition = GUID("9ecf257d-b998-4bb6-a1f3-9f8daf725f91");
            public static readonly Guid DataProviderLayoutDefinition = GUID("62D1E74E-41D4-465B-9AF9-DD5FBB412E69");       // If DataProvider is the datasource for orverview. It is used to make sure the correct columns are set up
            public static readonly Guid DataProviderServiceProvider = GUID("CD4A59E1-2B97-4C85-BD9F-70CCBE102161");
            /// <summary>
            /// The service provider has its own input definition, distinct from
            /// DataProviderInputDefinition above.
            /// </summary>
            public static readonly Guid ServiceProviderInputDefinition = GUID("0B2AB0A0-87C0-4F5F-9174-5B5AD54A0E2B");
            /// <summary>
            /// Username and password here are keys naming where credentials are kept; no credential
            /// value appears in this table.
            /// </summary>
            public static readonly Guid ServiceProviderUsername = GUID("22CF79EA-574B-47C8-B98C-A56AC674ECC8");
            public static readonly Guid ServiceProviderPassword = GUID("A7FEE9B8-B45C-40E0-BFDD-203FC4698E56");

            /// <summary>
            /// Monetization keys: a network choice, and one key per platform for Apple, Android and
            /// Web. There is also one slot key for each pairing of platform and ad network: three
            /// networks by three platforms gives nine slot keys.
            /// </summary>
            public static readonly Guid MonetizeNetwork = GUID("D1207A82-D766-41DD-BA73-5D65C8BFFB09");
            public static readonly Guid MonetizeAppleKey = GUID("7D492041-99D9-4E23-9BC7-DC9F33CE0A30");
            public static readonly Guid MonetizeAndroidKey = GUID("91F39850-5575-45B6-B886-B250D40B6CFA");
            public static readonly Guid MonetizeWebKey = GUID("6F69B47C-4451-4B24-B036-4B0E3AA23CBA");
            /// <summary>
            /// The slot keys are listed network by network, with Apple, Android and Web in the same
            /// order within each.
            /// </summary>
            public static readonly Guid MonetizeAppleSlotInMobi = GUID("B0A13797-6AD0-4AC4-981F-BB917797E19E");
            public static readonly Guid MonetizeAndroidSlotInMobi = GUID("87EF7460-72E5-4342-A0E5-E51774A45967");
            public static readonly Guid MonetizeWebSlotInMobi = GUID("2FC23B78-7D1E-4154-86BB-F54AEA5035B4");
            public static readonly Guid MonetizeAppleSlotAdMob = GUID("EB0781AC-D284-4A8B-ACF4-C66001AAE955");
            public static readonly Guid MonetizeAndroidSlotAdMob = GUID("A4026F03-8C3B-446A-B08D-239F984EEFC1");
            public static readonly Guid MonetizeWebSlotAdMob = GUID("07909839-A641-4394-AE43-00910342C232");
            public static readonly Guid MonetizeAppleSlotAmazon = GUID("BDC6211F-4F61-43EC-8039-6F4BBB50343C");
            public static readonly Guid MonetizeAndroidSlotAmazon = GUID("3DB974FA-E449-4677-AF8D-559DC0D70591");
            public static readonly Guid MonetizeWebSlotAmazon = GUID("4EF83FAE-1881-433D-B959-6E16B11C1536");

            /// <summary>
            /// Custom JavaScript source and properties keys. They are distinct from
            /// DatalistJavascriptSource and DataListJavaScript_Src.
            /// </summary>
            public static readonly Guid CusomJsSrc = GUID("7F5661C8-D630-43DE-88E5-D72D74621E92");
            public static readonly Guid CustomJsProperties = GUID("83F68A97-7245-4878-84B6-8200D70D042E");

            public static readonly Guid PDFFile = GUID("d7f6a398-6af7-11e2-bd02-00155d130a30");

            /// <summary>
            /// Form builder and form data provider keys. FormDataProviderId differs from the data
            /// list, lookup and validation provider keys. IOSPhoneNumber on the third line is
            /// listed here but is a separate key.
            /// </summary>
            public static readonly Guid FormFormbuilder = GUID("28cdc16b-9e93-455f-bf00-bab3f6f0c388");
            public static readonly Guid FormDataProviderId = GUID("5483f575-2730-429f-80c8-e78c13761827");
            public static readonly Guid IOSPhoneNumber = GUID("75B7ED51-5A81-4B49-AF37-AB765823F231");

            /// <summary>
            /// Store screenshot keys come four per device or store: several iPhone sizes, iPad,
            /// Windows Phone and Google Play. They are separate fields, not an array, so code
            /// picking the nth screenshot must map the number to a field itself.
            /// </summary>
            public static readonly Guid IOSi4ScreenShot1 = GUID("A02A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid IOSi4ScreenShot2 = GUID("A12A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid IOSi4ScreenShot3 = GUID("A22A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid IOSi4ScreenShot4 = GUID("A32A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid IOSi5ScreenShot1 = GUID("0E3DD3FB-C7FF-4898-91E9-72A9E539584C");
            public static readonly Guid IOSi5ScreenShot2 = GUID("C27526BB-B09C-4934-AC23-72C91B009F8B");
            public static readonly Guid IOSi5ScreenShot3 = GUID("ED843B1A-8001-44CB-8E97-4AA81C7871F3");
            public static readonly Guid IOSi5ScreenShot4 = GUID("8FBF1AF8-965D-4175-BCE1-6C9E749F4D9B");
            public static readonly Guid IOSi6ScreenShot1 = GUID("539F04C1-9A2D-4908-B0C6-6DEF0830D472");
            public static readonly Guid IOSi6ScreenShot2 = GUID("D05BCC5D-2BB5-4372-9F5F-DAD785F531E4");
            public static readonly Guid IOSi6ScreenShot3 = GUID("A5D9B910-426F-438C-8276-371A73467DD1");
            public static readonly Guid IOSi6ScreenShot4 = GUID("0AEF62AC-8DB2-4D41-9421-6784CD1DA930");
            public static readonly Guid IOSi6PlusScreenShot1 = GUID("FC062919-4AD8-492C-967D-745652D5ADF3");
            public static readonly Guid IOSi6PlusScreenShot2 = GUID("460FD7AB-96AC-4131-9DD9-738756CD01A4");
            public static readonly Guid IOSi6PlusScreenShot3 = GUID("93411F60-7854-4C1E-BC35-5E3563272A0C");
            public static readonly Guid IOSi6PlusScreenShot4 = GUID("B2C5F9B6-AA1B-4E83-BE7A-E1B37FED665E");
            public static readonly Guid IOSixScreenShot1 = GUID("082285DB-EC5F-482D-A8D7-48F2C8F6D017");
            public static readonly Guid IOSixScreenShot2 = GUID("1C714B0C-2DAD-41D9-8D46-07151684CFEB");
            public static readonly Guid IOSixScreenShot3 = GUID("03F8E1F3-8893-4FC4-B5F8-EB44E4285FE0");
            public static readonly Guid IOSixScreenShot4 = GUID("73DF96F8-DEDF-424C-886C-0BC2372ABE8F");
            public static readonly Guid IOSiPadScreenShot1 = GUID("8C4F0FEA-4EBB-462D-975A-B925404F08FB");
            public static readonly Guid IOSiPadScreenShot2 = GUID("6E94B70A-6CE1-4832-B781-989B99749066");
            public static readonly Guid IOSiPadScreenShot3 = GUID("2283675A-D340-442B-9462-E3DA8B2C81E0");
            public static readonly Guid IOSiPadScreenShot4 = GUID("F51BDC68-C67F-480B-B84A-45B72AF59D24");
            public static readonly Guid WindowPhoneScreenShot1 = GUID("56C255BF-9C6C-4E6C-87FF-B29658746574");
            public static readonly Guid WindowPhoneScreenShot2 = GUID("8AED40F0-9743-4C06-B294-3F4D6AD52BFB");
            public static readonly Guid WindowPhoneScreenShot3 = GUID("E20E8D2C-F5FC-46E3-BA3E-AF604512F44C");
            public static readonly Guid WindowPhoneScreenShot4 = GUID("6A2A76A1-CD27-4899-BEC3-C85C59EBD4A6");
            public static readonly Guid GooglePlayScreenShot1 = GUID("952A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid GooglePlayScreenShot2 = GUID("962A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid GooglePlayScreenShot3 = GUID("972A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid GooglePlayScreenShot4 = GUID("982A102E-FBD6-E111-BE16-00155D130A1E");
            /// <summary>
            /// Google's featured image has its own key, apart from the four Google Play
            /// screenshots.
            /// </summary>
            public static readonly Guid GoogleFeaturedImage = GUID("9C2A102E-FBD6-E111-BE16-00155D130A1E");

            /// <summary>
            /// These keys belong to the validation service group. They differ from
            /// DataListDataProviderId and LookupFieldDataProviderId despite similar names, so a
            /// lookup must use the key of the right group.
            /// </summary>
            public static readonly Guid DataProviderId = GUID("990518D4-3DC0-7273-502B-A3552FFF1ACB");     //ValidationService - DataProvider
            public static readonly Guid DataProviderTableId = GUID("252A29CC-55C5-6537-E160-97EDCFDA144B");         //ValidationService - DataProvider -Table
            public static readonly Guid ValidationParameter = GUID("BD723823-8355-A0BE-CAC2-35D73DFAEB52");          //ValidationService - Parameter
            public static readonly Guid ValidationResultDisplayField = GUID("863D201D-3066-D196-B0AD-9F6B54AFE555"); //ValidationService - Table items id
            public static readonly Guid ValidationResultLargeImageField = GUID("769F2750-405A-4C7C-F1C8-E0CC00B79F11"); //ValidationService - Table items largeImage
            public static readonly Guid ValidationResultSmallImageField = GUID("2FE47393-D293-9669-2D95-DF0CCF008133"); //ValidationService - Table items smallImage
            /// <summary>
            /// Paired in name with WebServiceIsDemoData further down; the two strings differ.
            /// </summary>
            public static readonly Guid WebServiceIsLive = GUID("AEBF2398-D406-4964-9BF2-59FCA9A31379");             //ValidationService - IsLive


            /// <summary>
            /// Shop settings: shipping cost for the first item and for each additional one,
            /// notification sender and recipient, tax keys, payment provider keys and order
            /// numbering.
            /// </summary>
            public static readonly Guid ShopManualShippingFirstItemCost = GUID("ada732a8-df95-6afb-12c6-3ad53a792ed6");
            public static readonly Guid ShopManualShippingAdditinalItemCost = GUID("dccd1eeb-edfd-e412-2763-e62d793e920f");
            public static readonly Guid ShopManualSendNotificationTo = GUID("897137f6-5cc3-bad3-d1fe-f112db6d6409");
            public static readonly Guid ShopManualSendNotificationFrom = GUID("6b1a177c-51db-0e0d-3266-0c2341368974");
            /// <summary>
            /// Tax keys: a charge switch, a percent, whether prices include tax, and whether tax is
            /// calculated over shipping. There are four separate strings.
            /// </summary>
            public static readonly Guid ShopManualChargeTaxes = GUID("802E452F-0609-AFE0-735F-D7E6123EB341");
            /// <summary>
            /// Payment keys for PayPal, Mollie and PagSeguro. The Mollie key names where an API key
            /// is kept, not the API key itself.
            /// </summary>
            public static readonly Guid ShopManualPayPalMerchantEmail = GUID("9C3857A5-07C7-0718-D18B-BC32CCC3A5E3");
            public static readonly Guid ShopManualMollieApiKey = GUID("7E595E75-E55C-1339-3E59-F995047B9FDA");
            public static readonly Guid ShopManualPagSeguroProvider = GUID("95AE322F-5517-4425-AB73-A521688BE55C");
            public static readonly Guid ShopManualCalculateTaxOverShipping = GUID("01C3C6D1-4AE8-43EE-AD22-65CDBE9E0A44");
            /// <summary>
            /// Order numbering has separate keys for the prefix and the start.
            /// </summary>
            public static readonly Guid ShopManualOrderNumberPrefix = GUID("CFBB7392-9C37-4D59-AF13-070CF9A28BEE");
            public static readonly Guid ShopManualOrderNumberStart = GUID("A2F9B0AB-29FB-436F-99B7-F8583CB53AB9");
            public static readonly Guid ShopManualTaxPercent = GUID("D99D22A9-EE49-4780-BF15-96405E023080");
            public static readonly Guid ShopManualPricesInclTax = GUID("8BE671E3-43B6-4E37-A434-AC8618169247");

            public static readonly Guid StoreFrontCategory = GUID("7ed804eb-f308-24b1-f800-8a0c38e8db4c");

            /// <summary>
            /// Two menu card id keys, one per listing service named, with different strings.
            /// </summary>
            public static readonly Guid MenuCardSinglePlatformId = GUID("318c911a-fad2-4646-b4c0-4a075784ca09");
            public static readonly Guid MenuCardLocuId = GUID("554784c2-3221-4d3b-97a4-6b6cfa8bab3f");

            /// <summary>
            /// Custom app keys: description, display and publish labels, categories, published and
            /// source app ids, screenshots, state, support links, version and demo data. Two of
            /// them share strings with the Blue App keys; the rest have their own strings in this
            /// table.
            /// </summary>
            public static readonly Guid CustomAppDescription = GUID("E1361EDF-E494-4CA5-A996-5B819AEC05C4");
            public static readonly Guid CustomAppDisplayContent = GUID("60642B77-E311-4064-B29B-E2092831F901");
            public static readonly Guid CustomAppDisplayPublishLabel = GUID("A7409C9D-199F-40D4-AD00-3FBAF159A0D9");
            /// <summary>
            /// Equal to BlueAppMinimumRuntimeVersion. CustomAppProperties two lines down equals
            /// BlueAppProperties.
            /// </summary>
            public static readonly Guid CustomAppMinimumRuntimeVersion = GUID("1C239FEA-F673-461A-A2F9-54D424E7EB82");
            public static readonly Guid CustomAppPrimaryCategory = GUID("7599D163-12FD-421C-80DA-32BD80749680");
            public static readonly Guid CustomAppProperties = GUID("5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3");
            /// <summary>
            /// The published and source app id keys differ, so the two ids are kept under separate
            /// settings.
            /// </summary>
            public static readonly Guid CustomAppPublishedAppId = GUID("0906E6D8-2B15-4019-8D14-1AC8A90E56FA");
            public static readonly Guid CustomAppPublishedLabel = GUID("3F2037A9-785A-4EB5-9734-8C63D9B582D2");
            public static readonly Guid CustomAppPublisher = GUID("D635FDBB-A04A-43AA-A6FF-4E1F32D8A9BF");
            public static readonly Guid CustomAppPublishYourBlock = GUID("35F7D246-6A4D-44C0-A9D5-BDA486DD23FC");
            public static readonly Guid CustomAppScreenShot1 = GUID("04F307F4-4837-4252-A7DA-3CDF8F5A0C49");
            public static readonly Guid CustomAppScreenShot2 = GUID("76DDDD2A-7329-416E-88DE-194A1523945F");
            public static readonly Guid CustomAppSecondaryCategory = GUID("323A6879-67E9-4104-B1EA-E03CB4DAE46B");
            public static readonly Guid CustomAppShortDescription = GUID("124B2C9B-7619-AABD-EEC1-2C8979C1D072");
            public static readonly Guid CustomAppSourceAppId = GUID("4CB0E5B5-2626-4515-BB3D-C7A2247032D5");
            public static readonly Guid CustomAppState = GUID("E98CCD1A-2BC3-4BD2-B31F-3626492806E4");
            public static readonly Guid CustomAppSupportUrl = GUID("EF955D07-CC16-40E6-AA4C-34B734FD33D5");
            public static readonly Guid CustomAppSupportVideo = GUID("B497BA5B-1AE6-4DC1-8876-0F9C7DE28F5E");
            public static readonly Guid CustomAppVersion = GUID("45D17EB0-4B4E-436E-A862-198949161E3A");
            /// <summary>
            /// A demo data switch and its description. WebServiceIsDemoData further down is a
            /// separate key.
            /// </summary>
            public static readonly Guid CustomAppSupportsDemoData = GUID("2E60677F-E810-8BC2-16B9-4A6064CEA64E");
            public static readonly Guid CustomAppDemoDataDescription = GUID("15F545D1-684B-19F4-5F6F-EF127B733944");

            /// <summary>
            /// Contact form keys: header, submit, thank-you and auto response texts, a recipient
            /// address and a top image. Each of seven optional fields has a label key and a show
            /// key. The fields are listed alphabetically, so the order here is Five, Four, One,
            /// Seven, Six, Three, Two.
            /// </summary>
            public static readonly Guid ContactFormAutoResponseText = GUID("187E736E-D1AD-4E64-AF97-5C109CB202A5");
            public static readonly Guid ContactFormFieldFiveLabel = GUID("7E93384B-878C-42CF-B485-C28DD37D1584");
            public static readonly Guid ContactFormFieldFourLabel = GUID("C7F2BDF5-C3E7-4615-AF2F-0BD1A0164249");
            public static readonly Guid ContactFormFieldOneLabel = GUID("93BB0763-7401-4B31-8841-A9922474C584");
            public static readonly Guid ContactFormFieldSevenLabel = GUID("E7C3E280-4DDD-4A00-83D2-0A6493B4663F");
            public static readonly Guid ContactFormFieldSixLabel = GUID("145F6AA7-07F6-4412-B125-C21F4CEB9924");
            public static readonly Guid ContactFormFieldThreeLabel = GUID("312E3DB2-B83F-4102-9991-36D039398DB2");
            public static readonly Guid ContactFormFieldTwoLabel = GUID("DD7B0C88-C4EA-4A8B-91AD-1C706922F565");
            public static readonly Guid ContactFormHeaderText = GUID("CCD3B482-1218-4FB5-BD6B-EA49F59388E3");
            public static readonly Guid ContactFormRecipientEmailAddress = GUID("F84F466A-CD9F-4E38-9BF1-C3CCFCF01B3C");
            /// <summary>
            /// Each show key goes with the label key of the same number above:
            /// ContactFormShowFieldOne with ContactFormFieldOneLabel, and so on up to Seven.
            /// </summary>
            public static readonly Guid ContactFormShowFieldFive = GUID("404AC193-63EB-41E0-868C-C199784D12B4");
            public static readonly Guid ContactFormShowFieldFour = GUID("9973EC12-39AC-4AC9-A6B1-D5FE3BBEBD23");
            public static readonly Guid ContactFormShowFieldOne = GUID("076B2C82-D9FB-4046-AB25-5EE79B827B43");
            public static readonly Guid ContactFormShowFieldSeven = GUID("BE5AB63B-B984-417C-8867-3AFE59F9CE13");
            public static readonly Guid ContactFormShowFieldSix = GUID("87A8DDC1-7E85-43CB-AEDE-6ACCEEA395FD");
            public static readonly Guid ContactFormShowFieldThree = GUID("399091BB-7208-4119-BF90-D7D75412E18A");
            public static readonly Guid ContactFormShowFieldTwo = GUID("19F70D98-ADF1-4BD5-8235-0724435C2312");
            public static readonly Guid ContactFormSubmitText = GUID("F2853904-1D50-45C4-A322-C6FBD4782EE7");
            public static readonly Guid ContactFormThankYouMessage = GUID("4456FBE7-D55C-4936-AC73-50931D9BEA5F");
            public static readonly Guid ContactFormThankYouTitle = GUID("6ED2D631-B97D-4EC9-9DFD-041846E01182");
            public static readonly Guid ContactFormTopImage = GUID("ACFF1F2A-2C13-4DF3-98A8-57E8A174F20D");


            public static readonly Guid WebServiceIsDemoData = GUID("23151BA4-A1B3-4417-4353-4B742D048CA2");

            /// <summary>
            /// Contact keys for a tax id and a registration number. They are distinct in value from
            /// the ShopManual tax keys.
            /// </summary>
            public static readonly Guid ContactTaxId = GUID("D170F332-CF52-4752-BB41-BEC4EF0CDA44");
            public static readonly Guid ContactRegistrationNumber = GUID("8EF4D60E-3EAF-4434-9DAD-E61FE2305701");

            /// <summary>
            /// Two SEO keys, one for a tab and one for settings.
            /// </summary>
            public static readonly Guid SeoTab = GUID("EBE12798-6629-4F14-8DA3-AF66D814773C");
            public static readonly Guid SeoSettings = GUID("0FF72FD9-B55D-43FC-BB34-442E6C129DD9");

            /// <summary>
            /// To add a key, add a static readonly field with a new string. A field is linked to
            /// its setting only by Guid equality, so reusing an existing string makes the new name
            /// an alias of that key.
            /// </summary>
            public static readonly Guid WeightUnit = GUID("CC5443EB-CC4C-4DC2-A7A2-B28D5103B982");

            #endregion
        }
    }
}
