#pragma warning disable 1591

namespace Pelvedor
{
    internal static partial class Environment
    {
        /// <summary>
        /// Applications groups top-level Guid fields, the StoreDemoApps list, two nested groups
        /// (SocialBooster and Blue) that have their own Constants, and a Constants class of strings
        /// for the top-level entries. Static fields in this class are initialised in the order they
        /// appear, and StoreDemoApps relies on that order.
        /// </summary>
        public static class Applications
        {
            /// <summary>
            /// Views and PelvedorViews share one value, written in lower case here and in upper case
            /// below. The two Guids are equal, but their text forms in Constants differ in case, so
            /// an ordinal string comparison treats them as different.
            /// </summary>
            public static readonly System.Guid Views = Environment.GUID("16ed0657-01d8-4be3-91ae-20424894676c");
            /// <summary>
            /// Vis and Sollevan are written in upper-case hex, but Guid.ToString() always produces
            /// lower-case hex. An ordinal comparison of a Guid's ToString() with Constants.Vis
            /// therefore yields false even for the same identifier. Parse the string or compare
            /// with StringComparison.OrdinalIgnoreCase instead.
            /// </summary>
            public static readonly System.Guid Vis = Environment.GUID("6230F026-FBD6-E111-BE16-00155D130A1E");
            public static readonly System.Guid Sollevan = Environment.GUID("D030F026-FBD6-E111-BE16-00155D130A1E");
            public static readonly System.Guid PelvedorStyles = Environment.GUID("4C0DE405-EE90-45B7-9F8F-58EF7B01DA81");
            public static readonly System.Guid PelvedorWizards = Environment.GUID("680FAF5E-84CF-4935-B5BC-B750EC7C55B4");
            public static readonly System.Guid PelvedorImages = Environment.GUID("AD41C38D-D569-471B-B8BE-EC0E138C420E");
            public static readonly System.Guid PelvedorDefaultDesigner = Environment.GUID("B0F605F4-EE3F-48D0-8E29-DD46A617B6EB");
            public static readonly System.Guid PelvedorWebservices = Environment.GUID("2592A8F8-AA11-4599-A894-CECB4C56B6B4");
            /// <summary>
            /// Unlike its neighbours, this text is in lower case. Lower-case entries such as this
            /// one match Guid.ToString() output ordinally, and the upper-case ones do not, so each
            /// entry's casing decides whether a plain string match works.
            /// </summary>
            public static readonly System.Guid PelvedorExampleData = Environment.GUID("ec66ac74-1747-48ff-8247-617c7b454a80");
            public static readonly System.Guid PelvedorViews = Environment.GUID("16ED0657-01D8-4BE3-91AE-20424894676C");
            public static readonly System.Guid AnalyticsDemo = Environment.GUID("638778B5-091E-41CA-B11F-BFCAD0549D5D");
            public static readonly System.Guid PelvedorAdmin = Environment.GUID("869BC32F-00F0-44C7-868A-1F3A8716FC59");
            public static readonly System.Guid DefaultSkin = Environment.GUID("4fc55520-6c00-11e4-9424-22000ae513be");
            public static readonly System.Guid Armin = Environment.GUID("9780F291-FDBE-4320-BDC9-3F43AFDA1E27");
            public static readonly System.Guid Previewer = Environment.GUID("61F5A710-1406-42CA-803B-F581A1B9A1B3");
            public static readonly System.Guid NTRPRS = Environment.GUID("07B9CEDF-80F4-4768-B8CC-5DAED1E44276");
            public static readonly System.Guid Whitelabel = Environment.GUID("2D0968B8-D04E-49C0-96C0-10D1F7959FA1");
            public static readonly System.Guid GamesIndustry = Environment.GUID("440D3E67-CC3E-11E2-9417-12313C09C951");
            public static readonly System.Guid ADE = Environment.GUID("4B7A1190-DE50-11E2-9417-12313C0519F3");
            public static readonly System.Guid CategoryAlletra = Environment.GUID("d604f69e-20b1-11e5-80ca-00155d130a43");
            public static readonly System.Guid CategorySolneRio = Environment.GUID("9508B04D-61BF-11E5-80D2-00155D130A43");
            public static readonly System.Guid CategoryEnduranceApi = Environment.GUID("9B571116-62A7-11E5-80D2-00155D130A43");
            public static readonly System.Guid CategoryWebshop = Environment.GUID("FBE92CB9-C645-11E4-80C0-00155D130A43");
            public static readonly System.Guid CategoryMusic = Environment.GUID("9F1A1535-A9C4-488A-89E0-BB640584CE98");
            public static readonly System.Guid CategoryHealthBeauty = Environment.GUID("17307F58-3116-11E5-80D0-00155D130A43");
            public static readonly System.Guid CategoryRestaurant = Environment.GUID("2D9DA7FA-C0D7-4229-ADD8-276518780EDC");
            public static readonly System.Guid CategoryPersonal = Environment.GUID("73E0CB68-6923-4848-B09D-545981487046");
            public static readonly System.Guid CategoryLocalBusiness = Environment.GUID("CD87F591-D3C7-11E4-80C0-00155D130A43");
            /// <summary>
            /// The seven StoreDemo entries from here down are collected into StoreDemoApps. A new
            /// store demo identifier added here is left out of that list unless it is also added to
            /// the list's initializer.
            /// </summary>
            public static readonly System.Guid StoreDemoData = Environment.GUID("91bba48d-45e1-832b-55ab-5c17873c76d9");
            public static readonly System.Guid StoreMenuDemoData = Environment.GUID("9ff1c3e6-43c1-77b4-060c-adbdde640923");
            public static readonly System.Guid StoreDemoHealthBeauty = Environment.GUID("259da9e3-82eb-4ad9-6cdf-4ae6a50168cd");
            public static readonly System.Guid StoreDemoLocalBusiness = Environment.GUID("39aa2fc3-35f1-8cb0-8711-38129fc8adfe");
            public static readonly System.Guid StoreDemoFoodDrinks = Environment.GUID("fe2e216c-dfc3-b6af-c5e7-bd801f0914e8");
            public static readonly System.Guid StoreDemoPersonal = Environment.GUID("42F00F22-798A-9B57-AABD-2ACC8A29BD4A");
            public static readonly System.Guid StoreDemoMusic = Environment.GUID("545df0a6-6f0d-bec1-af43-46fe73ce851b");
            /// <summary>
            /// Static field initializers run from top to bottom, so all seven Guids above are
            /// already set when this list is built. Moving this line above them would put
            /// Guid.Empty in the list for each field not yet assigned. readonly only fixes the
            /// reference: callers can still Add, Remove or Clear items, and every user of the list
            /// sees the change. Contains uses Guid equality, so
            /// StoreDemoApps.Contains(StoreDemoMusic) is true, with that entry at index 6.
            /// </summary>
            public static readonly System.Collections.Generic.List<System.Guid> StoreDemoApps = new System.Collections.Generic.List<System.Guid>() { StoreDemoData, StoreMenuDemoData, StoreDemoHealthBeauty, StoreDemoLocalBusiness, StoreDemoFoodDrinks, StoreDemoPersonal, StoreDemoMusic };
            
