/*
 * Holds the fixed identifiers that the rest of the program looks up by value: template and
 * provider ids, byte codes for actions, enums whose numbers are stored or compared, and the string
 * names of widgets and widget properties. Most provider ids come in pairs, a System.Guid field
 * built at run time by Environment.GUID and a Constants string with the same text. Nothing here
 * changes after it is set, and there is no shared mutable state. The only ordering is that each
 * class's static readonly Guids are built when that class is first used.
 */
namespace Pelvedor
{

	internal static partial class Environment
	{	
		/// <summary>
		/// Holds well known Content Types Environment
		/// </summary>	
		public static partial class Templates
		{		
			/// <summary>
			/// The template ids exist only as strings in GUID text form, so a caller that needs a
			/// System.Guid must parse them itself.
			/// </summary>
			public static class Constants
			{
				public const string Lijst = "8f4b6b6a-5577-4432-bee4-dbca7f84f00e";
                public const string Blogs = "0ce61b12-f7ab-43f6-8525-9b8a322e7410";
                public const string Days = "d5fb611c-1185-497c-a282-74b61aeacbd0";
                public const string Events = "9ce2b6e7-614e-4c82-8bcb-8b563fdbe65a";
                public const string Standhouders = "f8205dc6-19f2-4a16-bec9-8d013cb38bb0";
                public const string Top2000 = "db9bf308-756a-483a-823c-16b6252c7dcb";
			}
		}
		
		/// <summary>
		/// Holds well known Data Providers IDs
		/// </summary>		
		public static class DataProviders
		{		
			/// <summary>
			/// Inside this class, the unqualified Environment resolves to the enclosing
			/// Pelvedor.Environment, not System.Environment.
			/// </summary>
			public static readonly System.Guid PelvedorLikesCountProvider = Environment.GUID ("9ff85eac-cbbf-11e3-80bc-00155d130a43");
			/// <summary>
			/// Each readonly field is filled by an Environment.GUID call when DataProviders is
			/// first touched, in declaration order. If any of those calls throws, the whole class
			/// fails to initialize and every later access raises TypeInitializationException.
			/// </summary>
			public static readonly System.Guid PelvedorLikeProvider = Environment.GUID ("f9d86cdb-cc74-11e3-80bc-00155d130a43");
			public static readonly System.Guid PelvedorLikeDeleteProvider = Environment.GUID ("1ef056c8-cc75-11e3-80bc-00155d130a43");
			public static readonly System.Guid PelvedorLikedByUserProvider = Environment.GUID ("98c7a621-cc74-11e3-80bc-00155d130a43");
			public static readonly System.Guid PelvedorCommentsCountProvider = Environment.GUID("d7efd565-d054-11e3-80bc-00155d130a43");
			public static readonly System.Guid PelvedorCommentsGetProvider = Environment.GUID("e47885ba-cfa7-11e3-9c98-001c42f3a5cb");
			public static readonly System.Guid PelvedorCommentsPostProvider = Environment.GUID("f6d4a58a-cfa9-11e3-9c98-001c42f3a5cb");
			public static readonly System.Guid PelvedorCommentsPutProvider = Environment.GUID("886b9d28-cfac-11e3-9c98-001c42f3a5cb");
			public static readonly System.Guid PelvedorCommentsDeleteProvider = Environment.GUID("2b89de78-cfac-11e3-9c99-001c42f3a5cb");
		
			/// <summary>
			/// Each string here was checked pair by pair and is the same text as the one passed to
			/// the matching Guid field above. A System.Guid cannot be const, so only this string
			/// twin can appear where C# needs a compile-time constant, such as an attribute
			/// argument or a case label. Changing an id means editing both places, or the two will
			/// disagree.
			/// </summary>
			public static class Constants
			{
				public const string PelvedorLikesCountProvider = "9ff85eac-cbbf-11e3-80bc-00155d130a43";
				public const string PelvedorLikeProvider = "f9d86cdb-cc74-11e3-80bc-00155d130a43";
				public const string PelvedorLikeDeleteProvider = "1ef056c8-cc75-11e3-80bc-00155d130a43";
				public const string PelvedorLikedByUserProvider = "98c7a621-cc74-11e3-80bc-00155d130a43";
				public const string PelvedorCommentsCountProvider = "d7efd565-d054-11e3-80bc-00155d130a43";
				public const string PelvedorCommentsGetProvider = "e47885ba-cfa7-11e3-9c98-001c42f3a5cb";
				public const string PelvedorCommentsPostProvider = "f6d4a58a-cfa9-11e3-9c98-001c42f3a5cb";
				public const string PelvedorCommentsPutProvider = "886b9d28-cfac-11e3-9c98-001c42f3a5cb";
				public const string PelvedorCommentsDeleteProvider = "2b89de78-cfac-11e3-9c99-001c42f3a5cb";
			}
			
		}
		
