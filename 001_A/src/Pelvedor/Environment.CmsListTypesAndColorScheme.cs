using System;
using System.Collections.Generic;

namespace Pelvedor
{
	static partial class Environment
    {
        public static partial class CmsListTypes
        {
            /// <summary>
            /// Each value is the id of a CMS record list, written as upper-case GUID text. Code
            /// that matches these against ids coming back from the CMS must compare them exactly. A
            /// plain string equality check will not match a lower-case or braced rendering of the
            /// same GUID, so convert or compare case-insensitively when the source format is not
            /// known. Because these are const, the compiler copies each value into every assembly
            /// that uses it. After changing a value, rebuild every assembly that references it, or
            /// it keeps the old id.
            /// </summary>
            internal static class Constants
            {
                /// <summary>
                /// Many ids in this class differ from each other only in their first byte. A
                /// one-character slip in a new or edited id can therefore land silently on another
                /// existing list instead of failing. Check a new value against the whole table
                /// before adding it.
                /// </summary>
                public const string Activiteiten = "E928102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: activiteit) 
                public const string ActiviteitGenre = "34361BF6-67AC-4DD6-BC4B-FED77604B7CE";     //cms id for record list (record: Activiteit genre) 
                /// <summary>
                /// The ADE entries form their own group of lists: artist, artist type, blog,
                /// category, conference, event, location, stage and time table. They are separate
                /// ids from the similarly named general lists such as Artiest, Blog and Genre, so
                /// pick the list that the screen actually reads.
                /// </summary>
                public const string ADEArtist = "1EF56142-B40B-E211-B5B0-00155D130A1E";     //cms id for record list (record: Artist) 
                public const string ADEArtistType = "5C62AC28-2A0D-E211-B5B0-00155D130A1E";     //cms id for record list (record: Artiest type) 
                public const string ADEBlog = "EF349456-3BC6-4038-B637-FA2D7FD68FB3";     //cms id for record list (record: Blog) 
                public const string ADECategory = "8E981395-B708-E211-B5B0-00155D130A1E";     //cms id for record list (record: Category) 
                public const string ADEConference = "829628AB-9309-E211-B5B0-00155D130A1E";     //cms id for record list (record: Conference) 
                public const string ADEEvent = "958CDDA2-BE08-E211-B5B0-00155D130A1E";     //cms id for record list (record: Event) 
                /// <summary>
                /// ADELocation and ADECategory differ in a single character, as do ADEStage and
                /// ADEArtistType. Keep these pairs exact.
                /// </summary>
                public const string ADELocation = "8F981395-B708-E211-B5B0-00155D130A1E";     //cms id for record list (record: Location) 
                public const string ADEStage = "5B62AC28-2A0D-E211-B5B0-00155D130A1E";     //cms id for record list (record: Stage) 
                public const string ADETimeTable = "60B6E35B-B40B-E211-B5B0-00155D130A1E";     //cms id for record list (record: TimeTable) 
                public const string Albums = "FB28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: album) 
                /// <summary>
                /// The Appointment entries are separate lists for the appointment itself and for
                /// its type, location, resource, resource availability, resource service and
                /// resource type. A full appointment setup spans several of these ids.
                /// </summary>
                public const string Appointment = "CE4070FC-196B-E411-B998-00155D130A1E";     //cms id for record list (record: Afspraak) 
                public const string AppointmentAvailibilityType = "D45813F0-196B-E411-B998-00155D130A1E";     //cms id for record list (record: Appointment availibility type) 
                public const string AppointmentLocation = "BA306624-1A6B-E411-B998-00155D130A1E";     //cms id for record list (record: Appointment locatie) 
                public const string AppointmentResource = "0EAF971A-1A6B-E411-B998-00155D130A1E";     //cms id for record list (record: Appointment resource) 
                public const string AppointmentResourceAvailability = "89DE6D06-1A6B-E411-B998-00155D130A1E";     //cms id for record list (record: Appointment resource availability) 
                public const string AppointmentResourceService = "8F0F0B0F-1A6B-E411-B998-00155D130A1E";     //cms id for record list (record: Appointment resource service) 
                public const string AppointmentResourceType = "09045A2F-1A6B-E411-B998-00155D130A1E";     //cms id for record list (record: Appointment resource type) 
                public const string AppointmentType = "E608DFA3-7CAC-41F0-8876-2AE069A08A19";     //cms id for record list (record: Appointment type) 
                public const string Artiest = "B198997A-0F92-45B2-B8B6-710B5E34082D";     //cms id for record list (record: Artiest) 
                public const string AttendeeTag = "C6196BC7-AF04-E311-8FE9-00155D130A1E";     //cms id for record list (record: Tag) 
                public const string Backgroundimages = "EA28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Background image) 
                public const string Bereidingstijden = "F528102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Bereidingstijd) 
                public const string Blog = "E828102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: blog) 
                /// <summary>
                /// Each crawler channel (email, Facebook, images, LinkedIn, RSS, Twitter and
                /// YouTube) has its own list, apart from the base CrawlerList.
                /// </summary>
                public const string CrawlerList = "E228102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerList) 
                public const string CrawlerListEmail = "F028102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListEmail) 
                public const string CrawlerListFacebook = "EE28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListFacebook) 
                public const string CrawlerListImages = "EC28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListImages) 
                public const string CrawlerListLinkedIn = "F128102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListLinkedIn) 
                public const string CrawlerListRss = "EB28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListRss) 
                public const string CrawlerListTwitter = "ED28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListTwitter) 
                public const string CrawlerListYouTube = "EF28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: CrawlerListYouTube) 
                public const string Documents = "43572324-F76A-E211-B5B0-00155D130A1E";     //cms id for record list (record: Document) 
                public const string Entity = "58283781-2C1C-E211-B5B0-00155D130A1E";     //cms id for record list (record: Entity entity) 
                public const string FAQ = "F628102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: FAQ) 
                public const string FloorplanLocations = "57AB73C3-BB03-431E-A36A-3BBAA9D45A0E";     //cms id for record list (record: floorplan locations) 
                public const string Font = "6971843A-49C3-E411-80C4-00155D130A1E";     //cms id for record list (record: Font) 
                public const string FontSet = "6A71843A-49C3-E411-80C4-00155D130A1E";     //cms id for record list (record: Font set) 
                public const string Foto = "E328102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: foto) 
                public const string Fotowedstrijd = "FD28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: fotowedstrijd) 
                public const string Genre = "6945D2DC-A3CB-4F13-9E87-2DBC9D182D98";     //cms id for record list (record: Genre) 
                public const string Gerechttypen = "F428102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Gerechttype) 
                public const string IconBackground = "B874C7A5-B586-4ED9-9275-69F2A70BE88D";     //cms id for record list (record: Icon background) 
                public const string Iconen = "E728102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: icon) 
                public const string IcoonType = "0129102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Icoontype) 
                /// <summary>
                /// InstantTheme is the list of themes. The colours a theme carries reach the screen
                /// through the slots in ColorScheme below.
                /// </summary>
                public const string InstantTheme = "F09EFCC0-E9C0-E411-80C4-00155D130A1E";     //cms id for record list (record: theme) 
                public const string Intro = "0815E5BA-E903-430E-9FAE-C1A8CBB24CD6";     //cms id for record list (record: Intro) 
                public const string InvulformulierDarmdagboek = "FA28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Invulformulier darmdagboek) 
                public const string DravirioKraamzorgAanbieding = "B85C6754-4194-47ED-90C5-994B37D4BA52";     //cms id for record list (record: kraamzorg-product) 
                public const string DravirioKraamzorgSoortProduct = "D793728E-8C52-4344-A93E-1802C963F72C";     //cms id for record list (record: kraamzorg-producttype) 
                public const string Link = "0229102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Link) 
                public const string Locaties = "E628102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: locatie) 
                public const string LocatieType = "FF28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: locatie type) 
                public const string LoyaltyCardCampagne = "73190727-7F4F-41FB-97DB-DA855E65C5AB";     //cms id for record list (record: Loyalty card-campagne) 
                public const string LoyaltyCardCoupon = "A33DA82D-BF6D-4717-8518-F9113BDD3889";     //cms id for record list (record: Loyalty card-coupon) 
                public const string MenuShape = "138FB546-C2C4-411C-AD55-D54F020399D1";     //cms id for record list (record: Menu shape) 
                public const string Muziek = "FE28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: muziek lijsten) 
                public const string MuziekTrackList = "6ACB8234-5E7D-45D8-9BE4-FC056AC8ECC6";     //cms id for record list (record: Muziektrack lijst) 
                public const string Nieuws = "B64ECEDF-7816-4176-A771-9CE1B52146FF";     //cms id for record list (record: Nieuws) 
                public const string Personen = "E528102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: personen) 
                public const string Producten = "E428102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: producten) 
                public const string PromotieDagetest = "40679E65-65FF-4809-9523-58ACAFAD1337";     //cms id for record list (record: Dagetest) 
                public const string PromotiedagenBranche = "A56395D0-47D6-4591-9E86-C0D30A4881E0";     //cms id for record list (record: Promotiedagen-Branche) 
                public const string PromotiedagenDeelnemer = "F9EB35D9-CABD-4DDC-BD5D-C9A79F6D06A9";     //cms id for record list (record: Promotiedagen-Deelnemers) 
                public const string PromotiedagenDeelnemerBranche = "BCF2EB0A-7532-4366-A646-11C3105D60CB";     //cms id for record list (record: Promotiedagen-Deelnemer-Branche) 
                public const string PromotiedagenDeelnemerFloorplan = "B6CB0C30-8C73-4B6D-A4DB-E719B1F9C163";     //cms id for record list (record: Promotiedagen-Deelnemers-Floorplan) 
                public const string PushMessageCategories = "14F49354-B0EF-4481-A172-BC545FA5D708";     //cms id for record list (record: Push message categories) 
                public const string PushMessages = "31372D42-CBFF-4E8A-9108-58A97DCDA6E3";     //cms id for record list (record: Push message) 
                public const string RAV = "F828102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: RAV) 
                public const string Recepten = "F328102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: recepten) 
                public const string Reseller = "15A6453F-6166-4912-ABB2-15391E655EB7";     //cms id for record list (record: Reseller) 
                public const string Shape = "FADAFBC3-02AF-49A8-A7BE-0AB5125E1273";     //cms id for record list (record: Shape) 
                public const string Standaard = "F728102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: standaard formulieren) 
                public const string ThemeBackgrounds = "CA5E0D79-746F-48D4-A62F-27E6E35EB6D0";     //cms id for record list (record: Achtergronden (diverse) (Theme)) 
                public const string Topimages = "0029102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: top image) 
                public const string Tracks = "FC28102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: track) 
                public const string Video = "33C9399D-C268-4796-8460-18989002057E";     //cms id for record list (record: Video URLs) 
                public const string View = "0D99E9E4-AC54-41DB-9B93-9437EABFA35F";     //cms id for record list (record: View) 
                public const string Vissoorten = "F228102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: Vissoorten) 
                /// <summary>
                /// The voting entries are separate lists for answers, answer options, answer sets,
                /// questions, question lists and question types.
                /// </summary>
                public const string VotingAnswer = "C71D8B7B-5A2A-4C78-9213-247020241161";     //cms id for record list (record: Voting answer) 
                public const string VotingAnswerOptions = "EC75FF78-A99A-4315-BC78-337FD237DFD9";     //cms id for record list (record: Voting answer options) 
                public const string VotingAnswerSet = "D4CAAB3A-2DFB-40B0-8961-6DE2648484BE";     //cms id for record list (record: Voting answer set) 
                public const string VotingQuestion = "51458848-2A91-4396-9F7D-629A55F58000";     //cms id for record list (record: Voting question) 
                public const string VotingQuestionList = "C8550C5E-73CE-4621-86D5-6203D90907B9";     //cms id for record list (record: Voting question list) 
                public const string VotingQuestionType = "1C3366FF-F18E-41BC-9023-86B909F4A612";     //cms id for record list (record: Voting question type) 
                public const string WebService = "04483DF5-2CB7-455F-B5F8-6ADF6B0F57D7";     //cms id for record list (record: Web service) 
                public const string Zorgprofessionals = "F928102E-FBD6-E111-BE16-00155D130A1E";     //cms id for record list (record: zorgprofessionals) 
            }
        }