            /// <summary>
            /// SocialBooster groups two identifiers, each with a Guid field and a string twin in
            /// its own Constants class, apart from the top-level Applications.Constants.
            /// </summary>
            public static class SocialBooster
            {
		        /// <summary>
		        /// Unlike the other Guid fields in this document, these two are not readonly, so
		        /// code in the assembly can assign them at run time. The Constants strings below
		        /// are const and cannot change, so after such an assignment the Guid and its string
		        /// form no longer agree.
		        /// </summary>
		        public static System.Guid DemoApplicationDevelopment = Environment.GUID("ED0684BE-4C29-40E2-B7AF-7B08C2ECFEB6");
		        public static System.Guid DemoApplicationTest = Environment.GUID("123E5A6E-31F3-42A5-B9A5-5BC6549D178F");

                public static class Constants
                {
			        /// <summary>
			        /// Same text as the Guid field of the same name above, held as a const so it
			        /// can stand where C# needs a compile-time value, such as a case label in a
			        /// switch on strings.
			        /// </summary>
			        public const string DemoApplicationDevelopment = "ED0684BE-4C29-40E2-B7AF-7B08C2ECFEB6";
			        public const string DemoApplicationTest = "123E5A6E-31F3-42A5-B9A5-5BC6549D178F";
                }

            }
            
            /// <summary>
            /// Unlike its sibling groups, Blue is a non-static class with a public constructor.
            /// Every member is static, so an instance carries no data of its own, and all access
            /// goes through the type name.
            /// </summary>
            public class Blue
            {
                public Blue() {}
	            /// <summary>
	            /// SalesForceObject and Course are in upper case while the rest of Blue is lower
	            /// case. This matters only for string comparisons that do not ignore case.
	            /// </summary>
	            public static readonly System.Guid SalesForceObject = Environment.GUID("5795ACEF-AFC8-4BBF-B74A-94BC605E6052");
	            public static readonly System.Guid Foursquare = Environment.GUID("7d9c952a-8f15-41d7-869c-87a26b6f6be2");
	            public static readonly System.Guid GoogleReviews = Environment.GUID("9434a968-70e8-11e4-80be-00155d130a43");
	            public static readonly System.Guid WordPressPosts = Environment.GUID("47cdcf85-183e-428c-9b0c-4d74296db771");
	            public static readonly System.Guid WordPressPage = Environment.GUID("5bc6835b-8aba-4851-8d04-7df08fa111a6");
	            public static readonly System.Guid YouTubeChannel = Environment.GUID("3252b1b1-41f1-48f4-884a-de412ba61bd3");
	            public static readonly System.Guid YouTubeUploads = Environment.GUID("92ff7585-722b-4abd-87fe-fb965b193f61");
	            public static readonly System.Guid FacebookPhotos = Environment.GUID("2b234962-1320-403f-99bf-f670c157c2f4");
	            public static readonly System.Guid Instagram = Environment.GUID("75157fe4-1e6e-47f5-ba13-e00cc54d4f8e");
	            public static readonly System.Guid Social = Environment.GUID("affb227a-e2ff-4481-a6df-5d742202efa6");
	            public static readonly System.Guid Course = Environment.GUID("B9B5B1C9-1B7D-48D7-A0B2-228E05CB92B9");
	            public static readonly System.Guid WineList = Environment.GUID("5047138f-4bae-4cbd-951b-15f85f35d3e8");
	            public static readonly System.Guid SinglePlatformServices = Environment.GUID("8792b39f-f58c-11e5-80e1-00155d130a43");
		        