		/// <summary>
		/// Holds well known Service Provider IDs
		/// </summary>		
		public static class ServiceProviders
		{		
			/// <summary>
			/// The Guid is read from the static field at run time. The matching constant is copied
			/// into each caller when it compiles, so a changed constant only reaches code that is
			/// rebuilt.
			/// </summary>
			public static readonly System.Guid PelvedorApi = Environment.GUID ("0dee0690-ceb1-11e3-80bc-00155d130a43");
		
			public static class Constants
			{
				/// <summary>
				/// Same text as the PelvedorApi Guid field above, kept in step by hand.
				/// </summary>
				public const string PelvedorApi = "0dee0690-ceb1-11e3-80bc-00155d130a43";
			}
			
		}

		public static class ApplicationItems
		{
			/// <summary>
			/// Blue has only static members and its own Constants twin, so its two Guid fields are
			/// built on first use of Blue, separately from the other classes here.
			/// </summary>
			public class Blue
			{
				/// <summary>
				/// This id is written in upper-case hex. An ordinal string comparison between
				/// Constants.CourseDataProviderId and lower-case text of the same id fails, while
				/// comparing System.Guid values does not depend on letter case.
				/// </summary>
				public static readonly System.Guid CourseDataProviderId = Environment.GUID("4BD3EB8C-44C6-11E4-80BE-00155D130A43");
				
				public static readonly System.Guid SinglePlatformDataProviderId = Environment.GUID("8792b3bc-f58c-11e5-80e1-00155d130a43");

				public static class Constants
				{
					public const string CourseDataProviderId = "4BD3EB8C-44C6-11E4-80BE-00155D130A43";

					/// <summary>
					/// Lower-case text, unlike its sibling above, and identical to the text given
					/// to SinglePlatformDataProviderId.
					/// </summary>
					public const string SinglePlatformDataProviderId = "8792b3bc-f58c-11e5-80e1-00155d130a43";
				}
			}
		}

        /// <summary>
        /// Plain byte codes, so each value must fit 0 to 255. InApp through Update run 0 to 6, then
        /// the series jumps to Pushmessage 98 and Website 99.
        /// </summary>
        public static class ActionGroups
        {
            public const byte InApp = 0;
            public const byte Youtube = 1;
            public const byte Facebook = 2;
            public const byte Twitter = 3;
            public const byte Mail = 4;
            public const byte Functionality = 5;
            public const byte Update = 6;
            public const byte Pushmessage = 98;
            public const byte Website = 99;
        }

        /// <summary>
        /// Actions begins at 7, where the 0 to 6 run of ActionGroups ends, and stops at 22. That
        /// means no Actions value equals any ActionGroups value, 98 and 99 included. A raw byte
        /// carries no type, though, so 8 means ViewCmsContentItem only when the reader already
        /// knows it holds an action.
        /// </summary>
        public static class Actions
        {
            public const byte Usage = 7;
            public const byte ViewCmsContentItem = 8;
            public const byte ListenMusic = 9;
            public const byte ViewVideo = 10;
            public const byte ClickBuy = 11;
            public const byte Share = 12;
            public const byte Like = 13;
            public const byte Comment = 14;
            public const byte UserAdd = 15;
            public const byte ShowRoute = 16;
            public const byte URL = 17;
            public const byte Follow = 18;
            public const byte Redirect = 19;
            public const byte Store = 20;
            public const byte Open = 21;
            public const byte Send = 22;
        }

        /// <summary>
        /// The values rise with rank from Unauthorized 0 to PelveDor 40, so numeric comparison
        /// orders them. For example, Manager 25 &gt; Employee 20 holds, and Guest -1 sorts below
        /// Unauthorized.
        /// </summary>
        public enum AuthorizationLevel : int
	    {
		    /// <summary>
		    /// Not logged in
		    /// </summary>
		    Unauthorized = 0,