        /// <summary>
        /// Groups the styling properties into six colour slots, so that one theme colour written to
        /// a slot sets every property in that slot's list. Each list holds property definition ids
        /// from PropertyDefinitions, not colour values. The slot number is carried only by the
        /// field name, so code that picks a slot by number depends on these names staying as they
        /// are.
        /// </summary>
        public static class ColorScheme
        {
            /// <summary>
            /// These lists are static readonly, but only the reference is fixed. An Add, Remove or
            /// Clear on a list changes it for every caller for the rest of the process, so treat
            /// the contents as read-only. Slot 1 holds the control background, the selection colour
            /// and the navigation bar colour.
            /// </summary>
            public static readonly List<Guid> Color1ApplicatoinStylingProperties = new List<Guid>() { PropertyDefinitions.StylingControlBackgroundColor, PropertyDefinitions.StylingSelectionColor, PropertyDefinitions.StylingNavigationBarColor, };

            /// <summary>
            /// Slot 2 holds the header text colour and both icon colours. The plain and the
            /// selected icon states therefore always get the same colour through this slot.
            /// </summary>
            public static readonly List<Guid> Color2ApplicatoinStylingProperties = new List<Guid>() { PropertyDefinitions.StylingHeaderTextColor, PropertyDefinitions.StylingIconColor, PropertyDefinitions.StylingIconSelectedColor, };