                /// <summary>
                /// Holds string twins for all thirteen Blue fields. WineList and Course are listed
                /// in the opposite order from the fields, which has no effect because each constant
                /// is used by name.
                /// </summary>
                public static class Constants
                {
		            public const string SalesForceObject = "5795ACEF-AFC8-4BBF-B74A-94BC605E6052";
		            public const string Foursquare = "7d9c952a-8f15-41d7-869c-87a26b6f6be2";
		            public const string GoogleReviews = "9434a968-70e8-11e4-80be-00155d130a43";
		            public const string WordPressPosts = "47cdcf85-183e-428c-9b0c-4d74296db771";
		            public const string WordPressPage = "5bc6835b-8aba-4851-8d04-7df08fa111a6";
		            public const string YouTubeChannel = "3252b1b1-41f1-48f4-884a-de412ba61bd3";
		            public const string YouTubeUploads = "92ff7585-722b-4abd-87fe-fb965b193f61";
		            public const string FacebookPhotos = "2b234962-1320-403f-99bf-f670c157c2f4";
		            public const string Instagram = "75157fe4-1e6e-47f5-ba13-e00cc54d4f8e";
		            public const string Social = "affb227a-e2ff-4481-a6df-5d742202efa6";
		            public const string WineList = "5047138f-4bae-4cbd-951b-15f85f35d3e8";
		            public const string Course = "B9B5B1C9-1B7D-48D7-A0B2-228E05CB92B9";
		            public const string SinglePlatformServices = "8792b39f-f58c-11e5-80e1-00155d130a43";
                }
            }
            /// <summary>
            /// String twins of the top-level Applications fields. ReleaseNotes appears only here
            /// and has no Guid field, so code that needs it as a Guid must parse it, for example
            /// with System.Guid.Parse.
            /// </summary>
            public static class Constants
            {
		        /// <summary>
		        /// This differs only in case from PelvedorViews. Code that switches on these strings
		        /// must normalise case first, or a switch may match one spelling and miss the
		        /// other.
		        /// </summary>
		        public const string Views = "16ed0657-01d8-4be3-91ae-20424894676c";
		        public const string Vis = "6230F026-FBD6-E111-BE16-00155D130A1E";
		        public const string Sollevan = "D030F026-FBD6-E111-BE16-00155D130A1E";
		        public const string PelvedorStyles = "4C0DE405-EE90-45B7-9F8F-58EF7B01DA81";
		        public const string PelvedorWizards = "680FAF5E-84CF-4935-B5BC-B750EC7C55B4";
		        public const string PelvedorImages = "AD41C38D-D569-471B-B8BE-EC0E138C420E";
		        public const string PelvedorWebservices = "2592A8F8-AA11-4599-A894-CECB4C56B6B4";
		        public const string PelvedorDefaultDesigner = "B0F605F4-EE3F-48D0-8E29-DD46A617B6EB";
		        public const string PelvedorExampleData = "ec66ac74-1747-48ff-8247-617c7b454a80";
		        public const string PelvedorViews = "16ED0657-01D8-4BE3-91AE-20424894676C";
		        public const string AnalyticsDemo = "638778B5-091E-41CA-B11F-BFCAD0549D5D";
		        public const string PelvedorAdmin = "869BC32F-00F0-44C7-868A-1F3A8716FC59";
		        public const string DefaultSkin = "4fc55520-6c00-11e4-9424-22000ae513be";
		        public const string Armin = "9780F291-FDBE-4320-BDC9-3F43AFDA1E27";
		        public const string Previewer = "61F5A710-1406-42CA-803B-F581A1B9A1B3";
		        public const string NTRPRS = "07B9CEDF-80F4-4768-B8CC-5DAED1E44276";
		        public const string Whitelabel = "2D0968B8-D04E-49C0-96C0-10D1F7959FA1";
		        public const string ReleaseNotes = "C40CD52F-7EB0-477B-A202-688216B1C237";
		        public const string GamesIndustry = "440D3E67-CC3E-11E2-9417-12313C09C951";
		        public const string ADE = "4B7A1190-DE50-11E2-9417-12313C0519F3";
		        public const string CategoryAlletra = "d604f69e-20b1-11e5-80ca-00155d130a43";
		        public const string CategorySolneRio = "9508B04D-61BF-11E5-80D2-00155D130A43";
		        public const string CategoryEnduranceApi = "9B571116-62A7-11E5-80D2-00155D130A43";
		        public const string CategoryWebshop = "FBE92CB9-C645-11E4-80C0-00155D130A43";
		        public const string CategoryMusic = "9F1A1535-A9C4-488A-89E0-BB640584CE98";
		        public const string CategoryHealthBeauty = "17307F58-3116-11E5-80D0-00155D130A43";
		        public const string CategoryRestaurant = "2D9DA7FA-C0D7-4229-ADD8-276518780EDC";
		        public const string CategoryPersonal = "73E0CB68-6923-4848-B09D-545981487046";
		        public const string CategoryLocalBusiness = "CD87F591-D3C7-11E4-80C0-00155D130A43";
		        public const string StoreDemoData = "91bba48d-45e1-832b-55ab-5c17873c76d9";
		        public const string StoreMenuDemoData = "9ff1c3e6-43c1-77b4-060c-adbdde640923";
		        public const string StoreDemoHealthBeauty = "259da9e3-82eb-4ad9-6cdf-4ae6a50168cd";
		        public const string StoreDemoLocalBusiness = "39aa2fc3-35f1-8cb0-8711-38129fc8adfe";
		        public const string StoreDemoFoodDrinks = "fe2e216c-dfc3-b6af-c5e7-bd801f0914e8";
		        /// <summary>
		        /// The only upper-case entry among the StoreDemo strings. A case-sensitive match
		        /// against lower-case text, such as a Guid's ToString(), misses this entry while
		        /// matching the other six.
		        /// </summary>
		        public const string StoreDemoPersonal = "42F00F22-798A-9B57-AABD-2ACC8A29BD4A";
		        public const string StoreDemoMusic = "545df0a6-6f0d-bec1-af43-46fe73ce851b";
            }
        }
        