		    /// <summary>
		    /// Basic
		    /// </summary>
		    Authorized = 1,

		    /// <summary>
		    /// Consumer
		    /// </summary>
		    Customer = 10,

		    /// <summary>
		    /// Employee
		    /// </summary>
		    Employee = 20,

		    /// <summary>
		    /// Manager
		    /// </summary>
		    Manager = 25,

		    /// <summary>
		    /// Administrator
		    /// </summary>
		    Boss = 30,
		
		    /// <summary>
		    /// Pelvedor
		    /// </summary>
		    PelveDor = 40,

		    /// <summary>
		    /// The loyalty card's temporary levels ("TempUserLevel"), as its twins write them in numbers
		    /// (A/CustomerCardWidgetController, A/CustomerCardController): Guest -1 (none stored), Default 1
		    /// (the default read) and General 10 (the card shown to an employee).
		    /// </summary>
		    Guest = -1,
		    /// <summary>
		    /// Default has the same value 1 as Authorized, so the two compare equal. A switch
		    /// cannot list both as case labels, and Enum.GetName or ToString for 1 may return
		    /// either name.
		    /// </summary>
		    Default = 1,
		    /// <summary>
		    /// General is 10, the same as Customer, so a stored 10 cannot tell the two apart and
		    /// only one of them can be a case label in a switch.
		    /// </summary>
		    General = 10
	    }

		/// <summary>
		/// The values are implicit by position, Pie 0 through Scatter 3, so default(ChartType) is
		/// Pie.
		/// </summary>
		public enum ChartType
        {
            Pie,
            Bar,
            Column,
            Scatter
        }

		/// <summary>
		/// Implicit values run Custom 0 to WordPress 4. Custom is the default, and PelveDor is 1
		/// here but 1 in EventDataSource and 0 in other enums, so numbers cannot be carried from
		/// one provider enum to another.
		/// </summary>
		public enum CommentProvider
        {
            Custom,
            PelveDor,
            Facebook,
            Livefyre,
			WordPress
        }

        
    /// <summary>
    /// The values start at 1, so 0, which is default(ContentLockType), has no name and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    internal enum ContentLockType
    {	
        Password = 1,	
        InAppPurchase = 2,               
        GpsLocation = 3,    				
        /// <summary>
        /// This member is the value 4 of ContentLockType. Outside this enum, the bare name
        /// AuthorizationLevel means the enum type declared above.
        /// </summary>
        AuthorizationLevel = 4,	
	    QRCode = 5,
	    LoyaltyScan = 6,
	    PinCode = 7,
	    UserGroups = 8
    }

	/// <summary>
	/// Json is 0 and the default; FormUrlEncoded is 1.
	/// </summary>
	public enum ContentTypeBody
    {
        Json,
        FormUrlEncoded
    }

		/// <summary>
		/// AUD through THB take their position as value, from 0 to 23. SRD is pinned to 25 and PHP
		/// follows as 26, so no member has 24.
		/// </summary>
		public enum Currency
        {
            AUD,
            CAD,
            CHF,
            CZK,
            DKK,
            EUR,
            USD,
            GBP,
            HKD,
            HUF,
            ILS,
            JPY,
            MXN,
            NOK,
            NZD,
            PLN,
            SEK,
            SGD,
            BRL,
            RUB,
            MYR,
            TRY,
            TWD,
            THB,
            /// <summary>
            /// Adding two members anywhere above SRD would move THB to 25, the same value as SRD,
            /// and C# accepts the duplicate without any warning.
            /// </summary>
            SRD = 25,
			PHP
        }
        
        /// <summary>
        /// Available List views
        /// </summary>
        public enum DataListView
        {
            /// <summary>
            /// The views are numbered 0 to 7 by position, List 0, Calendar 2, Pager 7, so inserting
            /// one changes the number of every view after it.
            /// </summary>
            List,
            Map,
            Calendar,
            Graph,
            Distance,
            CoverFlow,
            JavaScript,
            Pager
        }

		/// <summary>
		/// The member names are the HTTP verbs in upper case, so ToString yields the verb text
		/// exactly. GET is 0 and HEAD is 5.
		/// </summary>
		public enum DataProviderMethod
        {
            GET,
            POST,
            PUT,
            DELETE,
            PATCH,
            HEAD
        }