            /// <summary>
            /// Slot 3 holds only the general text colour. A colour applied through this slot
            /// changes exactly one property.
            /// </summary>
            public static readonly List<Guid> Color3ApplicatoinStylingProperties = new List<Guid>() { PropertyDefinitions.StylingTextColor, };

            /// <summary>
            /// Slot 4 holds the control text colour, the selection text colour and the navigation
            /// bar colour. StylingNavigationBarColor is also listed in slot 1, so applying both
            /// slots writes that property twice.
            /// </summary>
            public static readonly List<Guid> Color4ApplicatoinStylingProperties = new List<Guid>() { PropertyDefinitions.StylingControlTextColor, PropertyDefinitions.StylingSelectionTextColor, PropertyDefinitions.StylingNavigationBarColor, };

            /// <summary>
            /// Slot 5 holds the second text colour and the cell selection and separator colours.
            /// </summary>
            public static readonly List<Guid> Color5ApplicatoinStylingProperties = new List<Guid>() { PropertyDefinitions.StylingSecondTextColor, PropertyDefinitions.StylingCellSelectionColor, PropertyDefinitions.StylingCellSeperatorColor, };

            /// <summary>
            /// Slot 6 holds the page background and both cell background colours. Alternating cells
            /// share one colour through this slot unless the property is set separately.
            /// </summary>
            public static readonly List<Guid> Color6ApplicatoinStylingProperties = new List<Guid>() { PropertyDefinitions.StylingBackgroundColor, PropertyDefinitions.StylingCellBackgroundColor, PropertyDefinitions.StylingCellAlternatingBackgroundColor, };
        }
    }
}