        /// <summary>
        /// Identifiers for images: nine Guid fields, each paired with a string twin of the same
        /// name in Images.Constants.
        /// </summary>
        public static class Images
        {
	        public static readonly System.Guid Twitter = Environment.GUID("484189c3-3c24-45fd-bd59-563d24199bba");
	        public static readonly System.Guid Facebook = Environment.GUID("9b08e8b6-4818-4b9b-a45c-2bd6e205ab67");
	        public static readonly System.Guid Rss = Environment.GUID("7e21efcc-131e-4d99-b770-3635bcd3be0b");
	        public static readonly System.Guid Rss2 = Environment.GUID("7bcac4f7-f415-47a2-ba27-b2095c98d3c5");
	        /// <summary>
	        /// Images.Video is a different value from CmsTypes.Video, so the shared name does not
	        /// mean a shared identifier; pick the group by context.
	        /// </summary>
	        public static readonly System.Guid Video = Environment.GUID("358231d6-1ccf-482c-a71c-142b0b79210f");
	        public static readonly System.Guid Video2 = Environment.GUID("581f07df-6b7e-47f5-9459-debce2c18649");
	        /// <summary>
	        /// Monetize is the only upper-case entry in Images. A case-sensitive text match treats
	        /// it differently from its eight neighbours.
	        /// </summary>
	        public static readonly System.Guid Monetize = Environment.GUID("683E85D7-D7C4-473C-95AD-CD7B3188298D");
	        public static readonly System.Guid Photo = Environment.GUID("8460e9da-5e4c-48ba-8e43-a0756046043e");
	        public static readonly System.Guid Person = Environment.GUID("56d83a09-c70c-46ab-ba8e-547c35726c59");
		    
            public static class Constants
            {
		        public const string Twitter = "484189c3-3c24-45fd-bd59-563d24199bba";
		        public const string Facebook = "9b08e8b6-4818-4b9b-a45c-2bd6e205ab67";
		        public const string Rss = "7e21efcc-131e-4d99-b770-3635bcd3be0b";
		        public const string Rss2 = "7bcac4f7-f415-47a2-ba27-b2095c98d3c5";
		        public const string Video = "358231d6-1ccf-482c-a71c-142b0b79210f";
		        public const string Video2 = "581f07df-6b7e-47f5-9459-debce2c18649";
		        public const string Monetize = "683E85D7-D7C4-473C-95AD-CD7B3188298D";
		        public const string Photo = "8460e9da-5e4c-48ba-8e43-a0756046043e";
		        public const string Person = "56d83a09-c70c-46ab-ba8e-547c35726c59";
            }
        }
        /// <summary>
        /// DataDefinitions.Sollevan is a different value from Applications.Sollevan, so the shared
        /// name does not mean a shared identity.
        /// </summary>
        public static class DataDefinitions
        {
	        public static readonly System.Guid Sollevan = Environment.GUID("1A29102E-FBD6-E111-BE16-00155D130A1E");
		    