		/// <summary>
		/// The int values are 0 to 3 by position, which fixes WidgetDataSource at 3 only as long as
		/// no member is added above it.
		/// </summary>
		public enum DataSourceType : int
        {
            BlueBlockDataSource,
            ChildWidgetDataSource,
            SemiDataSource,
            WidgetDataSource // Retain this value to maintain App DB backward compatbility.
        }

		/// <summary>
		/// Username is 1 and Hashtag 2, so 0 has no name.
		/// </summary>
		public enum DatasourceTwitter
        {
            Username = 1,
            Hashtag
        }
		
		/// <summary>
		/// The values run PelveDor 1 through GoogleCalendar 5, so BandsInTown is 2 and LastFM 3,
		/// and 0 has no name.
		/// </summary>
		public enum EventDataSource
        {
            PelveDor = 1,
			BandsInTown,
            LastFM,
            Facebook,
            GoogleCalendar
        }
		
		/// <summary>
		/// External Provider IDs
		/// </summary>
		public enum ExternalProviderId
		{
			/// <summary>
			/// LinkedIn is 1 here and also 1 in LoginProvider, but 3 in SocialProvider, so each
			/// enum's number belongs to that enum only.
			/// </summary>
			LinkedIn = 1
		}

		/// <summary>
		/// OrdrIn through Onosys are 0 to 5, and Other is pinned to 6, the value it would have
		/// taken anyway. The members after it continue as Thuisbezorgd 7, JustEat 8 and
		/// DeliveryDotCom 9, and the deprecated ones keep their places so these numbers do not
		/// move.
		/// </summary>
		public enum FoodOrderingProvider
        {
            OrdrIn,					// Deprecated 27-03-2015
			GrubHub,				// Deprecated 27-03-2015
			OnlineOrdering,
			Eat24Hours,				// Deprecated 27-03-2015
			Seamless,				// Deprecated 27-03-2015
			Onosys,					// Deprecated 27-03-2015
			Other = 6,

            // Added due to integration: "http://www.thuisbezorgd.nl/"
            Thuisbezorgd,			// Deprecated 27-03-2015
			JustEat,
            /// <summary>
            /// The trailing comma after the last member is allowed by C# and has no effect on
            /// values.
            /// </summary>
            DeliveryDotCom,			// Deprecated 27-03-2015
        }

		/// <summary>
		/// List is 0 and the default; Detail is 1.
		/// </summary>
		public enum LayoutTarget
        {
            List,
            Detail
        }

        /// <summary>
        /// Plain string constants that are copied into each caller when it compiles, with their
        /// case and leading dot exactly as written.
        /// </summary>
        public static class LiveView
        {
            public const string SimulatorName = ".simulator";
            public const string UnKnowUser = "unknownuser";
        }

        /// <summary>
        /// Sign In providers
        /// </summary>
        public enum LoginProvider
        {
            // Retain this value to maintain app db record integration
            PelveDor,
            
            // Retain this value to maintain app db record integration
            LinkedIn,
            
            // Retain this value to maintain app db record integration
            Facebook,
            
            // Retain this value to maintain app db record integration
            Twitter,
            
            // Retain this value to maintain app db record integration
            GooglePlus,
            
            // Retain this value to maintain app db record integration
            SalesForce,
            
            // Retain this value to maintain app db record integration
            Gigya,
            
            // Retain this value to maintain app db record integration
            Custom,
            
            // Retain this value to maintain app db record integration
            LinkedInPersonal,
            
            // Retain this value to maintain app db record integration
            YouTube,
            
            // Retain this value to maintain app db record integration
            Instagram,
            
            // Retain this value to maintain app db record integration
            Pinterest,
        }

        /// <summary>
        /// Result codes for the Authority checking
        /// </summary>
        public enum LoginResult
        {
            /// <summary>
            /// User has cancelled the authorization process
            /// </summary>
            Cancelled = 99,
            
            /// <summary>
            /// Success is 0 although it is declared after Failed, so default(LoginResult) or an
            /// unset field reads as Success. Failed is 1 and Cancelled is 99.
            /// </summary>
            Failed = 1,
            
            Success = 0,
            
            // Still needs validation
            PendingVerification = 2, 
            
            // Blocked in the platform
            UserIsBlocked = 3, 
            
            // Needs password changed
            PendingPasswordReset = 4
        }

        /// <summary>
        /// Lookup table options
        /// </summary>
        public enum LookupType
        {
            /// <summary>
            /// Each value is its position, Country 0, CountryCode 1, Region 2, on to
            /// MarketplaceApplicationComponentType 17.
            /// </summary>
            Country,
            
