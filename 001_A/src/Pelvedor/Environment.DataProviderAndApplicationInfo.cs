/*
 * Holds fixed identifiers, written as GUID text, that name data-provider and application-info
 * properties, so code can refer to a property by a member name instead of a literal. DataProvider
 * exposes its identifiers only as string constants. ApplicationInfo exposes its identifiers twice:
 * as static readonly Guid fields built by passing the text to GUID, and as string constants of the
 * same names in its nested Constants class. No state exists beyond these values and no call order
 * applies; the Guid fields are set once, when ApplicationInfo is first initialized.
 */
using System;

namespace Pelvedor;
internal static partial class Environment {

#region Property Definitions
    #region Data Provider
    public static partial class PropertyDefinitions {
        public static partial class DataProvider {
            #region Constants
            /// <summary>
            /// Every member is a const string, so the compiler copies its text into each use site,
            /// and it can appear where only compile-time constants are allowed, such as attribute
            /// arguments and switch case labels. Renaming a member changes no stored data, because
            /// only the string value identifies the property; changing the string does. Comparing
            /// these strings with == is ordinal and case-sensitive, so a lowercase or braced
            /// spelling of the same GUID would not match.
            /// </summary>
            internal static class Constants {
                /// <summary>
                /// Like every member here, this is the identifier under which a property is found,
                /// not the token itself; the class holds no values other than these identifier
                /// strings.
                /// </summary>
                public const string AccessToken = "0F704333-4461-4EB2-92B7-0B459C95AAA7";
                public const string AuthenticationRequired = "93BD57BE-24BB-42B5-9447-A7EA0FA4CFAD";
                public const string Category = "BD811B8F-9515-4E10-ABA0-12BB207557EC";
                public const string Company = "21ED1579-A4E0-42F7-8B54-058650DAF226";
                public const string CreateNewDeployment = "245C38B1-B579-4ABB-AC5A-C56224FBC8FA";
                public const string Culture = "90E43B22-881B-46D2-951A-D6E737FF3F09";
                public const string Data = "D79887C9-DAA1-48C5-8D33-D0D12FA0EFC1";
                public const string Description = "0EFA45FC-9B74-4440-9CFD-7CC2041F08E2";
                public const string DisableCaching = "A0B02526-5759-9BD2-1013-282D7FDB0719";
                public const string Document = "136B970F-4D9D-417F-BB2B-5BFF9E3F0C30";
                public const string DocumentationUrl = "564A9D3D-442B-42FC-B704-3E8DC15E95C1";
                public const string DocumentId = "640CB94B-42C1-4A8B-9DF9-97E52A2E2053";
                public const string Encoding = "EE99A853-95D1-4290-9E4E-82386F79D67C";
                /// <summary>
                /// InputParameters and InputDefinition are two distinct identifiers, so a read
                /// through one will not find what was stored under the other; the output pair below
                /// behaves the same way.
                /// </summary>
                public const string InputParameters = "56055273-EDC1-4BD2-B39F-FC4772BD193D";
                public const string InputDefinition = "9ECF257D-B998-4BB6-A1F3-9F8DAF725F91";
                public const string InstanceUrl = "452479F4-EA3C-4CB6-A443-D86E487CC6AC";
                /// <summary>
                /// The Is-prefixed names read as yes/no settings, but each constant only names a
                /// property; nothing in this class fixes how the value is stored or parsed.
                /// </summary>
                public const string IsPelveDor = "F4889D86-0C9F-418D-A538-E61A2DDE5295";
                public const string IsDemoData = "23151BA4-A1B3-4417-4353-4B742D048CA2";
                public const string IsEnterprise = "F3787EAE-E1B7-4600-B2C8-317E4B09A805";
                public const string IsExcelFirstRowAsColumnNames = "4DD007C8-7909-4B13-B1F7-D29BD8FAA647";
                public const string IsLive = "AEBF2398-D406-4964-9BF2-59FCA9A31379";
                public const string IsSystem = "C784D2EA-E080-4779-90A4-8A24BBB44AD3";
                /// <summary>
                /// LastUpdate, NextUpdate and UpdateAfter are three separate identifiers, and
                /// nothing here keeps their values consistent with each other.
                /// </summary>
                public const string LastUpdate = "DA5C4FA1-98E7-49BB-B0DB-06A2EB97D6C6";
                public const string LayoutDefinition = "62D1E74E-41D4-465B-9AF9-DD5FBB412E69";
                public const string MappingDefinition = "C4170EAA-0075-48A5-A788-80BA21D7FDAE";
                public const string Md5Hash = "28E0EACB-1A00-47CF-91AA-AB0F5DB4889C";
                public const string Method = "37DE1501-C9D9-45AF-ADBC-95841F9B369D";
                public const string NextUpdate = "154C591E-97DA-4594-8BB5-DACBAB247CC8";
                /// <summary>
                /// Pairs with InputParameters above as a separate identifier for the output side;
                /// code must reference it by the member name exactly as written.
                /// </summary>
                public const string OuputParameters = "EC05C0B2-D213-4C58-A6C9-F7D90FCDF556";
                public const string OutputDefinition = "B144D06D-4A71-4850-9C40-6A7A0357146A";
                public const string Path = "39D9B0C1-D26B-498E-BE4C-A3E7EAB5C38F";
                public const string Protocol = "D568A9C6-B065-4490-96E3-A8DFC7DB34D5";
                public const string ReferencedDataProviderId = "617DF15B-1CFC-46FF-8A0A-708D8F43CBA7";
                /// <summary>
                /// RefreshToken is independent of AccessToken above; setting one identifier's value
                /// does nothing to the other.
                /// </summary>
                public const string RefreshToken = "4BB226F7-6654-46BE-BCC7-C915185FBE2B";
                public const string ServiceProviderApplicationItemId = "CD4A59E1-2B97-4C85-BD9F-70CCBE102161";
                public const string Tag = "B3CD5768-A6F9-48F8-B28E-466BF6774BDB";
                public const string Type = "71C44697-C6BD-4D30-9081-D0E38E49CDEE";
                public const string UpdateAfter = "E0A03BFD-490C-4D5B-B3E1-A406F9D9AEC1";
                public const string Url = "8CF3FB86-8DC3-4B65-ADA7-D5D4EB5CD50F";
                public const string Version = "3E4FB44F-5E18-472A-91B9-B82DC7D5C94B";
                /// <summary>
                /// The DataProvider identifiers exist only as strings; unlike ApplicationInfo
                /// below, there is no Guid field beside them, so code that needs a Guid must parse
                /// the text itself.
                /// </summary>
                public const string WadlReference = "873E76E3-CAE4-46E5-8DBB-8E4F2236B96E";
            }
            #endregion Constants
        }
        #endregion Data Provider
        #region Application Info
        /// <summary>
        /// Guid cannot be declared const in C#, so the Guid form is a static readonly field
        /// computed at run time when the class is initialized. Code that needs a compile-time value
        /// uses the matching entry in Constants instead. The field and the constant of the same
        /// name carry the same text here, so a change to one must be copied to the other or the two
        /// forms of that property will disagree.
        /// </summary>
        public static class ApplicationInfo {
            /// <summary>
            /// All these initializers run together the first time ApplicationInfo is touched. If
            /// any call to GUID throws, the type fails to initialize, and every later access to any
            /// field here throws TypeInitializationException. Reading ApplicationInfo.Constants
            /// does not run them, because constants are resolved at compile time and the nested
            /// class is a separate type.
            /// </summary>
            public static readonly Guid AdMobId = GUID("1991B429-720E-44C4-9A6B-6F260FE00038");
            public static readonly Guid AllowDownloadFromAppsite = GUID("98F9C9BB-07D3-4787-9085-27FAC03F1F8A");
            public static readonly Guid AllowUserRegistration = GUID("1F2F0264-41CC-46FA-9C7C-DAE232FD9558");
            public static readonly Guid AndroidFlurryanalytics = GUID("733F8D72-3504-455D-AA6B-386A2C4CED87");
            /// <summary>
            /// AnimatedSplashscreen1 to AnimatedSplashscreen5 are five independent identifiers, not
            /// an indexed series; a sixth needs a new field here and a matching constant below.
            /// </summary>
            public static readonly Guid AnimatedSplashscreen1 = GUID("CF2D7FF1-DEB1-40A8-97FA-2E1FF76F248F");
            public static readonly Guid AnimatedSplashscreen2 = GUID("FAEB5401-7885-45E1-9BD6-A6A2CFBE2991");
            public static readonly Guid AnimatedSplashscreen3 = GUID("44D196DE-6AC2-4E1F-AC2A-BAC2EDA44FDA");
            public static readonly Guid AnimatedSplashscreen4 = GUID("7B0249BE-177D-4210-B978-F14501D8F101");
            public static readonly Guid AnimatedSplashscreen5 = GUID("E6E84D2B-CC95-4CAD-B9B2-3904518C26A3");
            /// <summary>
            /// AnimatingSplashScreen is a separate identifier from the numbered
            /// AnimatedSplashscreen fields above, despite the similar name and different casing.
            /// </summary>
            public static readonly Guid AnimatingSplashScreen = GUID("B5B2BD5B-9EC4-4A4A-8487-496BBDB9CFD2");
            public static readonly Guid AppCategory = GUID("0C6FC120-CDE6-4EF3-AABA-E3B2E876B217");
            public static readonly Guid AppCategoryIsMain = GUID("3857A3DD-9BAA-49E3-A475-0A93F877D2D5");
            public static readonly Guid AppFiguresId = GUID("D92A102E-FBD6-E111-BE16-00155D130A1E");
            /// <summary>
            /// Holds only the identifier of this property; no username or password value is kept in
            /// this class.
            /// </summary>
            public static readonly Guid AppleStorePassword = GUID("9707DD9A-40A4-4FD7-91AF-6930BFF67C22");
            public static readonly Guid AppleStoreUsername = GUID("FDCA37FC-B961-4E89-853A-70EEA9CA9FF3");
            public static readonly Guid ApplicationImages = GUID("F7D0F854-4C5A-4A74-B9D9-276E6E3D560A");
            /// <summary>
            /// The general ApplicationStatus and the four per-store variants after it are distinct
            /// identifiers; a value stored under one is not reachable through another.
            /// </summary>
            public static readonly Guid ApplicationStatus = GUID("100A9433-89EB-4737-8AE7-C59F1DDBDA55");
            public static readonly Guid ApplicationStatusAmazon = GUID("291530C5-4D3C-4C42-A737-C892660E81C5");
            public static readonly Guid ApplicationStatusApple = GUID("42C0F7BD-8095-497D-AA5F-72718F8F8675");
            public static readonly Guid ApplicationStatusGoogle = GUID("670FF846-A312-4664-86C2-37275B3EDCBC");
            public static readonly Guid ApplicationStatusWindowsPhone = GUID("BFAF1AC4-DA4D-4FA6-AE3E-47BCF3B0C50F");
            public static readonly Guid AppSiteDownloadPassword = GUID("5EB61BBC-337D-4577-B2AA-93154A53BE2E");
            /// <summary>
            /// AppType and AppTypeOld are separate identifiers, and nothing here maps a value from
            /// one to the other.
            /// </summary>
            public static readonly Guid AppType = GUID("087C7C53-070B-4DEA-A985-8A68CA066568");
            public static readonly Guid AppTypeOld = GUID("E8B6AA95-A69D-408B-913C-6320EAAD4E59");
            public static readonly Guid BuildIOS8 = GUID("2EEF4FB1-5EF0-4E05-B195-416B50481F3D");
            public static readonly Guid CName = GUID("1568FDC1-0B00-4B89-A014-623E44369C72");
            public static readonly Guid CurrencySelector = GUID("3633B01D-123E-447E-8EAE-8497B3D96A16");
            public static readonly Guid DefaultLanguage = GUID("CF5700BD-1245-4FA8-92B9-3820EEDF9CCA");
            public static readonly Guid Delay = GUID("12299068-4588-48D8-84C9-92D1FAD294CD");
            public static readonly Guid DemoUser = GUID("3C6EE2D1-4CC0-4633-B70E-F1BFD301AA30");
            public static readonly Guid Duration = GUID("56E902B3-3797-42A2-98CB-DEE59D2F45AF");
            public static readonly Guid EnableiPad = GUID("D3265BFF-ED9C-4CA0-A369-EF71F92C656F");
            public static readonly Guid FacebookAppId = GUID("8DE9542E-464E-C619-E36C-1392643E2C19");
            public static readonly Guid FacebookAppSecret = GUID("2BBE781A-272A-2BAF-115C-782A1974FDC9");
            /// <summary>
            /// The first-publish and first-submit dates use one identifier per store, with three
            /// stores each, so another store would need its own pair of fields and constants.
            /// </summary>
            public static readonly Guid FirstPayDate = GUID("2630D19D-F80B-42DC-9D26-8FA331D95D4F");
            public static readonly Guid FirstPublishDateApple = GUID("C826C4B9-B3DC-4ECC-B069-C2A633D0EECB");
            public static readonly Guid FirstPublishDateGoogle = GUID("0C8883E5-5AD6-494B-B5D0-D24DB5921DF7");
            public static readonly Guid FirstPublishDateWindowsPhone = GUID("4AE5692E-31F0-4718-8BF4-F9E47BA9056D");
            public static readonly Guid FirstSubmitDateApple = GUID("F13A0172-3733-4760-AAA5-A5AE06F4A1F4");
            public static readonly Guid FirstSubmitDateGoogle = GUID("83D0F813-0BA5-446B-AE67-CBA021614657");
            public static readonly Guid FirstSubmitDateWindowsPhone = GUID("3C2E475A-F46E-4B0D-B869-4B1BEDFE09C7");
            /// <summary>
            /// flurryanalytics, AndroidFlurryanalytics and WP8FlurryAnalytics are three separate
            /// identifiers; C# member names are case-sensitive, so each must be referenced with the
            /// casing shown.
            /// </summary>
            public static readonly Guid flurryanalytics = GUID("89B1ED16-E666-4721-89FB-C19101AB27F9");
            /// <summary>
            /// Each store's ForceStoreUpdate identifier pairs with a Reason identifier for the same
            /// store, for three stores. The pairing exists only by name, so nothing here ensures
            /// both values are set together.
            /// </summary>
            public static readonly Guid ForceStoreUpdateApple = GUID("91BEABE4-FAE1-45F2-A512-1978C8479ECE");
            public static readonly Guid ForceStoreUpdateAppleReason = GUID("BAC568A7-4ED2-438C-8350-E05237BD04EF");
            public static readonly Guid ForceStoreUpdateGoogle = GUID("D350AF02-ACEC-46F5-BF82-92131AAEB61A");
            public static readonly Guid ForceStoreUpdateGoogleReason = GUID("6364FBD7-D00D-4DC1-A60A-E373F45A7766");
            public static readonly Guid ForceStoreUpdateWindows = GUID("5211B2D9-D24E-4C2D-A21D-335FE7DA440B");
            public static readonly Guid ForceStoreUpdateWindowsReason = GUID("DEAF3A80-60E2-4769-8D91-FC13A3F4B445");
            public static readonly Guid googleanalytics = GUID("0E2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid GoogleApiKey = GUID("A9EE2152-88BD-40E5-BE78-A2178252155C");
            public static readonly Guid GooglePlusClientKey = GUID("E0D45680-C2C4-4E8A-86D0-430DE60D51DC");
            public static readonly Guid GooglePlusClientSecret = GUID("30EE6A9A-B38A-405C-A3F9-20A594E6661C");
            public static readonly Guid HeaderImage = GUID("9446DEA9-0244-47AB-9E38-39DD9BA982D2");
            public static readonly Guid HtmlPublishUrl = GUID("3AEEC666-4436-4C32-825A-69538D8F0BA2");
            public static readonly Guid HtmlQRCode = GUID("6C0E7187-4764-425B-934E-C25F7D9BC1C3");
            /// <summary>
            /// The two iPad splash identifiers cover landscape and portrait separately; neither
            /// stands in for the other.
            /// </summary>
            public static readonly Guid iPadSplashLandscape = GUID("B57A7589-5644-4B00-9E1E-99586DCCE27D");
            public static readonly Guid iPadSplashPortrait = GUID("BDE45BF8-A416-41F6-AE64-A2F7350B1D86");
            public static readonly Guid IsAnalyticsEnabled = GUID("746C8F0F-E517-4D96-8160-9C706A0561AB");
            public static readonly Guid IsLogsEnabled = GUID("784C0BD3-FF72-432A-8D0B-1ED7D6DE4E71");
            public static readonly Guid IsSubscription = GUID("D3F31B90-F4E5-4FB4-8934-743745D1349B");
            public static readonly Guid IsUserLoginEnabled = GUID("EAE373A6-BC4E-4248-95A0-49623E10A794");
            public static readonly Guid IsUserLoginRequired = GUID("DF78BDC1-BA6E-41AC-BB74-3302823E77D0");
            public static readonly Guid IsWhitelabeled = GUID("F17385D7-2BAF-4719-A816-40F778D15F00");
            public static readonly Guid Languages = GUID("8E3B37D8-D254-4793-830D-79295097B5A4");
            /// <summary>
            /// Latitude and Longitude are separate identifiers; nothing here ties the two together
            /// or checks the ranges of their values.
            /// </summary>
            public static readonly Guid Latitude = GUID("5133FA1D-CBD1-4C45-BEC6-6B4C69F87DB5");
            public static readonly Guid LinkedInClientKey = GUID("E465AB5B-DD07-44CE-846A-95A774DACC4A");
            public static readonly Guid LinkedInClientSecret = GUID("CA9F5583-E700-4548-975F-F5D27E9FE7A2");
            public static readonly Guid LockImage = GUID("421A35AC-75BB-47FD-B32F-00702A7D1425");
            public static readonly Guid LockKey = GUID("3AC4CD98-46C6-4B8B-9EB2-0317B622D6E9");
            public static readonly Guid LoginDescription = GUID("919D3955-47CC-46EB-B4B5-59BA023BAD47");
            public static readonly Guid LoginProviders = GUID("618BC3C0-F103-486A-AF9C-74427FC39495");
            public static readonly Guid Longitude = GUID("3D46AF53-3E1D-4EA2-B8DE-F0DF9098F9FD");
            public static readonly Guid MakeAppsite = GUID("1082CD19-0CF8-4504-90D4-6083A4030A0D");
            public static readonly Guid OpenAllUrlsInExternalBrowser = GUID("B112D8BE-E6E2-4FB8-9150-23B2C309B822");
            public static readonly Guid OriginalApplicationId = GUID("312B102E-FBD6-E111-BE16-00155D130A1E");
            /// <summary>
            /// The identifier names an interval property only; this class fixes neither the unit
            /// nor the range of its value, and the same holds for UpdateCheckInterval below.
            /// </summary>
            public static readonly Guid PushLogsInterval = GUID("245597EE-6D0E-472C-B0E8-6D5EC448C075");
            public static readonly Guid QRCode = GUID("292A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid RegisterUpgradeCode = GUID("71E632B0-8B5D-17A1-CFC8-F9A5B57CC3D8");
            public static readonly Guid ResellerId = GUID("D45BE571-4320-448A-AB3E-2E274F300358");
            public static readonly Guid ShowNavigationbar = GUID("55C8A3E9-A41E-49C0-939B-AEC3B481CF8C");
            public static readonly Guid ShowTitle = GUID("14266EBF-E2BC-4515-BD90-4627F470D1C0");
            /// <summary>
            /// Splashscreen and the device-specific variants after it are separate identifiers;
            /// nothing in this class makes a device variant fall back to Splashscreen.
            /// </summary>
            public static readonly Guid Splashscreen = GUID("2D2B102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid SplashscreenIPhone5 = GUID("14DAFC73-5164-4F96-B1A9-BCD9E9E44954");
            public static readonly Guid SplashscreenIPhone6 = GUID("0DE6CAF3-67A9-406A-9407-F3EE99E12DE9");
            public static readonly Guid SplashscreenIPhone6Plus = GUID("87547C5C-D1F1-43EC-947A-43F4B0521C56");
            public static readonly Guid SplashscreenIPhoneX = GUID("AB375A72-A63F-4612-8818-697C9604D4F7");
            public static readonly Guid StoreAppInApplicationStore = GUID("576B64D7-E939-4153-87FF-AAA066DCA524");
            public static readonly Guid StoreUpdateNeeded = GUID("A962C073-6307-44BA-8BD2-EF65D13EF7F3");
            public static readonly Guid Tagline = GUID("0A0C0085-567A-45C6-9F34-654C9F9E63E7");
            public static readonly Guid thema = GUID("0D2A102E-FBD6-E111-BE16-00155D130A1E");
            public static readonly Guid TitleImage = GUID("2E2B102E-FBD6-E111-BE16-00155D130A1E");
            /// <summary>
            /// The four Twitter identifiers are independent, and nothing here checks that their
            /// values are set together.
            /// </summary>
            public static readonly Guid TwitterAccessToken = GUID("83BC075E-B277-4557-AB2F-180126473331");
            public static readonly Guid TwitterAccessTokenSecret = GUID("11B0B296-5D74-4E2D-AA76-7E1811C0FBBB");
            public static readonly Guid TwitterConsumerKey = GUID("8615B84F-DBCC-4483-8CA9-D33A506DD7DB");
            public static readonly Guid TwitterConsumerKeySecret = GUID("666160DD-0131-4B6A-B5F9-9F967108AFE0");
            public static readonly Guid UpdateCheckInterval = GUID("E83263D8-B65D-43C0-91B0-34760D9BCF9D");
            public static readonly Guid UstreamDevKey = GUID("74A56290-6F6E-47A6-86FC-4C1C7ECC0260");
            public static readonly Guid WhitelabelFriendlyName = GUID("642B6329-5032-4152-B4B4-B854B2328D44");
            public static readonly Guid WP8FlurryAnalytics = GUID("FFE099BE-4770-4B43-B7D4-E3AD20412089");

            /// <summary>
            /// String twins of the Guid fields above, usable in attribute arguments and switch case
            /// labels where a Guid field is not allowed. The names repeat the field names exactly,
            /// including lowercase ones such as thema, googleanalytics and flurryanalytics, so
            /// every pair can be matched by name.
            /// </summary>
            internal static class Constants {
                /// <summary>
                /// Guid.Parse of this text gives a Guid whose ToString() writes the same digits in
                /// lowercase. A round trip through Guid followed by == therefore fails;
                /// OrdinalIgnoreCase, or comparing the parsed Guid values, matches.
                /// </summary>
                public const string AdMobId = "1991B429-720E-44C4-9A6B-6F260FE00038";
                public const string AllowDownloadFromAppsite = "98F9C9BB-07D3-4787-9085-27FAC03F1F8A";
                public const string AllowUserRegistration = "1F2F0264-41CC-46FA-9C7C-DAE232FD9558";
                public const string AndroidFlurryanalytics = "733F8D72-3504-455D-AA6B-386A2C4CED87";
                public const string AnimatedSplashscreen1 = "CF2D7FF1-DEB1-40A8-97FA-2E1FF76F248F";
                public const string AnimatedSplashscreen2 = "FAEB5401-7885-45E1-9BD6-A6A2CFBE2991";
                public const string AnimatedSplashscreen3 = "44D196DE-6AC2-4E1F-AC2A-BAC2EDA44FDA";
                public const string AnimatedSplashscreen4 = "7B0249BE-177D-4210-B978-F14501D8F101";
                public const string AnimatedSplashscreen5 = "E6E84D2B-CC95-4CAD-B9B2-3904518C26A3";
                public const string AnimatingSplashScreen = "B5B2BD5B-9EC4-4A4A-8487-496BBDB9CFD2";
                public const string AppCategory = "0C6FC120-CDE6-4EF3-AABA-E3B2E876B217";
                public const string AppCategoryIsMain = "3857A3DD-9BAA-49E3-A475-0A93F877D2D5";
                public const string AppFiguresId = "D92A102E-FBD6-E111-BE16-00155D130A1E";
                public const string AppleStorePassword = "9707DD9A-40A4-4FD7-91AF-6930BFF67C22";
                public const string AppleStoreUsername = "FDCA37FC-B961-4E89-853A-70EEA9CA9FF3";
                public const string ApplicationImages = "F7D0F854-4C5A-4A74-B9D9-276E6E3D560A";
                public const string ApplicationStatus = "100A9433-89EB-4737-8AE7-C59F1DDBDA55";
                public const string ApplicationStatusAmazon = "291530C5-4D3C-4C42-A737-C892660E81C5";
                public const string ApplicationStatusApple = "42C0F7BD-8095-497D-AA5F-72718F8F8675";
                public const string ApplicationStatusGoogle = "670FF846-A312-4664-86C2-37275B3EDCBC";
                public const string ApplicationStatusWindowsPhone = "BFAF1AC4-DA4D-4FA6-AE3E-47BCF3B0C50F";
                public const string AppSiteDownloadPassword = "5EB61BBC-337D-4577-B2AA-93154A53BE2E";
                public const string AppType = "087C7C53-070B-4DEA-A985-8A68CA066568";
                public const string AppTypeOld = "E8B6AA95-A69D-408B-913C-6320EAAD4E59";
                public const string BuildIOS8 = "2EEF4FB1-5EF0-4E05-B195-416B50481F3D";
                public const string CName = "1568FDC1-0B00-4B89-A014-623E44369C72";
                public const string CurrencySelector = "3633B01D-123E-447E-8EAE-8497B3D96A16";
                public const string DefaultLanguage = "CF5700BD-1245-4FA8-92B9-3820EEDF9CCA";
                public const string Delay = "12299068-4588-48D8-84C9-92D1FAD294CD";
                public const string DemoUser = "3C6EE2D1-4CC0-4633-B70E-F1BFD301AA30";
                public const string Duration = "56E902B3-3797-42A2-98CB-DEE59D2F45AF";
                public const string EnableiPad = "D3265BFF-ED9C-4CA0-A369-EF71F92C656F";
                /// <summary>
                /// Like the other credential-named members here, this is only the property's
                /// identifier; the value it names is not held in this class.
                /// </summary>
                public const string FacebookAppId = "8DE9542E-464E-C619-E36C-1392643E2C19";
                public const string FacebookAppSecret = "2BBE781A-272A-2BAF-115C-782A1974FDC9";
                public const string FirstPayDate = "2630D19D-F80B-42DC-9D26-8FA331D95D4F";
                public const string FirstPublishDateApple = "C826C4B9-B3DC-4ECC-B069-C2A633D0EECB";
                public const string FirstPublishDateGoogle = "0C8883E5-5AD6-494B-B5D0-D24DB5921DF7";
                public const string FirstPublishDateWindowsPhone = "4AE5692E-31F0-4718-8BF4-F9E47BA9056D";
                public const string FirstSubmitDateApple = "F13A0172-3733-4760-AAA5-A5AE06F4A1F4";
                public const string FirstSubmitDateGoogle = "83D0F813-0BA5-446B-AE67-CBA021614657";
                public const string FirstSubmitDateWindowsPhone = "3C2E475A-F46E-4B0D-B869-4B1BEDFE09C7";
                public const string flurryanalytics = "89B1ED16-E666-4721-89FB-C19101AB27F9";
                public const string ForceStoreUpdateApple = "91BEABE4-FAE1-45F2-A512-1978C8479ECE";
                public const string ForceStoreUpdateAppleReason = "BAC568A7-4ED2-438C-8350-E05237BD04EF";
                public const string ForceStoreUpdateGoogle = "D350AF02-ACEC-46F5-BF82-92131AAEB61A";
                public const string ForceStoreUpdateGoogleReason = "6364FBD7-D00D-4DC1-A60A-E373F45A7766";
                public const string ForceStoreUpdateWindows = "5211B2D9-D24E-4C2D-A21D-335FE7DA440B";
                public const string ForceStoreUpdateWindowsReason = "DEAF3A80-60E2-4769-8D91-FC13A3F4B445";
                public const string googleanalytics = "0E2A102E-FBD6-E111-BE16-00155D130A1E";
                public const string GoogleApiKey = "A9EE2152-88BD-40E5-BE78-A2178252155C";
                public const string GooglePlusClientKey = "E0D45680-C2C4-4E8A-86D0-430DE60D51DC";
                public const string GooglePlusClientSecret = "30EE6A9A-B38A-405C-A3F9-20A594E6661C";
                public const string HeaderImage = "9446DEA9-0244-47AB-9E38-39DD9BA982D2";
                public const string HtmlPublishUrl = "3AEEC666-4436-4C32-825A-69538D8F0BA2";
                public const string HtmlQRCode = "6C0E7187-4764-425B-934E-C25F7D9BC1C3";
                public const string iPadSplashLandscape = "B57A7589-5644-4B00-9E1E-99586DCCE27D";
                public const string iPadSplashPortrait = "BDE45BF8-A416-41F6-AE64-A2F7350B1D86";
                public const string IsAnalyticsEnabled = "746C8F0F-E517-4D96-8160-9C706A0561AB";
                public const string IsLogsEnabled = "784C0BD3-FF72-432A-8D0B-1ED7D6DE4E71";
                public const string IsSubscription = "D3F31B90-F4E5-4FB4-8934-743745D1349B";
                public const string IsUserLoginEnabled = "EAE373A6-BC4E-4248-95A0-49623E10A794";
                public const string IsUserLoginRequired = "DF78BDC1-BA6E-41AC-BB74-3302823E77D0";
                public const string IsWhitelabeled = "F17385D7-2BAF-4719-A816-40F778D15F00";
                public const string Languages = "8E3B37D8-D254-4793-830D-79295097B5A4";
                public const string Latitude = "5133FA1D-CBD1-4C45-BEC6-6B4C69F87DB5";
                public const string LinkedInClientKey = "E465AB5B-DD07-44CE-846A-95A774DACC4A";
                public const string LinkedInClientSecret = "CA9F5583-E700-4548-975F-F5D27E9FE7A2";
                public const string LockImage = "421A35AC-75BB-47FD-B32F-00702A7D1425";
                public const string LockKey = "3AC4CD98-46C6-4B8B-9EB2-0317B622D6E9";
                public const string LoginDescription = "919D3955-47CC-46EB-B4B5-59BA023BAD47";
                public const string LoginProviders = "618BC3C0-F103-486A-AF9C-74427FC39495";
                public const string Longitude = "3D46AF53-3E1D-4EA2-B8DE-F0DF9098F9FD";
                public const string MakeAppsite = "1082CD19-0CF8-4504-90D4-6083A4030A0D";
                public const string OpenAllUrlsInExternalBrowser = "B112D8BE-E6E2-4FB8-9150-23B2C309B822";
                public const string OriginalApplicationId = "312B102E-FBD6-E111-BE16-00155D130A1E";
                public const string PushLogsInterval = "245597EE-6D0E-472C-B0E8-6D5EC448C075";
                public const string QRCode = "292A102E-FBD6-E111-BE16-00155D130A1E";
                /// <summary>
                /// The text is compared exactly as written, so any change must also be made to the
                /// Guid field RegisterUpgradeCode above.
                /// </summary>
                public const string RegisterUpgradeCode = "71E632B0-8B5D-17A1-CFC8-F9A5B57CC3D8";
                public const string ResellerId = "D45BE571-4320-448A-AB3E-2E274F300358";
                public const string ShowNavigationbar = "55C8A3E9-A41E-49C0-939B-AEC3B481CF8C";
                public const string ShowTitle = "14266EBF-E2BC-4515-BD90-4627F470D1C0";
                public const string Splashscreen = "2D2B102E-FBD6-E111-BE16-00155D130A1E";
                public const string SplashscreenIPhone5 = "14DAFC73-5164-4F96-B1A9-BCD9E9E44954";
                public const string SplashscreenIPhone6 = "0DE6CAF3-67A9-406A-9407-F3EE99E12DE9";
                public const string SplashscreenIPhone6Plus = "87547C5C-D1F1-43EC-947A-43F4B0521C56";
                public const string SplashscreenIPhoneX = "AB375A72-A63F-4612-8818-697C9604D4F7";
                public const string StoreAppInApplicationStore = "576B64D7-E939-4153-87FF-AAA066DCA524";
                public const string StoreUpdateNeeded = "A962C073-6307-44BA-8BD2-EF65D13EF7F3";
                public const string Tagline = "0A0C0085-567A-45C6-9F34-654C9F9E63E7";
                public const string thema = "0D2A102E-FBD6-E111-BE16-00155D130A1E";
                public const string TitleImage = "2E2B102E-FBD6-E111-BE16-00155D130A1E";
                public const string TwitterAccessToken = "83BC075E-B277-4557-AB2F-180126473331";
                public const string TwitterAccessTokenSecret = "11B0B296-5D74-4E2D-AA76-7E1811C0FBBB";
                public const string TwitterConsumerKey = "8615B84F-DBCC-4483-8CA9-D33A506DD7DB";
                public const string TwitterConsumerKeySecret = "666160DD-0131-4B6A-B5F9-9F967108AFE0";
                public const string UpdateCheckInterval = "E83263D8-B65D-43C0-91B0-34760D9BCF9D";
                public const string UstreamDevKey = "74A56290-6F6E-47A6-86FC-4C1C7ECC0260";
                public const string WhitelabelFriendlyName = "642B6329-5032-4152-B4B4-B854B2328D44";
                /// <summary>
                /// The list ends with the same member as the Guid fields above. An identifier added
                /// to one list and not the other is reachable in only one form, and code that moves
                /// between the two forms would miss it.
                /// </summary>
                public const string WP8FlurryAnalytics = "FFE099BE-4770-4B43-B7D4-E3AD20412089";
            }
        }
        #endregion Application Info
    }
    #endregion Property Definitions
}