            /// <summary>
            /// This is the text form of DataDefinitions.Sollevan.
            /// </summary>
            public static class Constants
            {
		        public const string Sollevan = "1A29102E-FBD6-E111-BE16-00155D130A1E";
            }
        }
        /// <summary>
        /// Identifiers for data tables. DataTables.Constants holds twenty-one strings for nineteen
        /// Guid fields: Appointment and AppointmentResourceAvailability exist only as text.
        /// </summary>
        public static class DataTables
        {
	        public static readonly System.Guid Application = Environment.GUID("9129F026-FBD6-E111-BE16-00155D130A1E");
	        /// <summary>
	        /// ApplicationItem has the same text as DataFields.ApplicationItemId. A dictionary
	        /// keyed by Guid that takes entries from both groups would collide on it, so telling
	        /// the two apart needs the group as well as the value.
	        /// </summary>
	        public static readonly System.Guid ApplicationItem = Environment.GUID("9229F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid CmsList = Environment.GUID("9529F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid CmsListType = Environment.GUID("9729F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid DataTable = Environment.GUID("9A29F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid WebService = Environment.GUID("17687FE6-372E-E211-B5B0-00155D130A1E");
	        public static readonly System.Guid Widget = Environment.GUID("A029F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid PropertyDefinition = Environment.GUID("9E29F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid DataField = Environment.GUID("9929F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid DataTypeEnum = Environment.GUID("9C29F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid InvitedUser = Environment.GUID("18AA2B51-6606-11E2-8C72-D48564627349");
	        public static readonly System.Guid User = Environment.GUID("9F29F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid PropertyDefinitionProperties = Environment.GUID("3C70E0A2-903F-E211-B5B0-00155D130A1E");
	        /// <summary>
	        /// The Appointment entries here use different values from the CmsTypes entries of the
	        /// same names. For example, AppointmentType is 1B7E9DC0-5443-11E4-80BE-00155D130A43
	        /// here and E608DFA3-7CAC-41F0-8876-2AE069A08A19 there, so the two groups cannot stand
	        /// in for each other.
	        /// </summary>
	        public static readonly System.Guid AppointmentType = Environment.GUID("1B7E9DC0-5443-11E4-80BE-00155D130A43");
	        public static readonly System.Guid AppointmentLocation = Environment.GUID("EDB3B777-6B13-11E4-80BE-00155D130A43");
	        public static readonly System.Guid AppointmentResource = Environment.GUID("0F935095-6B14-11E4-80BE-00155D130A43");
	        public static readonly System.Guid AppointmentResourceType = Environment.GUID("C9DD4116-6B13-11E4-80BE-00155D130A43");
	        public static readonly System.Guid AppointmentResourceService = Environment.GUID("2AD56D06-6B14-11E4-80BE-00155D130A43");
	        /// <summary>
	        /// NotificationMessage is the only lower-case value in DataTables. The upper-case
	        /// entries around it will not match Guid.ToString() output unless the comparison
	        /// ignores case.
	        /// </summary>
	        public static readonly System.Guid NotificationMessage = Environment.GUID("7fffc854-d4db-e111-be16-00155d130a1e");
		    
            public static class Constants
            {
		        public const string Application = "9129F026-FBD6-E111-BE16-00155D130A1E";
		        public const string ApplicationItem = "9229F026-FBD6-E111-BE16-00155D130A1E";
		        public const string CmsList = "9529F026-FBD6-E111-BE16-00155D130A1E";
		        public const string CmsListType = "9729F026-FBD6-E111-BE16-00155D130A1E";
		        public const string DataTable = "9A29F026-FBD6-E111-BE16-00155D130A1E";
		        public const string WebService = "17687FE6-372E-E211-B5B0-00155D130A1E";
		        public const string Widget = "A029F026-FBD6-E111-BE16-00155D130A1E";
		        public const string PropertyDefinition = "9E29F026-FBD6-E111-BE16-00155D130A1E";
		        public const string DataField = "9929F026-FBD6-E111-BE16-00155D130A1E";
		        public const string DataTypeEnum = "9C29F026-FBD6-E111-BE16-00155D130A1E";
		        public const string InvitedUser = "18AA2B51-6606-11E2-8C72-D48564627349";
		        public const string User = "9F29F026-FBD6-E111-BE16-00155D130A1E";
		        public const string PropertyDefinitionProperties = "3C70E0A2-903F-E211-B5B0-00155D130A1E";
		        /// <summary>
		        /// Appointment and AppointmentResourceAvailability have no Guid field in
		        /// DataTables. CmsTypes has Guid fields with these names, but with other values, so
		        /// they are not interchangeable with these strings.
		        /// </summary>
		        public const string Appointment = "7CBF270B-6B14-11E4-80BE-00155D130A43";
		        public const string AppointmentType = "1B7E9DC0-5443-11E4-80BE-00155D130A43";
		        public const string AppointmentLocation = "EDB3B777-6B13-11E4-80BE-00155D130A43";
		        public const string AppointmentResource = "0F935095-6B14-11E4-80BE-00155D130A43";
		        public const string AppointmentResourceType = "C9DD4116-6B13-11E4-80BE-00155D130A43";
		        public const string AppointmentResourceService = "2AD56D06-6B14-11E4-80BE-00155D130A43";
		        public const string AppointmentResourceAvailability = "6396FFB0-6B14-11E4-80BE-00155D130A43";
		        public const string NotificationMessage = "7fffc854-d4db-e111-be16-00155d130a1e";
            }
        }
        
        public static class DataFields
        {
	        /// <summary>
	        /// Same text as DataTables.ApplicationItem. Comparing a Guid against both returns true
	        /// for both, so code that branches on these must check the group it expects first.
	        /// </summary>
	        public static readonly System.Guid ApplicationItemId = Environment.GUID("9229F026-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid ApplicationItemWidgetId = Environment.GUID("213BE426-FBD6-E111-BE16-00155D130A1E");
	        public static readonly System.Guid ApplicationItemCaption = Environment.GUID("0844E426-FBD6-E111-BE16-00155D130A1E");
		    
            public static class Constants
            {
		        public const string ApplicationItemId = "9229F026-FBD6-E111-BE16-00155D130A1E";
		        public const string ApplicationItemWidgetId = "213BE426-FBD6-E111-BE16-00155D130A1E";
		        public const string ApplicationItemCaption = "0844E426-FBD6-E111-BE16-00155D130A1E";
            }
        }

        /// <summary>
        /// CmsTypes is the largest group: fifty-one Guid fields, each with a string twin of the
        /// same name in CmsTypes.Constants, in the same order. Renaming one entry means renaming
        /// the field and its twin together, since nothing else binds them.
        /// </summary>
        public static class CmsTypes
        {
			public static readonly System.Guid Icons = Environment.GUID("E728102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid IconBackgrounds = Environment.GUID("B874C7A5-B586-4ED9-9275-69F2A70BE88D");
			public static readonly System.Guid IconTypes = Environment.GUID("0129102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid BackgroundImages = Environment.GUID("EA28102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid TopImages = Environment.GUID("0029102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Standard = Environment.GUID("F728102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Vissoorten = Environment.GUID("F228102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Visrecepten = Environment.GUID("F328102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Gerechttypen = Environment.GUID("F428102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Bereidingstijden = Environment.GUID("F528102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid LocatieTypes = Environment.GUID("FF28102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Locaties = Environment.GUID("E628102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Albums = Environment.GUID("FB28102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Tracklist = Environment.GUID("FC28102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Muziek = Environment.GUID("FE28102E-FBD6-E111-BE16-00155D130A1E");
			/// <summary>
			/// MuziekTrackList and Tracklist hold different values, so code must use the exact name
			/// it needs; the shared wording does not mean one is an alias of the other.
			/// </summary>
			public static readonly System.Guid MuziekTrackList = Environment.GUID("6acb8234-5e7d-45d8-9be4-fc056ac8ecc6");
			public static readonly System.Guid Pushberichten = Environment.GUID("31372D42-CBFF-4E8A-9108-58A97DCDA6E3");
			public static readonly System.Guid PushberichtenCategorien = Environment.GUID("14F49354-B0EF-4481-A172-BC545FA5D708");
			public static readonly System.Guid CrawlerImages = Environment.GUID("EC28102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Video = Environment.GUID("33C9399D-C268-4796-8460-18989002057E");
			public static readonly System.Guid Foto = Environment.GUID("E328102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid ADECategory = Environment.GUID("8E981395-B708-E211-B5B0-00155D130A1E");
			public static readonly System.Guid ADELocation = Environment.GUID("8F981395-B708-E211-B5B0-00155D130A1E");
			public static readonly System.Guid ADEEvent = Environment.GUID("958CDDA2-BE08-E211-B5B0-00155D130A1E");
			public static readonly System.Guid ADEConferences = Environment.GUID("A0328EF5-9409-E211-B5B0-00155D130A1E");
			public static readonly System.Guid FloorplanLocations = Environment.GUID("57AB73C3-BB03-431E-A36A-3BBAA9D45A0E");
			public static readonly System.Guid PromotiedagenDeelnemers = Environment.GUID("F9EB35D9-CABD-4DDC-BD5D-C9A79F6D06A9");
			public static readonly System.Guid Entity = Environment.GUID("58283781-2C1C-E211-B5B0-00155D130A1E");
			public static readonly System.Guid Activiteiten = Environment.GUID("E928102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid VotingAnswer = Environment.GUID("C71D8B7B-5A2A-4C78-9213-247020241161");
			public static readonly System.Guid VotingAnswerOptions = Environment.GUID("EC75FF78-A99A-4315-BC78-337FD237DFD9");
			public static readonly System.Guid VotingQuestionList = Environment.GUID("C8550C5E-73CE-4621-86D5-6203D90907B9");
			public static readonly System.Guid VotingQuestion = Environment.GUID("51458848-2A91-4396-9F7D-629A55F58000");
			public static readonly System.Guid VotingAnswerSet = Environment.GUID("D4CAAB3A-2DFB-40B0-8961-6DE2648484BE");
			public static readonly System.Guid VotingQuestionType = Environment.GUID("1C3366FF-F18E-41BC-9023-86B909F4A612");
			public static readonly System.Guid Producten = Environment.GUID("E428102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Personen = Environment.GUID("E528102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid FAQ = Environment.GUID("F628102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Link = Environment.GUID("0229102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly System.Guid Intro = Environment.GUID("0815E5BA-E903-430E-9FAE-C1A8CBB24CD6");
			public static readonly System.Guid LoyaltyCardCampaign = Environment.GUID("73190727-7F4F-41FB-97DB-DA855E65C5AB");
			public static readonly System.Guid LoyaltyCardCoupon = Environment.GUID("A33DA82D-BF6D-4717-8518-F9113BDD3889");
			public static readonly System.Guid News = Environment.GUID("B64ECEDF-7816-4176-A771-9CE1B52146FF");
			/// <summary>
			/// AttendeeTag is lower case amid upper-case neighbours. Only this kind of entry
			/// matches Guid.ToString() output without a case-insensitive comparison.
			/// </summary>
			public static readonly System.Guid AttendeeTag = Environment.GUID("c6196bc7-af04-e311-8fe9-00155d130a1e");
			/// <summary>
			/// Unlike DataTables, CmsTypes keeps Appointment and AppointmentResourceAvailability as
			/// Guid fields too, so only this group can give all seven Appointment identifiers as
			/// Guids.
			/// </summary>
			public static readonly System.Guid Appointment = Environment.GUID("CE4070FC-196B-E411-B998-00155D130A1E");
			public static readonly System.Guid AppointmentType = Environment.GUID("E608DFA3-7CAC-41F0-8876-2AE069A08A19");
			public static readonly System.Guid AppointmentLocation = Environment.GUID("BA306624-1A6B-E411-B998-00155D130A1E");
			public static readonly System.Guid AppointmentResource = Environment.GUID("0EAF971A-1A6B-E411-B998-00155D130A1E");
			public static readonly System.Guid AppointmentResourceAvailability = Environment.GUID("89DE6D06-1A6B-E411-B998-00155D130A1E");
			public static readonly System.Guid AppointmentResourceType = Environment.GUID("09045A2F-1A6B-E411-B998-00155D130A1E");
			public static readonly System.Guid AppointmentResourceService = Environment.GUID("8F0F0B0F-1A6B-E411-B998-00155D130A1E");

            /// <summary>
            /// Being const, these strings are copied into each place that uses them when that code
            /// is built. A change here therefore reaches a use only once the code containing it is
            /// built again.
            /// </summary>
            public static class Constants
            {
				public const string Icons = "E728102E-FBD6-E111-BE16-00155D130A1E";
				public const string IconBackgrounds = "B874C7A5-B586-4ED9-9275-69F2A70BE88D";
				public const string IconTypes = "0129102E-FBD6-E111-BE16-00155D130A1E";
				public const string BackgroundImages = "EA28102E-FBD6-E111-BE16-00155D130A1E";
				public const string TopImages = "0029102E-FBD6-E111-BE16-00155D130A1E";
				public const string Standard = "F728102E-FBD6-E111-BE16-00155D130A1E";
				public const string Vissoorten = "F228102E-FBD6-E111-BE16-00155D130A1E";
				public const string Visrecepten = "F328102E-FBD6-E111-BE16-00155D130A1E";
				public const string Gerechttypen = "F428102E-FBD6-E111-BE16-00155D130A1E";
				public const string Bereidingstijden = "F528102E-FBD6-E111-BE16-00155D130A1E";
				public const string LocatieTypes = "FF28102E-FBD6-E111-BE16-00155D130A1E";
				public const string Locaties = "E628102E-FBD6-E111-BE16-00155D130A1E";
				public const string Albums = "FB28102E-FBD6-E111-BE16-00155D130A1E";
				public const string Tracklist = "FC28102E-FBD6-E111-BE16-00155D130A1E";
				public const string Muziek = "FE28102E-FBD6-E111-BE16-00155D130A1E";
				public const string MuziekTrackList = "6acb8234-5e7d-45d8-9be4-fc056ac8ecc6";
				public const string Pushberichten = "31372D42-CBFF-4E8A-9108-58A97DCDA6E3";
				public const string PushberichtenCategorien = "14F49354-B0EF-4481-A172-BC545FA5D708";
				public const string CrawlerImages = "EC28102E-FBD6-E111-BE16-00155D130A1E";
				public const string Video = "33C9399D-C268-4796-8460-18989002057E";
				public const string Foto = "E328102E-FBD6-E111-BE16-00155D130A1E";
				public const string ADECategory = "8E981395-B708-E211-B5B0-00155D130A1E";
				public const string ADELocation = "8F981395-B708-E211-B5B0-00155D130A1E";
				public const string ADEEvent = "958CDDA2-BE08-E211-B5B0-00155D130A1E";
				public const string ADEConferences = "A0328EF5-9409-E211-B5B0-00155D130A1E";
				public const string FloorplanLocations = "57AB73C3-BB03-431E-A36A-3BBAA9D45A0E";
				public const string PromotiedagenDeelnemers = "F9EB35D9-CABD-4DDC-BD5D-C9A79F6D06A9";
				public const string Entity = "58283781-2C1C-E211-B5B0-00155D130A1E";
				public const string Activiteiten = "E928102E-FBD6-E111-BE16-00155D130A1E";
				public const string VotingAnswer = "C71D8B7B-5A2A-4C78-9213-247020241161";
				public const string VotingAnswerOptions = "EC75FF78-A99A-4315-BC78-337FD237DFD9";
				public const string VotingQuestionList = "C8550C5E-73CE-4621-86D5-6203D90907B9";
				public const string VotingQuestion = "51458848-2A91-4396-9F7D-629A55F58000";
				public const string VotingAnswerSet = "D4CAAB3A-2DFB-40B0-8961-6DE2648484BE";
				public const string VotingQuestionType = "1C3366FF-F18E-41BC-9023-86B909F4A612";
				public const string Producten = "E428102E-FBD6-E111-BE16-00155D130A1E";
				public const string Personen = "E528102E-FBD6-E111-BE16-00155D130A1E";
				public const string FAQ = "F628102E-FBD6-E111-BE16-00155D130A1E";
				public const string Link = "0229102E-FBD6-E111-BE16-00155D130A1E";
				public const string Intro = "0815E5BA-E903-430E-9FAE-C1A8CBB24CD6";
				public const string LoyaltyCardCampaign = "73190727-7F4F-41FB-97DB-DA855E65C5AB";
				public const string LoyaltyCardCoupon = "A33DA82D-BF6D-4717-8518-F9113BDD3889";
				public const string News = "B64ECEDF-7816-4176-A771-9CE1B52146FF";
				public const string AttendeeTag = "c6196bc7-af04-e311-8fe9-00155d130a1e";
				public const string Appointment = "CE4070FC-196B-E411-B998-00155D130A1E";
				public const string AppointmentType = "E608DFA3-7CAC-41F0-8876-2AE069A08A19";
				public const string AppointmentLocation = "BA306624-1A6B-E411-B998-00155D130A1E";
				public const string AppointmentResource = "0EAF971A-1A6B-E411-B998-00155D130A1E";
				public const string AppointmentResourceAvailability = "89DE6D06-1A6B-E411-B998-00155D130A1E";
				public const string AppointmentResourceType = "09045A2F-1A6B-E411-B998-00155D130A1E";
				public const string AppointmentResourceService = "8F0F0B0F-1A6B-E411-B998-00155D130A1E";
            }
        }

        public static partial class Templates
        {
		    /// <summary>
		    /// These six template identifiers are static readonly Guids, not compile-time
		    /// constants. They cannot appear as case labels or attribute arguments, so code that
		    /// needs that must work from the text and parse it where a Guid is required.
		    /// </summary>
		    public static readonly System.Guid Lijst = Environment.GUID("8f4b6b6a-5577-4432-bee4-dbca7f84f00e");
		    public static readonly System.Guid Blogs = Environment.GUID("0ce61b12-f7ab-43f6-8525-9b8a322e7410");
		    public static readonly System.Guid Days = Environment.GUID("d5fb611c-1185-497c-a282-74b61aeacbd0");
		    public static readonly System.Guid Events = Environment.GUID("9ce2b6e7-614e-4c82-8bcb-8b563fdbe65a");
		    public static readonly System.Guid Standhouders = Environment.GUID("f8205dc6-19f2-4a16-bec9-8d013cb38bb0");
		    public static readonly System.Guid Top2000 = Environment.GUID("db9bf308-756a-483a-823c-16b6252c7dcb");
        }
    }
}
#pragma warning restore 1591