            CountryCode,
            
            Region,
            
            CountryLatLong,
            
            State,
            
            AvailableLanguages,
            
            DomainRegistrationAttribute,
            
            InvoiceStates,
            
            MetricProvider,
			
			Metric,
			
            Language,
            
            Timezone,
            
            // Font Families
            Fonts,
            
            // Templates
            CommercelyTemplates,
			
			/// <summary>
			/// CommercelyDetailTemplates is 14. A new member placed before StoreProducts would move
			/// StoreProducts from 15 to 16 and shift the two marketplace values as well.
			/// </summary>
			CommercelyDetailTemplates,
			
			// Product options
			StoreProducts,

            // Marketplace application categories
            MarketplaceApplicationCategory,

            // Marketplace application component types
            MarketplaceApplicationComponentType,
        }
		
		/// <summary>
		/// The values are PelveDor 1, SoundCloud 2 and MediaRss 3, so 0 has no name.
		/// </summary>
		public enum MusicDataSource
        {
            PelveDor = 1,
            
            SoundCloud,
            
            MediaRss // Deprecated 27-03-2015
        }

        /// <summary>
        /// Available newsletter providers
        /// </summary>
        public enum NewsletterProvider
        {
            /// <summary>
            /// PelveDor is 0 and the default; MailChimp is 1.
            /// </summary>
            PelveDor,
            MailChimp
        }

		/// <summary>
		/// The series starts at 100, giving Facebook 101 and GooglePlaces 102, and leaves 0 without
		/// a name.
		/// </summary>
		public enum OpeningHoursDataSource
		{
            Manual = 100,
            Facebook,
            GooglePlaces,
		}

        /// <summary>
        /// Exact strings that differ in form: Android's value contains a space and Html's is lower
        /// case. The iOS text is the same as WidgetNames.ITunes.
        /// </summary>
        public static class OperatingSystems
        {
            public const string iOS = "iOS";
            public const string Android = "Android Unix";
			public const string WindowsPhone = "Win32NT";
            public const string Html = "html";
        }

        /// <summary>
        /// Payment providers
        /// </summary>
        public enum PaymentProvider
        {
            /// <summary>
            /// PayPal is pinned to 1, so Stripe is 2, Manual is 3, and 0 has no name.
            /// </summary>
            PayPal = 1,
            
            /// <summary>
            /// Stripe.com
            /// </summary>
            Stripe,
            
            Manual
        }

		/// <summary>
		/// OpenTable is 0, SeatMe 10 and Other 100, so the numbers are sparse and a new member
		/// after SeatMe would become 11.
		/// </summary>
		public enum ReservationProvider
        {
            OpenTable,				// Deprecated 27-03-2015
            SeatMe = 10,
            Other = 100
        }
        
        /// <summary>
        /// Literal coupon strings held as constants, so each value is copied into the calling code
        /// when it compiles, and changing one needs those callers rebuilt.
        /// </summary>
        public static class SaasyCouponCodes
        {
            public const string PelvedorGift = "PELVEDORGIFT-COUPONCODE";
            public const string SolneRio = "SOLNERIO-COUPONCODE";
            public const string Reseller = "RESELLER-30-COUPONCODE";
        }

		/// <summary>
		/// Numbered by position, OAuth1 0 through SHA1Signature 7, so OAuth1OneLegged is 6 and
		/// reordering changes stored meanings.
		/// </summary>
		public enum ServiceProviderType
        {
            OAuth1,
            
            OAuth2,
            
            SalesForce,
            
            Custom,
            
            Basic,
            
            StaticLogin,
            
            OAuth1OneLegged,
            
            SHA1Signature
        }

			/// <summary>
			/// Social providers
			/// </summary>
            public enum SocialProvider
            {
                // Expects a number
                Facebook,
                
                // Expects a string
				Twitter,

                /// <summary>
                /// YouTube, LinkedIn and GoogleAnalytics continue the implicit series after Twitter
                /// 1, as 2, 3 and 4.
                /// </summary>
                YouTube,
                
                LinkedIn,
                
                GoogleAnalytics,

                /// <summary>
                /// From Instagram 16 each value doubles, through LinkedInPersonal 32,
                /// FacebookPersonal 64, Yelp 128 and GooglePlus 256, up to GooglePlusPersonal 512.
                /// </summary>
                Instagram = 16,

                LinkedInPersonal = 32,
                
                FacebookPersonal = 64,
                
                Yelp = 128,

                GooglePlus = 256,
                
                GooglePlusPersonal = 512,

                /// <summary>
                /// 513 is 512 plus 1, so a bitwise test on a Pinterest value also matches
                /// GooglePlusPersonal and Twitter. The enum has no Flags attribute, and its values
                /// are distinct only under equality.
                /// </summary>
                Pinterest = 513,
            }

        /// <summary>
        /// Kinds of translatable values
        /// </summary>
        public enum TranslationType
        {
            /// <summary>
            /// The values are explicit from 1 to 4, so 0 is not a translation type and
            /// CmsListItemFieldValue stays 4 even if members are reordered.
            /// </summary>
            ApplicationItemFieldValue = 1,

            ApplicationItemPropertyValue = 2,

            MobileResource = 3,

            CmsListItemFieldValue = 4,
        }

        /// <summary>
        /// Many values differ from their field names (Locations is "Locaties", Music is "Muziek",
        /// Foto is "Foto2"), so the string value, not the name, is what matches.
        /// </summary>
        public static class WidgetNames
        {
			/// <summary>
			/// NavigationRoot has the same text as Menu, so a switch over widget names cannot use
			/// both as case labels, and a "Menu" string cannot tell them apart.
			/// </summary>
			public const string NavigationRoot = "Menu";
            public const string Application = "Application";
            public const string AppInfo = "AppInfo";
            public const string Information = "Information";
			/// <summary>
			/// ITunes holds "iOS", not an iTunes name, and the same text as OperatingSystems.iOS.
			/// </summary>
			public const string ITunes = "iOS";
            public const string GooglePlay = "GooglePlay";
			public const string WindowsPhone = "WindowsPhoneNew";
			public const string Locations = "Locaties";
			public const string Urls = "Link";
			/// <summary>
			/// UrlsNew differs from Urls only by the trailing 2 in its value.
			/// </summary>
			public const string UrlsNew = "Link2";
			public const string Personen = "Personen";
			public const string Producten = "Producten";
			public const string FAQ = "FAQ";
			public const string Wizard = "Wizard";
			public const string EntityListWizardPage = "EntityListWizardPage";
			public const string EntityDetailWizardPage = "EntityDetailWizardPage";
			public const string CustomWizardPage = "CustomWizardPage";
			public const string Menu = "Menu";
			public const string Music = "Muziek";
			public const string ListView = "ListView";
            public const string DashboardView = "DashboardView";
			public const string DetailView = "DetailView";
			public const string DetailListView = "DetailListView";
			public const string DetailForm = "DetailForm";
			public const string CustomView = "CustomView";
			public const string DataList = "Lijst";
			public const string AgendaView = "AgendaView";
			public const string Toolbar = "Toolbar"; // attribute to the list detail block
            public const string ToolbarButton = "ToolbarButton";
			public const string ReportViewer = "ReportViewer";
            public const string ReportDesigner = "ReportDesigner";
            public const string Discography = "Discografie";
			public const string Contact = "Contact";
			public const string Twitter = "Twitter";
			public const string Facebook = "Facebook";
			public const string Video = "Video";
			public const string ListDetail = "LijstDetail";
			public const string Screen = "Screen";
			public const string Foto = "Foto2";
			public const string FotoFlickrDataSource = "FotoFlickrDataSource";
			public const string FotoPicasaDataSource = "FotoPicasaDataSource";
			public const string VideoYouTubeChannelDataSource = "VideoYouTubeChannelDataSource";
			public const string VideoVimeoChannelDataSource = "VideoVimeoChannelDataSource";
			public const string VideoLosseVideosDataSource = "VideoLosseVideosDataSource";
			public const string Shake = "Shake";
			public const string Messages = "Messages";
			public const string WebPage = "WebPage";
            public const string StoreDesigner = "StoreDesigner";
            public const string FoodOrdering = "FoodOrdering";
            public const string Newsletter = "Newsletter";
            public const string IBeacon = "IBeacon";
			public const string Appointments = "Appointments";
			public const string Reviews = "Reviews";
            public const string DuckHunt = "DuckHunt";
            public const string Chat = "Chat";
            public const string Reservation = "Reservation";
            public const string GooglePlus = "GooglePlus";
            /// <summary>
            /// Both user registration names start with a double underscore and have no widget
            /// prefix before it.
            /// </summary>
            public const string UserRegistrationChangePassword = "__UserRegistrationChangePassword";
            public const string UserRegistrationForgotPassword = "__UserRegistrationForgotPassword";
            /// <summary>
            /// Here the value is the Chat widget name, a double underscore, then the part name. The
            /// four appointment names below follow the same pattern after "Appointments".
            /// </summary>
            public const string AvailableChatUsers = "Chat__AvailableUsers";
        	public const string AppointmentTypes = "Appointments__AppointmentTypes";
        	public const string AppointmentResources = "Appointments__AppointmentResources";
        	public const string AppointmentAvailableTimeSlots = "Appointments__AvailableTimeSlots";
        	public const string AppointmentScheduleAppointment = "Appointments__ScheduleAppointment";
            public const string SpotifyTrackList = "SpotifyTrackList";
            public const string DiscographyTrackList = "DiscographyTrackList";
            public const string Spotify = "Spotify";
            public const string Events = "Events";
            public const string Pdf = "PDF";
            public const string Login = "Login";
        }

        public static class WidgetPropertyNames
        {
            public const string BackgroundImage = "BackgroundImage";

			public const string BackgroundImage2 = "BackgroundImage2";

			public const string OriginalApplicationId = "OriginalApplicationId";

			public const string EntityId = "EntityId";

			public const string EntityDetailLayout = "EntityDetailLayout";

			public const string AppSiteName = "AppSiteName";
			
			public const string DataTypeId = "DataTypeId";
			
			public const string ModelAssemblyName = "ModelAssemblyName";
			
			public const string ModelClassName = "ModelClassName";

			public const string ModuleName = "ModuleName";

			public const string AssemblyName = "AssemblyName";

			public const string ClassName = "ClassName";
			
			public const string ServerAssemblyName = "ServerAssemblyName";
			
			public const string ServerClassName = "ServerClassName";

			public const string DetailPosition = "DetailPosition";

			public const string DetailPaneSize = "DetailPaneSize";
			
			public const string ShowBorder = "ShowBorder";

			public const string QueryFilter = "QueryFilter";

            public const string ServerValidationClassName = "ServerValidationClassName";

            public const string ServerValidationAssemblyName = "ServerValidationAssemblyName";

            public const string Command = "Command";

            public const string ColumnsDefinition = "ColumnsDefinition";

            public const string RowsDefinition = "RowsDefinition";

            /// <summary>
            /// ColumnIndex through Margin share the "Grid." prefix in their values, while Width
            /// below has no prefix.
            /// </summary>
            public const string ColumnIndex = "Grid.ColumnIndex";

            public const string RowIndex = "Grid.RowIndex";

            public const string ColumnSpan = "Grid.ColumnSpan";

            public const string RowSpan = "Grid.RowSpan";

            public const string IsVisible = "Grid.IsVisible";

            public const string Margin = "Grid.Margin";

            public const string Width = "Width";

			/// <summary>
			/// The four values from WizardPageCaption to WizardProviderAssemblyName carry a
			/// "Wizard." prefix, and the wizard page names after them (Breadcrumb, PageInfo,
			/// PageTitle, Value) do not.
			/// </summary>
			public const string WizardPageCaption = "Wizard.PageCaption";

			public const string WizardPageDescription = "Wizard.PageDescription";

			public const string WizardDataProviderClassName = "Wizard.DataProviderClassName";

			/// <summary>
			/// The field name says ProviderAssemblyName, but the value contains
			/// DataProviderAssemblyName.
			/// </summary>
			public const string WizardProviderAssemblyName = "Wizard.DataProviderAssemblyName";

			public const string WizardPageBreadcrumb = "Breadcrumb";

			public const string WizardPagePageInfo = "PageInfo";

			public const string WizardPagePageTitle = "PageTitle";

			public const string WizardPagePropertyValue = "Value";
			
			public const string FotoLastCmsUpdate = "LastCmsUpdate";

            public const string FotoShowAlbums = "ShowAlbums";

            public const string FotoMailAdressAfterAdd = "MailAdressAfterAdd";
            
            public const string FlickrFolder = "Folder";

            public const string FlickrIsAlbum = "IsAlbum";

            public const string FlickrIsLive = "IsLive";

			public const string Screenshot = "Screenshot";      
                  
            public const string Splashscreen = "Splashscreen";

			public const string SplashscreenIPhone5 = "SplashscreenIPhone5";

			public const string SplashscreenIPhone6 = "SplashscreenIPhone6";

			public const string SplashscreenIPhone6Plus = "SplashscreenIPhone6Plus";

			public const string SplashscreenIPhoneX = "SplashscreenIPhoneX";
			
			/// <summary>
			/// The iPad values put iPad first ("iPadSplashPortrait"), unlike the other splash names
			/// that start with Splashscreen.
			/// </summary>
			public const string SplashscreenIPadPortrait = "iPadSplashPortrait";
			
			public const string SplashscreenIPadLandscape = "iPadSplashLandscape";
			
			public const string AnimatingSplashScreen = "AnimatingSplashScreen";
			
			/// <summary>
			/// The value reverses the name, reading "EnableiPad".
			/// </summary>
			public const string IsIPadEnabled = "EnableiPad";

			public const string TitleImage = "TitleImage";         
			   
            public const string QrCode = "QRCode";
            
            public const string DownloadUrl = "DownloadURL";

            /// <summary>
            /// PrimaryAppStoreCategory, Description and ShortDescription hold values unlike their
            /// names, so search by value when tracing where they are read.
            /// </summary>
            public const string PrimaryAppStoreCategory = "PrimaireCategorie";

            public const string AppleId = "AppleID";

            public const string Description = "Omschrijving";

            public const string ShortDescription = "KorteOmschrijving";

            public const string RssUrl = "Url";

            public const string AppleCertificate = "AppleCertificate";            

            /// <summary>
            /// Unlike most properties, the value is all lower case, "googleanalytics", and does not
            /// equal the field name under ordinal comparison.
            /// </summary>
            public const string GoogleAnalytics = "googleanalytics";

            public const string GoogleAPIKey = "GoogleAPIKey";

            public const string GoogleProjectId = "GoogleProjectId";

            public const string YoutubeUrl = "Url";

            public const string YoutubeUsername = "Username";

            public const string VimeoUrl = "Url";

            public const string VimeoUsername = "Username";

            public const string UStreamUrl = "Url";

            public const string FacebookAccount = "Account";

            public const string FacebookCommentWeergave = "CommentWeergave";

            public const string TwitterUser = "User";

            public const string TwitterHash = "Hash";

            public const string ActiviteitenSearchPhrase = "SearchPhrase";

			/// <summary>
			/// The value is spelled "gcalenderid" exactly, with no capitals.
			/// </summary>
			public const string ActiviteitenGoogleCalendarId = "gcalenderid";
            
            public const string MuziekSearchPhrase = "iTunesSearchPhrase";

			public const string MuziekUrl = "URL";

            public const string MuziekUser = "User";

            /// <summary>
            /// This value and the two data source values below contain a space, "datasource music",
            /// followed by a lowercase word.
            /// </summary>
            public const string MuziekDataSource = "datasource music";

            public const string FotoDataSource = "datasource foto";
		
            public const string ActiviteitenDataSource = "datasource events";
			
			public const string SpringboardTitle = "SpringboardTitel";

            public const string IOSPhoneNumber = "PhoneNumber";

			public const string IOSSupportURL = "SupportURL";

            public const string IOSFirstName = "FirstName";

			public const string IOSCopyright = "Copyright";

            public const string IOSEmail = "Email";


			/// <summary>
			/// GoogleFeaturedImage's value is unrelated in spelling to its name,
			/// "FunctieAfbeelding".
			/// </summary>
			public const string GoogleFeaturedImage = "FunctieAfbeelding";

			/// <summary>
			/// The field name starts lower case while its value, "CurrencySelector", starts upper
			/// case.
			/// </summary>
			public const string currencySelector = "CurrencySelector";
			
			
			public const string WP8PrivacyPolicyUrl = "PrivacyPolicyUrl";
			
			public const string WP8WebSite = "WebSite";
			
			public const string WP8Copyright = "Copyright";

            /// <summary>
            /// FirebaseProjectId, FirebaseServerKey and FirebaseServicesJson hold values equal to
            /// their field names.
            /// </summary>
            public const string FirebaseProjectId = "FirebaseProjectId";

            public const string FirebaseServerKey = "FirebaseServerKey";

            public const string FirebaseServicesJson = "FirebaseServicesJson";
        }
	
	}

}
