namespace Pelvedor
{

    internal static partial class Environment
    {

        public static partial class PropertyDefinitions
        {

            /// <summary>
            /// Setting identifiers for Blue blocks that pull content from external services. Each
            /// field here has a `Constants` entry with the same name and the same identifier text,
            /// so change both together. Only the `Constants` class here is public; in the other
            /// groups it is internal.
            /// </summary>
            public static class Blue
            {



                /// <summary>
                /// 
                ///				The SObject value specifies the Salesforce object (previously known as a Table), which the
                ///				block configuration uses.
                ///				For example, if the Blue Block configuration uses the Account,
                ///				this property may contain the value Account.
                ///				
                /// </summary>
                public static readonly System.Guid SalesForceObjectSObject = Environment.GUID("6eca8495-0bc6-4079-88ef-79bc830cc3ea");

                /// <summary>
                /// 
                ///				The Fields value specifies the fields (previously known as Columns) which the configuration uses.
                ///				Each field is represented by its API name.
                ///				
                ///				It is contained in a String array, in our console or in JSON format.
                ///				For example, if the Blue Block Configuration uses the Name, ShippingCity and BillingCity fields
                ///				on the Account, then this property may contain Name,ShippingCity,BillingCity, or ["Name","ShippingCity","BillingCity"]
                ///				.
                /// </summary>
                public static readonly System.Guid SalesForceObjectFields = Environment.GUID("c4068f74-0fab-4e71-a8aa-60429c5bb1da");

                /// <summary>
                /// 
                ///				The OutputDefinition value specifies that Outputsdefinition that this Blue Block prodces,
                ///				which is an array of Columns from the specified SObject..
                ///				For example, a Blue Block that queries the Account may produce Columns like Name, AccountId and Id.
                ///				
                ///				This is contained in a String array, in our console or in JSON format.
                /// </summary>
                public static readonly System.Guid SalesForceObjectOutputDefinition = Environment.GUID("e8142042-ed0c-4acb-adec-f2b097997150");

                /// <summary>
                /// 
                ///				The PostInputDefinition value specifies the input needed to create an object (previously known as a Row)
                ///				
                ///				For example, to create an account it may needs Name, BillingStreet and other available fields of Account Object.
                ///				
                ///				Be aware that each Object has his own required fields set on this definition. You are encouraged to check out the documentation to make
                ///				sure you will use the correct combination for your required object.
                /// </summary>
                public static readonly System.Guid SalesForceObjectPostInputDefinition = Environment.GUID("53bd5d69-88b9-4288-91f5-7a792af09b17");

                /// <summary>
                /// 
                ///				The EditInputDefinition value specifies that Input for updating existing SObjects (previously known as Rows)
                ///				For example, a Blue Block that updates an Account may require Id as the input.
                ///				This is contained in a String array, in our console or in JSON format.
                /// </summary>
                public static readonly System.Guid SalesForceObjectEditInputDefinition = Environment.GUID("68d0879b-f5b7-44ed-94a0-30721f11e45b");

                /// <summary>
                /// 
                ///				The SObjectDataProviderTableId value specifies the SalesForce object's DataProviderTableId.
                ///				
                /// </summary>
                public static readonly System.Guid SalesForceObjectDataProviderTableId = Environment.GUID("b59902da-5138-4219-b66b-f6eb1c2a3001");

                /// <summary>
                /// 
                ///				The ListTemplate value specifies that layout to be used on the "List"
                ///				action of the Blue Block. This value will specify a template id 
                ///				in which to customize the output for the List view.
                ///				
                /// </summary>
                public static readonly System.Guid SalesForceObjectListTemplate = Environment.GUID("a810a8c4-6691-4f19-bccb-4b2cfb551f4a");

                /// <summary>
                /// 
                ///				The DetailTemplate value specifies that layout to be used on the "Detail"
                ///				action of the Blue Block. This value will specify a template id 
                ///				in which to customize the output for the Detail view.
                ///				
                /// </summary>
                public static readonly System.Guid SalesForceObjectDetailTemplate = Environment.GUID("acd15cd0-869a-4abd-9093-872f314b5909");

                /// <summary>
                /// 
                ///				The AddTemplate value specifies that layout to be used on the "Add"
                ///				action of the Blue Block. This value will specify a template id 
                ///				in which to customize the story's app flow in which to save/interact with SObjects.
                ///				
                /// </summary>
                public static readonly System.Guid SalesForceObjectAddTemplate = Environment.GUID("62e5c483-83d8-478b-8c91-c24139395b19");

                /// <summary>
                /// 
                ///				The EditTemplate value specifies that layout to be used on the "Edit"
                ///				action of the Blue Block. This value will specify a template id in which to 
                ///				customize the story's app flow in which to save/interact with SObjects.
                ///				
                /// </summary>
                public static readonly System.Guid SalesForceObjectEditTemplate = Environment.GUID("e09752e9-83e4-4a45-9008-83d72ed529a7");

                /// <summary>
                /// 
                ///				The FoursquareVenueId value specifies the id of the Foursquare venue.
                ///				
                /// </summary>
                public static readonly System.Guid FoursquareVenueId = Environment.GUID("b7d1f69d-b3bc-4855-b65e-04710232b7ca");

                /// <summary>
                /// 
                ///				The GoogleReviewsPlaceId value specifies the id of the Google Reviews Place Id.
                ///				
                /// </summary>
                public static readonly System.Guid GoogleReviewsPlaceId = Environment.GUID("f16777aa-5d9b-440e-bdf6-5cd32bb76fe8");

                /// <summary>
                /// 
                ///				The WordPressPageUrl value specifies that page URL that a Blue Block will call to fetch its content
                ///				This value must be a valid Url to a WordPress page in JSON format,
                ///				or a path without the host part, e.g. /wp-json/wp/v2/pages/28
                ///				
                /// </summary>
                public static readonly System.Guid WordPressPageUrl = Environment.GUID("94aafd5f-2ddc-4168-a372-9fc474165651");

                /// <summary>
                /// 
                ///				The WordPressPageId value specifies that Blue Block will call to fetch its content
                ///				This value must be a valid WordPress ID, e.g. 28 which is the ID of the "Venue" page,
                ///				or a list of IDs.
                ///				
                /// </summary>
                public static readonly System.Guid WordPressPageId = Environment.GUID("d25bfb24-a887-4554-bf26-bba4ce1b0a28");

                /// <summary>
                /// 
                ///				The WordPressPostsUrl value specifies that Posts URL that a WordPress Blue Block will call to fetch its posts content
                ///				This value must be a valid Url to a WordPress Posts,
                ///				or a path without the host part, e.g. /wp-json/wp/v2/posts
                ///				
                /// </summary>
                public static readonly System.Guid WordPressPostsUrl = Environment.GUID("d0d4db98-2129-4614-b990-cf7320b6b790");

                /// <summary>
                /// 
                ///				The YouTubeChannelId value specifies that YouTube channel that a YouTube Blue block's
                ///				MyChannel datasource will call to fetch its YouTube content. If your channel does not specify
                ///				any channel id, this value will specify the YouTube Public Channel that will be used by default.
                ///				
                /// </summary>
                public static readonly System.Guid YouTubeChannelId = Environment.GUID("7b616a6c-54fc-41f9-82fc-9d2d6497a1bd");

                /// <summary>
                /// 
                ///				The YouTubeUploadsChannelId value specifies that YouTube channel that a YouTube Blue block's
                ///				MyUploadsChannel datasource will call to fetch its YouTube content. If your channel does not specify
                ///				any channel id, this value will specify the YouTube Public Uploads Channel that will be used by default.
                ///				
                /// </summary>
                public static readonly System.Guid YouTubeUploadsChannelId = Environment.GUID("67b630ce-4ac0-40be-ab03-388a8e3ff5fb");

                /// <summary>
                /// 
                ///				The InstagramAccount value contains the instagram account
                ///				that will be used by the Instagram datasource to fetch Posts and Media.
                ///				
                /// </summary>
                public static readonly System.Guid InstagramAccount = Environment.GUID("27FFD734-F624-4FEB-859B-496A630AACC8");

                /// <summary>
                /// 
                ///				The SocialFacebookAccount value contains the Facebook Page
                ///				that will be used by the Facebook datasource to fetch posts.
                ///				
                /// </summary>
                public static readonly System.Guid SocialFacebookAccount = Environment.GUID("457b024f-0192-463b-8a81-f81d1da8b973");

                /// <summary>
                /// 
                ///				The SocialTwitterAccount value contains the Twitter account
                ///				that will be used by the Twitter datasource to fetch tweets.
                ///				
                /// </summary>
                public static readonly System.Guid SocialTwitterAccount = Environment.GUID("4b21c463-8529-4d8d-9343-dcbead1a761a");

                /// <summary>
                /// 
                ///				The SinglePlatformServicesSpId value contains the SP (supplier partner) id 
                ///				for use by the SinglePlatform services, if the SP id is not set the SP id in the
                ///				SP Community edition is used.
                ///				
                /// </summary>
                public static readonly System.Guid SinglePlatformServicesSpId = Environment.GUID("4b3bd534-0634-41fa-a0ec-443900932ef2");

                /// <summary>
                /// 
                ///				The SinglePlatformServicesMenuType value contains the SinglePlatform menu type normally "food".
                ///				
                /// </summary>
                public static readonly System.Guid SinglePlatformServicesMenuType = Environment.GUID("71a7f158-6d64-4f67-8f30-25b13cece70f");

                /// <summary>
                /// 
                ///				The SinglePlatformServicesMenuId value contains the SinglePlatform menu id.
                ///				
                /// </summary>
                public static readonly System.Guid SinglePlatformServicesMenuId = Environment.GUID("518ca29f-aa46-45ee-8f17-b561dfd8db8f");

                /// <summary>
                /// 
                ///				The SinglePlatformServicesUpdatedSince value contains the SinglePlatform parameter "updated_since" which 
                ///				will be used to show only the changes that happened since a defined date.
                ///				
                /// </summary>
                public static readonly System.Guid SinglePlatformServicesUpdatedSince = Environment.GUID("d450aab2-137e-47f9-abdf-104a30cd2bd7");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                public static class Constants
                {

                    /// <summary>
                    /// Identifies: The SObject value specifies the Salesforce object (previously known as a Table), which the
                    ///				block configuration uses.
                    ///				For example, if the Blue Block configuration uses the Account,
                    ///				this property may contain the value Account.
                    ///				
                    /// </summary>
                    public const string SalesForceObjectSObject = "6eca8495-0bc6-4079-88ef-79bc830cc3ea";

                    /// <summary>
                    /// Identifies: The Fields value specifies the fields (previously known as Columns) which the configuration uses.
                    ///				Each field is represented by its API name.
                    ///				
                    ///				It is contained in a String array, in our console or in JSON format.
                    ///				For example, if the Blue Block Configuration uses the Name, ShippingCity and BillingCity fields
                    ///				on the Account, then this property may contain Name,ShippingCity,BillingCity, or ["Name","ShippingCity","BillingCity"]
                    ///				.
                    /// </summary>
                    public const string SalesForceObjectFields = "c4068f74-0fab-4e71-a8aa-60429c5bb1da";

                    /// <summary>
                    /// Identifies: The OutputDefinition value specifies that Outputsdefinition that this Blue Block prodces,
                    ///				which is an array of Columns from the specified SObject..
                    ///				For example, a Blue Block that queries the Account may produce Columns like Name, AccountId and Id.
                    ///				
                    ///				This is contained in a String array, in our console or in JSON format.
                    /// </summary>
                    public const string SalesForceObjectOutputDefinition = "e8142042-ed0c-4acb-adec-f2b097997150";

                    /// <summary>
                    /// Identifies: The PostInputDefinition value specifies the input needed to create an object (previously known as a Row)
                    ///				
                    ///				For example, to create an account it may needs Name, BillingStreet and other available fields of Account Object.
                    ///				
                    ///				Be aware that each Object has his own required fields set on this definition. You are encouraged to check out the documentation to make
                    ///				sure you will use the correct combination for your required object.
                    /// </summary>
                    public const string SalesForceObjectPostInputDefinition = "53bd5d69-88b9-4288-91f5-7a792af09b17";

                    /// <summary>
                    /// Identifies: The EditInputDefinition value specifies that Input for updating existing SObjects (previously known as Rows)
                    ///				For example, a Blue Block that updates an Account may require Id as the input.
                    ///				This is contained in a String array, in our console or in JSON format.
                    /// </summary>
                    public const string SalesForceObjectEditInputDefinition = "68d0879b-f5b7-44ed-94a0-30721f11e45b";

                    /// <summary>
                    /// Identifies: The SObjectDataProviderTableId value specifies the SalesForce object's DataProviderTableId.
                    ///				
                    /// </summary>
                    public const string SalesForceObjectDataProviderTableId = "b59902da-5138-4219-b66b-f6eb1c2a3001";

                    /// <summary>
                    /// Identifies: The ListTemplate value specifies that layout to be used on the "List"
                    ///				action of the Blue Block. This value will specify a template id 
                    ///				in which to customize the output for the List view.
                    ///				
                    /// </summary>
                    public const string SalesForceObjectListTemplate = "a810a8c4-6691-4f19-bccb-4b2cfb551f4a";

                    /// <summary>
                    /// Identifies: The DetailTemplate value specifies that layout to be used on the "Detail"
                    ///				action of the Blue Block. This value will specify a template id 
                    ///				in which to customize the output for the Detail view.
                    ///				
                    /// </summary>
                    public const string SalesForceObjectDetailTemplate = "acd15cd0-869a-4abd-9093-872f314b5909";

                    /// <summary>
                    /// Identifies: The AddTemplate value specifies that layout to be used on the "Add"
                    ///				action of the Blue Block. This value will specify a template id 
                    ///				in which to customize the story's app flow in which to save/interact with SObjects.
                    ///				
                    /// </summary>
                    public const string SalesForceObjectAddTemplate = "62e5c483-83d8-478b-8c91-c24139395b19";

                    /// <summary>
                    /// Identifies: The EditTemplate value specifies that layout to be used on the "Edit"
                    ///				action of the Blue Block. This value will specify a template id in which to 
                    ///				customize the story's app flow in which to save/interact with SObjects.
                    ///				
                    /// </summary>
                    public const string SalesForceObjectEditTemplate = "e09752e9-83e4-4a45-9008-83d72ed529a7";

                    /// <summary>
                    /// Identifies: The FoursquareVenueId value specifies the id of the Foursquare venue.
                    ///				
                    /// </summary>
                    public const string FoursquareVenueId = "b7d1f69d-b3bc-4855-b65e-04710232b7ca";

                    /// <summary>
                    /// Identifies: The GoogleReviewsPlaceId value specifies the id of the Google Reviews Place Id.
                    ///				
                    /// </summary>
                    public const string GoogleReviewsPlaceId = "f16777aa-5d9b-440e-bdf6-5cd32bb76fe8";

                    /// <summary>
                    /// Identifies: The WordPressPageUrl value specifies that page URL that a Blue Block will call to fetch its content
                    ///				This value must be a valid Url to a WordPress page in JSON format,
                    ///				or a path without the host part, e.g. /wp-json/wp/v2/pages/28
                    ///				
                    /// </summary>
                    public const string WordPressPageUrl = "94aafd5f-2ddc-4168-a372-9fc474165651";

                    /// <summary>
                    /// Identifies: The WordPressPageId value specifies that Blue Block will call to fetch its content
                    ///				This value must be a valid WordPress ID, e.g. 28 which is the ID of the "Venue" page,
                    ///				or a list of IDs.
                    ///				
                    /// </summary>
                    public const string WordPressPageId = "d25bfb24-a887-4554-bf26-bba4ce1b0a28";

                    /// <summary>
                    /// Identifies: The WordPressPostsUrl value specifies that Posts URL that a WordPress Blue Block will call to fetch its posts content
                    ///				This value must be a valid Url to a WordPress Posts,
                    ///				or a path without the host part, e.g. /wp-json/wp/v2/posts
                    ///				
                    /// </summary>
                    public const string WordPressPostsUrl = "d0d4db98-2129-4614-b990-cf7320b6b790";

                    /// <summary>
                    /// Identifies: The YouTubeChannelId value specifies that YouTube channel that a YouTube Blue block's
                    ///				MyChannel datasource will call to fetch its YouTube content. If your channel does not specify
                    ///				any channel id, this value will specify the YouTube Public Channel that will be used by default.
                    ///				
                    /// </summary>
                    public const string YouTubeChannelId = "7b616a6c-54fc-41f9-82fc-9d2d6497a1bd";

                    /// <summary>
                    /// Identifies: The YouTubeUploadsChannelId value specifies that YouTube channel that a YouTube Blue block's
                    ///				MyUploadsChannel datasource will call to fetch its YouTube content. If your channel does not specify
                    ///				any channel id, this value will specify the YouTube Public Uploads Channel that will be used by default.
                    ///				
                    /// </summary>
                    public const string YouTubeUploadsChannelId = "67b630ce-4ac0-40be-ab03-388a8e3ff5fb";

                    /// <summary>
                    /// Identifies: The InstagramAccount value contains the instagram account
                    ///				that will be used by the Instagram datasource to fetch Posts and Media.
                    ///				
                    /// </summary>
                    public const string InstagramAccount = "27FFD734-F624-4FEB-859B-496A630AACC8";

                    /// <summary>
                    /// Identifies: The SocialFacebookAccount value contains the Facebook Page
                    ///				that will be used by the Facebook datasource to fetch posts.
                    ///				
                    /// </summary>
                    public const string SocialFacebookAccount = "457b024f-0192-463b-8a81-f81d1da8b973";

                    /// <summary>
                    /// Identifies: The SocialTwitterAccount value contains the Twitter account
                    ///				that will be used by the Twitter datasource to fetch tweets.
                    ///				
                    /// </summary>
                    public const string SocialTwitterAccount = "4b21c463-8529-4d8d-9343-dcbead1a761a";

                    /// <summary>
                    /// Identifies: The SinglePlatformServicesSpId value contains the SP (supplier partner) id 
                    ///				for use by the SinglePlatform services, if the SP id is not set the SP id in the
                    ///				SP Community edition is used.
                    ///				
                    /// </summary>
                    public const string SinglePlatformServicesSpId = "4b3bd534-0634-41fa-a0ec-443900932ef2";

                    /// <summary>
                    /// Identifies: The SinglePlatformServicesMenuType value contains the SinglePlatform menu type normally "food".
                    ///				
                    /// </summary>
                    public const string SinglePlatformServicesMenuType = "71a7f158-6d64-4f67-8f30-25b13cece70f";

                    /// <summary>
                    /// Identifies: The SinglePlatformServicesMenuId value contains the SinglePlatform menu id.
                    ///				
                    /// </summary>
                    public const string SinglePlatformServicesMenuId = "518ca29f-aa46-45ee-8f17-b561dfd8db8f";

                    /// <summary>
                    /// Identifies: The SinglePlatformServicesUpdatedSince value contains the SinglePlatform parameter "updated_since" which 
                    ///				will be used to show only the changes that happened since a defined date.
                    ///				
                    /// </summary>
                    public const string SinglePlatformServicesUpdatedSince = "d450aab2-137e-47f9-abdf-104a30cd2bd7";
                }
            }

            /// <summary>
            /// Setting identifiers for a manually configured web store: business details, taxes,
            /// shipping, payment providers and email templates. Each field must keep the same
            /// identifier as its namesake in `Constants`, or a lookup by `Guid` and a lookup by
            /// text will point at different settings.
            /// </summary>
            public static class StoreManual
            {



                /// <summary>
                /// Each identifier is fixed once configurations have been saved against it. Giving
                /// it a new value orphans whatever was stored under the old one.
                /// </summary>
                public static readonly System.Guid AboutUs = Environment.GUID("CBCF208B-D123-4F87-81CD-784CA5D84932");

                /// <summary>
                /// Payment-provider settings are separate entries. `SelectedPaymentProvider` is its
                /// own setting, so adding a provider here does not make it selectable.
                /// </summary>
                public static readonly System.Guid AmazonPaymentProvider = Environment.GUID("6213001D-A9DA-474F-B454-14A6060766AC");

                /// <summary>
                /// Stored apart from `ChargeTaxes`, `TaxPercent` and `PricesInclTax`, so each of
                /// these tax switches is read independently.
                /// </summary>
                public static readonly System.Guid AutomaticTaxes = Environment.GUID("75DAFA9A-5B14-4A5F-88B5-02AADF81B92D");

                /// <summary>
                /// The Business* entries each hold one part of the business address and contact
                /// details as a separate setting, not one combined record.
                /// </summary>
                public static readonly System.Guid BusinessCityName = Environment.GUID("65A0315A-E56D-1C60-2F57-A76BF3C10453");

                public static readonly System.Guid BusinessCompanyName = Environment.GUID("891076F1-9612-4BED-6971-47D599FCA9E6");

                public static readonly System.Guid BusinessCountry = Environment.GUID("9126F146-56ED-5CC6-D22B-649E234CC4B3");

                public static readonly System.Guid BusinessPhoneNumber = Environment.GUID("9A40A2DE-1C87-BA4A-4FC0-902A8F8807C4");

                public static readonly System.Guid BusinessPostalCode = Environment.GUID("5A289F06-42B2-796D-018D-9C83735049FD");

                public static readonly System.Guid BusinessRegistrationNumber = Environment.GUID("9B05FC15-580B-9766-53A5-76CA0D18E428");

                public static readonly System.Guid BusinessState = Environment.GUID("B42EEB89-1E99-5659-2EA4-E181EA316097");

                public static readonly System.Guid BusinessStreetName = Environment.GUID("4FF0BCF6-3F45-4C30-5A7B-04A70C959E9F");

                /// <summary>
                /// 
                ///				Determines whether taxes are calculated over shipping costs.
                ///				
                /// </summary>
                public static readonly System.Guid CalculateTaxOverShipping = Environment.GUID("01C3C6D1-4AE8-43EE-AD22-65CDBE9E0A44");

                /// <summary>
                /// The *EmailMetaData entries each identify a different email, so each needs its
                /// own distinct identifier.
                /// </summary>
                public static readonly System.Guid CancelationEmailMetaData = Environment.GUID("0CA70934-C06C-FEF5-B719-86D9097ACC05");

                /// <summary>
                /// A provider-specific setting, like `AmazonPaymentProvider`, `PagSeguroProvider`
                /// and `PayUBizProvider`.
                /// </summary>
                public static readonly System.Guid CashOnDelivery = Environment.GUID("CBE3DD6D-E6B5-4DDF-9D5F-8691F5C1403E");

                /// <summary>
                /// 
                ///				Determines if the app should charge taxes.
                ///				
                /// </summary>
                public static readonly System.Guid ChargeTaxes = Environment.GUID("802E452F-0609-AFE0-735F-D7E6123EB341");

                /// <summary>
                /// This is the customer's confirmation email. The store owner's one is
                /// `OwnerConfirmOrderEmailMetaData`, with its own identifier.
                /// </summary>
                public static readonly System.Guid ConfirmOrderEmailMetaData = Environment.GUID("B029FE28-C769-586D-C1B4-1A79259AB8B5");

                /// <summary>
                /// The identifier of the setting, not the currency value itself.
                /// </summary>
                public static readonly System.Guid CurrencySelector = Environment.GUID("46B5847F-CD39-4AC9-BD9B-11EBCAD884A1");

                /// <summary>
                /// Distinct from the order, shipping, refund and cancellation emails, even though
                /// the names are alike.
                /// </summary>
                public static readonly System.Guid CustomerNotificationEmailMetaData = Environment.GUID("9A0A88F1-93D3-497F-A3A6-9D4BEA9576AC");

                /// <summary>
                /// 
                ///				Determines if at least one product
                ///				has been modified.
                ///				
                /// </summary>
                public static readonly System.Guid DidModifyAnyProduct = Environment.GUID("DE83D0C2-E4FC-A799-7E73-9E911376DFC7");

                /// <summary>
                /// 
                ///				Determines if the tax setting
                ///				has been set.
                ///				
                /// </summary>
                public static readonly System.Guid DidSetTaxSetting = Environment.GUID("3626A085-28E1-12C9-9B73-31F20D471A2E");

                /// <summary>
                /// Kept apart from `GoogleSiteVerification`; the two must not share an identifier.
                /// </summary>
                public static readonly System.Guid GoogleMerchantValidationCode = Environment.GUID("FD7EE685-033E-4EDC-98D5-0DF46793FC98");

                /// <summary>
                /// Identifies the verification setting, not the verification text itself.
                /// </summary>
                public static readonly System.Guid GoogleSiteVerification = Environment.GUID("68D81E32-AF03-4B70-87AB-2E7147553F63");

                /// <summary>
                /// 
                ///				Determines if the catalog is just a menu.
                ///				
                /// </summary>
                public static readonly System.Guid IsMenu = Environment.GUID("5C758C03-18F2-E9CB-09ED-BCC1F4AC614D");

                /// <summary>
                /// The field's value is only the identifier under which the threshold is stored.
                /// </summary>
                public static readonly System.Guid MinimalAmountForFreeShipping = Environment.GUID("903A8C6E-0AA4-BAB0-97BA-9EAFC856D0F0");

                /// <summary>
                /// Like `StripeProviderKey` and `StripeApiKeyFromBrand`, this string only names the
                /// setting. It does not hold any key material.
                /// </summary>
                public static readonly System.Guid MollieApiKey = Environment.GUID("7E595E75-E55C-1339-3E59-F995047B9FDA");

                /// <summary>
                /// Together with `NotificationLogo`, this identifies one part of the notification
                /// appearance.
                /// </summary>
                public static readonly System.Guid NotificationColor = Environment.GUID("56C7862F-9AF9-405A-9BB4-327C983AAEAA");

                /// <summary>
                /// Paired with `NotificationColor`.
                /// </summary>
                public static readonly System.Guid NotificationLogo = Environment.GUID("ED37F4E0-CA38-49A6-B622-61F18FFE8CF0");

                /// <summary>
                /// `OrderNumberPrefix` and `OrderNumberStart` are two separate settings, so each
                /// can be read on its own.
                /// </summary>
                public static readonly System.Guid OrderNumberPrefix = Environment.GUID("CFBB7392-9C37-4D59-AF13-070CF9A28BEE");

                /// <summary>
                /// Names the setting that holds the starting number, not the number itself.
                /// </summary>
                public static readonly System.Guid OrderNumberStart = Environment.GUID("A2F9B0AB-29FB-436F-99B7-F8583CB53AB9");

                /// <summary>
                /// The owner-side copy of the order confirmation setting.
                /// </summary>
                public static readonly System.Guid OwnerConfirmOrderEmailMetaData = Environment.GUID("029C0325-CE90-498F-88A1-40B785136194");

                /// <summary>
                /// An owner-side email setting, separate from the customer emails.
                /// </summary>
                public static readonly System.Guid OwnerOutOfStockEmailMetaData = Environment.GUID("4A67793C-BC2E-4CE0-AC62-9243B99E8B59");

                /// <summary>
                /// One provider-specific setting among the payment providers.
                /// </summary>
                public static readonly System.Guid PagSeguroProvider = Environment.GUID("95AE322F-5517-4425-AB73-A521688BE55C");

                /// <summary>
                /// The credentials are stored under this identifier and are not part of this class.
                /// </summary>
                public static readonly System.Guid PayPalExpressCheckoutCredentials = Environment.GUID("BB73D77A-0AF2-4A3D-8B9D-324BF5D92705");

                /// <summary>
                /// A separate entry from `PayPalExpressCheckoutCredentials`.
                /// </summary>
                public static readonly System.Guid PayPalMerchantEmail = Environment.GUID("9C3857A5-07C7-0718-D18B-BC32CCC3A5E3");

                /// <summary>
                /// One provider-specific setting among the payment providers.
                /// </summary>
                public static readonly System.Guid PayUBizProvider = Environment.GUID("42771F2E-484B-484D-91C3-BE9CA0FBE26A");

                /// <summary>
                /// 
                ///				Determines whether prices should include taxes.
                ///				
                /// </summary>
                public static readonly System.Guid PricesInclTax = Environment.GUID("8BE671E3-43B6-4E37-A434-AC8618169247");

                /// <summary>
                /// `PrivacyPolicy`, `RefundCancellationPolicy`, `TermsAndConditions` and `AboutUs`
                /// are independent text settings, each with its own identifier.
                /// </summary>
                public static readonly System.Guid PrivacyPolicy = Environment.GUID("F829E835-5856-414E-A10E-A58C42E2EB4F");

                /// <summary>
                /// Names where the product tags are stored.
                /// </summary>
                public static readonly System.Guid ProductTags = Environment.GUID("28C5B6B3-F46F-7F80-099F-2C240715E02F");

                /// <summary>
                /// One of the store's policy text settings.
                /// </summary>
                public static readonly System.Guid RefundCancellationPolicy = Environment.GUID("B82AE0D3-D071-4404-9313-96AA683F3E34");

                /// <summary>
                /// The refund email, distinct from `RefundCancellationPolicy`.
                /// </summary>
                public static readonly System.Guid RefundEmailMetaData = Environment.GUID("AD040EFD-8FA7-E19E-60CE-F1EF448BDA9A");

                /// <summary>
                /// The setting that records which payment provider is chosen.
                /// </summary>
                public static readonly System.Guid SelectedPaymentProvider = Environment.GUID("A4664A98-7AC1-4923-BC5C-A061A785F796");

                /// <summary>
                /// The setting that records which shipping provider is chosen. `ShippingCorreios`
                /// is a separate provider-specific entry.
                /// </summary>
                public static readonly System.Guid SelectedShippingProvider = Environment.GUID("3DFB37C9-AAFC-4DB5-B1A5-E994AF0086D5");

                /// <summary>
                /// `SendNotificationFrom` and `SendNotificationTo` are a pair. Swapping their
                /// identifiers would reverse sender and recipient for every stored configuration.
                /// </summary>
                public static readonly System.Guid SendNotificationFrom = Environment.GUID("6B1A177C-51DB-0E0D-3266-0C2341368974");

                /// <summary>
                /// The recipient side of the notification pair.
                /// </summary>
                public static readonly System.Guid SendNotificationTo = Environment.GUID("897137F6-5CC3-BAD3-D1FE-F112DB6D6409");

                /// <summary>
                /// 
                ///				Cost for adding an additional item for a product.
                ///				
                /// </summary>
                public static readonly System.Guid ShippingAdditinalItemCost = Environment.GUID("DCCD1EEB-EDFD-E412-2763-E62D793E920F");

                /// <summary>
                /// A provider-specific shipping setting.
                /// </summary>
                public static readonly System.Guid ShippingCorreios = Environment.GUID("6FF84F03-26C9-4406-A07B-9858FEBCAF80");

                /// <summary>
                /// The shipping email, one of the *EmailMetaData set.
                /// </summary>
                public static readonly System.Guid ShippingEmailMetaData = Environment.GUID("69690D8C-323E-398A-84E5-3C41D90EAB86");

                /// <summary>
                /// 
                ///				Cost for first item of a product.
                ///				
                /// </summary>
                public static readonly System.Guid ShippingFirstItemCost = Environment.GUID("ADA732A8-DF95-6AFB-12C6-3AD53A792ED6");

                /// <summary>
                /// Its own entry; not part of the email settings.
                /// </summary>
                public static readonly System.Guid ShippingPaymentInfo = Environment.GUID("5D393C4C-B046-4225-897A-27E42DB455E8");

                /// <summary>
                /// The title is stored under this identifier.
                /// </summary>
                public static readonly System.Guid StoreTitle = Environment.GUID("2FBC8D5B-60B3-493A-AE21-B16E82536636");

                /// <summary>
                /// Stored separately from `StripeProviderKey`, so both can exist side by side.
                /// </summary>
                public static readonly System.Guid StripeApiKeyFromBrand = Environment.GUID("F0C7AA6B-DB8A-4A84-9495-372F0F02A0AD");

                /// <summary>
                /// Only the identifier of the Stripe provider setting.
                /// </summary>
                public static readonly System.Guid StripeProviderKey = Environment.GUID("99D706C5-37FD-F71D-88A3-CA0458447F7C");

                /// <summary>
                /// 
                ///				Tax amount, in percent, on selling price.
                ///				
                /// </summary>
                public static readonly System.Guid TaxPercent = Environment.GUID("D99D22A9-EE49-4780-BF15-96405E023080");

                /// <summary>
                /// One of the store's policy text settings.
                /// </summary>
                public static readonly System.Guid TermsAndConditions = Environment.GUID("5BE4B5FB-0DCC-4029-A2C4-BBB14025542F");

                public static readonly System.Guid UpdateOrderEmailMetaData = Environment.GUID("F52943DF-0F39-CC62-B134-1E69E66BC1DD");

                /// <summary>
                /// Names the setting that holds the unit used for weights.
                /// </summary>
                public static readonly System.Guid WeightUnit = Environment.GUID("0B19D432-978A-4645-B9C0-A9EDB3F225A2");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Text form of the field with the same name above. It must be the same
                    /// identifier as `StoreManual.AboutUs`.
                    /// </summary>
                    public const string AboutUs = "CBCF208B-D123-4F87-81CD-784CA5D84932";

                    /// <summary>
                    /// Must match `StoreManual.AmazonPaymentProvider`.
                    /// </summary>
                    public const string AmazonPaymentProvider = "6213001D-A9DA-474F-B454-14A6060766AC";

                    /// <summary>
                    /// Must match `StoreManual.AutomaticTaxes`.
                    /// </summary>
                    public const string AutomaticTaxes = "75DAFA9A-5B14-4A5F-88B5-02AADF81B92D";

                    /// <summary>
                    /// Text copies in this class use upper-case hex, like their `Guid` fields.
                    /// Comparing them as text is case-sensitive, whereas comparing as `Guid` is
                    /// not.
                    /// </summary>
                    public const string BusinessCityName = "65A0315A-E56D-1C60-2F57-A76BF3C10453";

                    /// <summary>
                    /// Must match `StoreManual.BusinessCompanyName`.
                    /// </summary>
                    public const string BusinessCompanyName = "891076F1-9612-4BED-6971-47D599FCA9E6";

                    /// <summary>
                    /// Must match `StoreManual.BusinessCountry`.
                    /// </summary>
                    public const string BusinessCountry = "9126F146-56ED-5CC6-D22B-649E234CC4B3";

                    /// <summary>
                    /// Must match `StoreManual.BusinessPhoneNumber`.
                    /// </summary>
                    public const string BusinessPhoneNumber = "9A40A2DE-1C87-BA4A-4FC0-902A8F8807C4";

                    /// <summary>
                    /// Must match `StoreManual.BusinessPostalCode`.
                    /// </summary>
                    public const string BusinessPostalCode = "5A289F06-42B2-796D-018D-9C83735049FD";

                    /// <summary>
                    /// Must match `StoreManual.BusinessRegistrationNumber`.
                    /// </summary>
                    public const string BusinessRegistrationNumber = "9B05FC15-580B-9766-53A5-76CA0D18E428";

                    /// <summary>
                    /// Must match `StoreManual.BusinessState`.
                    /// </summary>
                    public const string BusinessState = "B42EEB89-1E99-5659-2EA4-E181EA316097";

                    /// <summary>
                    /// Must match `StoreManual.BusinessStreetName`.
                    /// </summary>
                    public const string BusinessStreetName = "4FF0BCF6-3F45-4C30-5A7B-04A70C959E9F";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines whether taxes are calculated over shipping costs.
                    ///				
                    /// </summary>
                    public const string CalculateTaxOverShipping = "01C3C6D1-4AE8-43EE-AD22-65CDBE9E0A44";

                    /// <summary>
                    /// Must match `StoreManual.CancelationEmailMetaData`. The spelling of the name
                    /// is part of its public surface.
                    /// </summary>
                    public const string CancelationEmailMetaData = "0CA70934-C06C-FEF5-B719-86D9097ACC05";

                    /// <summary>
                    /// Must match `StoreManual.CashOnDelivery`.
                    /// </summary>
                    public const string CashOnDelivery = "CBE3DD6D-E6B5-4DDF-9D5F-8691F5C1403E";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if the app should charge taxes.
                    ///				
                    /// </summary>
                    public const string ChargeTaxes = "802E452F-0609-AFE0-735F-D7E6123EB341";

                    /// <summary>
                    /// Must match `StoreManual.ConfirmOrderEmailMetaData`.
                    /// </summary>
                    public const string ConfirmOrderEmailMetaData = "B029FE28-C769-586D-C1B4-1A79259AB8B5";

                    /// <summary>
                    /// Must match `StoreManual.CurrencySelector`.
                    /// </summary>
                    public const string CurrencySelector = "46B5847F-CD39-4AC9-BD9B-11EBCAD884A1";

                    /// <summary>
                    /// Must match `StoreManual.CustomerNotificationEmailMetaData`.
                    /// </summary>
                    public const string CustomerNotificationEmailMetaData = "9A0A88F1-93D3-497F-A3A6-9D4BEA9576AC";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if at least one product
                    ///				has been modified.
                    ///				
                    /// </summary>
                    public const string DidModifyAnyProduct = "DE83D0C2-E4FC-A799-7E73-9E911376DFC7";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if the tax setting
                    ///				has been set.
                    ///				
                    /// </summary>
                    public const string DidSetTaxSetting = "3626A085-28E1-12C9-9B73-31F20D471A2E";

                    /// <summary>
                    /// Must match `StoreManual.GoogleMerchantValidationCode`.
                    /// </summary>
                    public const string GoogleMerchantValidationCode = "FD7EE685-033E-4EDC-98D5-0DF46793FC98";

                    /// <summary>
                    /// Must match `StoreManual.GoogleSiteVerification`.
                    /// </summary>
                    public const string GoogleSiteVerification = "68D81E32-AF03-4B70-87AB-2E7147553F63";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if the catalog is just a menu.
                    ///				
                    /// </summary>
                    public const string IsMenu = "5C758C03-18F2-E9CB-09ED-BCC1F4AC614D";

                    /// <summary>
                    /// Must match `StoreManual.MinimalAmountForFreeShipping`.
                    /// </summary>
                    public const string MinimalAmountForFreeShipping = "903A8C6E-0AA4-BAB0-97BA-9EAFC856D0F0";

                    /// <summary>
                    /// Must match `StoreManual.MollieApiKey`.
                    /// </summary>
                    public const string MollieApiKey = "7E595E75-E55C-1339-3E59-F995047B9FDA";

                    /// <summary>
                    /// Must match `StoreManual.NotificationColor`.
                    /// </summary>
                    public const string NotificationColor = "56C7862F-9AF9-405A-9BB4-327C983AAEAA";

                    /// <summary>
                    /// Must match `StoreManual.NotificationLogo`.
                    /// </summary>
                    public const string NotificationLogo = "ED37F4E0-CA38-49A6-B622-61F18FFE8CF0";

                    /// <summary>
                    /// Must match `StoreManual.OrderNumberPrefix`.
                    /// </summary>
                    public const string OrderNumberPrefix = "CFBB7392-9C37-4D59-AF13-070CF9A28BEE";

                    /// <summary>
                    /// Must match `StoreManual.OrderNumberStart`.
                    /// </summary>
                    public const string OrderNumberStart = "A2F9B0AB-29FB-436F-99B7-F8583CB53AB9";

                    /// <summary>
                    /// Must match `StoreManual.OwnerConfirmOrderEmailMetaData`.
                    /// </summary>
                    public const string OwnerConfirmOrderEmailMetaData = "029C0325-CE90-498F-88A1-40B785136194";

                    /// <summary>
                    /// Must match `StoreManual.OwnerOutOfStockEmailMetaData`.
                    /// </summary>
                    public const string OwnerOutOfStockEmailMetaData = "4A67793C-BC2E-4CE0-AC62-9243B99E8B59";

                    /// <summary>
                    /// Must match `StoreManual.PagSeguroProvider`.
                    /// </summary>
                    public const string PagSeguroProvider = "95AE322F-5517-4425-AB73-A521688BE55C";

                    /// <summary>
                    /// Must match `StoreManual.PayPalExpressCheckoutCredentials`.
                    /// </summary>
                    public const string PayPalExpressCheckoutCredentials = "BB73D77A-0AF2-4A3D-8B9D-324BF5D92705";

                    /// <summary>
                    /// Must match `StoreManual.PayPalMerchantEmail`.
                    /// </summary>
                    public const string PayPalMerchantEmail = "9C3857A5-07C7-0718-D18B-BC32CCC3A5E3";

                    /// <summary>
                    /// Must match `StoreManual.PayUBizProvider`.
                    /// </summary>
                    public const string PayUBizProvider = "42771F2E-484B-484D-91C3-BE9CA0FBE26A";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines whether prices should include taxes.
                    ///				
                    /// </summary>
                    public const string PricesInclTax = "8BE671E3-43B6-4E37-A434-AC8618169247";

                    /// <summary>
                    /// Must match `StoreManual.PrivacyPolicy`.
                    /// </summary>
                    public const string PrivacyPolicy = "F829E835-5856-414E-A10E-A58C42E2EB4F";

                    /// <summary>
                    /// Must match `StoreManual.ProductTags`.
                    /// </summary>
                    public const string ProductTags = "28C5B6B3-F46F-7F80-099F-2C240715E02F";

                    /// <summary>
                    /// Must match `StoreManual.RefundCancellationPolicy`.
                    /// </summary>
                    public const string RefundCancellationPolicy = "B82AE0D3-D071-4404-9313-96AA683F3E34";

                    /// <summary>
                    /// Must match `StoreManual.RefundEmailMetaData`.
                    /// </summary>
                    public const string RefundEmailMetaData = "AD040EFD-8FA7-E19E-60CE-F1EF448BDA9A";

                    /// <summary>
                    /// Must match `StoreManual.SelectedPaymentProvider`.
                    /// </summary>
                    public const string SelectedPaymentProvider = "A4664A98-7AC1-4923-BC5C-A061A785F796";

                    /// <summary>
                    /// Must match `StoreManual.SelectedShippingProvider`.
                    /// </summary>
                    public const string SelectedShippingProvider = "3DFB37C9-AAFC-4DB5-B1A5-E994AF0086D5";

                    /// <summary>
                    /// Must match `StoreManual.SendNotificationFrom`.
                    /// </summary>
                    public const string SendNotificationFrom = "6B1A177C-51DB-0E0D-3266-0C2341368974";

                    /// <summary>
                    /// Must match `StoreManual.SendNotificationTo`.
                    /// </summary>
                    public const string SendNotificationTo = "897137F6-5CC3-BAD3-D1FE-F112DB6D6409";

                    /// <summary>
                    /// Identifies: 
                    ///				Cost for adding an additional item for a product.
                    ///				
                    /// </summary>
                    public const string ShippingAdditinalItemCost = "DCCD1EEB-EDFD-E412-2763-E62D793E920F";

                    /// <summary>
                    /// Must match `StoreManual.ShippingCorreios`.
                    /// </summary>
                    public const string ShippingCorreios = "6FF84F03-26C9-4406-A07B-9858FEBCAF80";

                    /// <summary>
                    /// Must match `StoreManual.ShippingEmailMetaData`.
                    /// </summary>
                    public const string ShippingEmailMetaData = "69690D8C-323E-398A-84E5-3C41D90EAB86";

                    /// <summary>
                    /// Identifies: 
                    ///				Cost for first item of a product.
                    ///				
                    /// </summary>
                    public const string ShippingFirstItemCost = "ADA732A8-DF95-6AFB-12C6-3AD53A792ED6";

                    /// <summary>
                    /// Must match `StoreManual.ShippingPaymentInfo`.
                    /// </summary>
                    public const string ShippingPaymentInfo = "5D393C4C-B046-4225-897A-27E42DB455E8";

                    /// <summary>
                    /// Must match `StoreManual.StoreTitle`.
                    /// </summary>
                    public const string StoreTitle = "2FBC8D5B-60B3-493A-AE21-B16E82536636";

                    /// <summary>
                    /// Must match `StoreManual.StripeApiKeyFromBrand`.
                    /// </summary>
                    public const string StripeApiKeyFromBrand = "F0C7AA6B-DB8A-4A84-9495-372F0F02A0AD";

                    /// <summary>
                    /// Must match `StoreManual.StripeProviderKey`.
                    /// </summary>
                    public const string StripeProviderKey = "99D706C5-37FD-F71D-88A3-CA0458447F7C";

                    /// <summary>
                    /// Identifies: 
                    ///				Tax amount, in percent, on selling price.
                    ///				
                    /// </summary>
                    public const string TaxPercent = "D99D22A9-EE49-4780-BF15-96405E023080";

                    /// <summary>
                    /// Must match `StoreManual.TermsAndConditions`.
                    /// </summary>
                    public const string TermsAndConditions = "5BE4B5FB-0DCC-4029-A2C4-BBB14025542F";

                    /// <summary>
                    /// Must match `StoreManual.UpdateOrderEmailMetaData`.
                    /// </summary>
                    public const string UpdateOrderEmailMetaData = "F52943DF-0F39-CC62-B134-1E69E66BC1DD";

                    /// <summary>
                    /// Must match `StoreManual.WeightUnit`.
                    /// </summary>
                    public const string WeightUnit = "0B19D432-978A-4645-B9C0-A9EDB3F225A2";
                }
            }

            /// <summary>
            /// Setting identifiers shared by custom highlights. `MinimumRuntimeVersion` has a
            /// different identifier from the one in `BlueBlock`, so the two are never
            /// interchangeable even though the names are the same.
            /// </summary>
            public static class Custom
            {

                /// <summary>
                /// Identifies: The ApplicationId value specifies the optional application identifier.
                /// </summary>
                public static readonly System.Guid ApplicationId = Environment.GUID("EDF6DD10-0FED-4232-8447-EAE2EE742440");

                /// <summary>
                /// Identifies: The MinimumRuntimeVersion value specifies the minimum runtime version that is required
                ///				to run this highlight; if the current runtime does not meet this version,
                ///				the highlight will not be displayed.
                /// </summary>
                public static readonly System.Guid MinimumRuntimeVersion = Environment.GUID("F730D78A-29A0-4539-8DBB-6A68F801E0A1");

                /// <summary>
                /// Identifies: The Properties value specifies additional properties in the json document.
                ///				This is content that a highlight can use for its own needs, while remaining
                ///				compatible with other highlights. 
                /// </summary>
                public static readonly System.Guid Properties = Environment.GUID("43AC0DFA-87E7-47E6-9625-52D42BE619BB");

                /// <summary>
                /// Identifies: This properties contains the value that was used previously for the version of the owning highlight.
                /// </summary>
                public static readonly System.Guid Version = Environment.GUID("88EAF8E7-4CD5-4D53-A5D5-E8143B3645AB");

                /// <summary>
                /// Identifies: The VersionTimestamp value specifies at what time this highlight version was.
                /// </summary>
                public static readonly System.Guid VersionTimestamp = Environment.GUID("42763096-F9E2-4871-86EB-7D403639819E");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Identifies: The ApplicationId value specifies the optional application identifier.
                    /// </summary>
                    public const string ApplicationId = "EDF6DD10-0FED-4232-8447-EAE2EE742440";

                    /// <summary>
                    /// Identifies: The MinimumRuntimeVersion value specifies the minimum runtime version that is required
                    ///				to run this highlight; if the current runtime does not meet this version,
                    ///				the highlight will not be displayed.
                    /// </summary>
                    public const string MinimumRuntimeVersion = "F730D78A-29A0-4539-8DBB-6A68F801E0A1";

                    /// <summary>
                    /// Identifies: The Properties value specifies additional properties in the json document.
                    ///				This is content that a highlight can use for its own needs, while remaining
                    ///				compatible with other highlights. 
                    /// </summary>
                    public const string Properties = "43AC0DFA-87E7-47E6-9625-52D42BE619BB";

                    /// <summary>
                    /// Identifies: This properties contains the value that was used previously for the version of the owning highlight.
                    /// </summary>
                    public const string Version = "88EAF8E7-4CD5-4D53-A5D5-E8143B3645AB";

                    /// <summary>
                    /// Identifies: The VersionTimestamp value specifies at what time this highlight version was.
                    /// </summary>
                    public const string VersionTimestamp = "42763096-F9E2-4871-86EB-7D403639819E";
                }
            }

            /// <summary>
            /// Setting identifiers for the second Twitter block. They are distinct from
            /// `Blue.SocialTwitterAccount`, so values stored under one are not found under the
            /// other.
            /// </summary>
            public static class TwitterV2
            {

                /// <summary>
                /// Identifies: The value of this datasource property definition value specifies which datasource was selected by author.
                /// </summary>
                public static readonly System.Guid Datasource = Environment.GUID("F8D2E53B-23BE-437A-BB13-A74853378C2A");

                /// <summary>
                /// Paired with the text copy in `Constants`, and the two must stay equal.
                /// </summary>
                public static readonly System.Guid Hash = Environment.GUID("39AC236E-6D3C-4084-A826-C8CDED057E20");

                /// <summary>
                /// Identifies: The value of this datasource property definition value specifies which user was entered in the drop-down list.
                /// </summary>
                public static readonly System.Guid User = Environment.GUID("D73C1AEB-7C1E-41F2-B181-2F4E8C73956E");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Identifies: The value of this datasource property definition value specifies which datasource was selected by author.
                    /// </summary>
                    public const string Datasource = "F8D2E53B-23BE-437A-BB13-A74853378C2A";

                    /// <summary>
                    /// Must match `TwitterV2.Hash`.
                    /// </summary>
                    public const string Hash = "39AC236E-6D3C-4084-A826-C8CDED057E20";

                    /// <summary>
                    /// Identifies: The value of this datasource property definition value specifies which user was entered in the drop-down list.
                    /// </summary>
                    public const string User = "D73C1AEB-7C1E-41F2-B181-2F4E8C73956E";
                }
            }

            /// <summary>
            /// Setting identifiers for push messaging on both platforms. Each identifier names a
            /// setting only; certificates, keys and project ids are stored under them, not here.
            /// </summary>
            public static class PushMessages
            {

                /// <summary>
                /// 
                ///				The AppleCertificate property allows you to set an Apple's production push certificate. 
                ///				The push certificate is required to sent push notifications to iOS devices. This certificate
                ///				is assigned to your app. Make sure you download the certificate
                ///				once you assigned it. To upload the certificate, you need to export it to .p12 format, by
                ///				right-clicking the certificate in Keychain and then selecting Export. Click Choose when done,
                ///				and then upload the saved .p12 file to this app property.
                ///				
                /// </summary>
                public static readonly System.Guid AppleCertificate = Environment.GUID("7A4D2BC7-CA7E-4D52-BDE3-836D9EB86998");

                /// <summary>
                /// 
                ///				Enable GEO push messages
                ///				
                /// </summary>
                public static readonly System.Guid EnableGeoPush = Environment.GUID("9462D5C2-E998-4972-AB2D-32053DDFC8CB");

                /// <summary>
                /// 
                ///				The GoogleAPIKey property allows you to set an Android Push Notifications API key.
                ///				This API key is assigned to your account by Google Developers Console.
                ///				Once you assign the key it will be available in the Push Notifications section, you should
                ///				copy it and paste the API KEY property in our app's config panel.
                ///				
                /// </summary>
                public static readonly System.Guid GoogleAPIKey = Environment.GUID("ED23BFA0-678B-447A-B556-380436408927");

                /// <summary>
                /// 
                ///				The GoogleProjectId property allows you to set a Project ID (Sender ID) for your Android Push Notifications.
                ///				The Sender ID or project ID is required to register your device for push notifications and this value
                ///				is available in the Project Information section of Google Developers Console. 
                ///				Once you assign the Project ID it will be available in the Push Notifications section, you should
                ///				copy it and paste into our app's config panel.
                ///				
                /// </summary>
                public static readonly System.Guid GoogleProjectId = Environment.GUID("EBF5A6AD-30A3-4741-8401-7D2F75FB1A12");

                /// <summary>
                /// 
                ///				TopImage specifies one optional image to be display above the push client configuration area.
                ///				
                /// </summary>
                public static readonly System.Guid TopImage = Environment.GUID("F62A102E-FBD6-E111-BE16-00155D130A1E");

                /// <summary>
                /// 
                ///				The FirebaseProjectId property allows you to set a Firebase Project Id for Android Firebase Push Notifications.
                ///				
                /// </summary>
                public static readonly System.Guid FirebaseProjectId = Environment.GUID("6BC6A742-EC05-46A4-99C4-2E010F27D10D");

                /// <summary>
                /// 
                ///				The FirebaseServerKey property allows you to set a Firebase Server Key for Android Firebase Push Notifications.
                ///				
                /// </summary>
                public static readonly System.Guid FirebaseServerKey = Environment.GUID("1F3A841F-AABC-4AA6-8508-414B02052892");

                /// <summary>
                /// 
                ///				The FirebaseServicesJson property allows you to set a google_services.json for  Android Firebase Push Notifications.
                ///				
                /// </summary>
                public static readonly System.Guid FirebaseServicesJson = Environment.GUID("56E958C6-1A2D-8BE7-6FA3-C8F6F726D96E");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Identifies: The AppleCertificate property allows you to set an Apple's production push certificate. 
                    ///				The push certificate is required to sent push notifications to iOS devices. This certificate
                    ///				is assigned to your app. Make sure you download the certificate
                    ///				once you assigned it. To upload the certificate, you need to export it to .p12 format, by
                    ///				right-clicking the certificate in Keychain and then selecting Export. Click Choose when done,
                    ///				and then upload the saved .p12 file to this app property.
                    ///				
                    /// </summary>
                    public const string AppleCertificate = "7A4D2BC7-CA7E-4D52-BDE3-836D9EB86998";

                    /// <summary>
                    /// Identifies: Enable GEO push messages
                    ///				
                    /// </summary>
                    public const string EnableGeoPush = "9462D5C2-E998-4972-AB2D-32053DDFC8CB";

                    /// <summary>
                    /// Identifies: The GoogleAPIKey property allows you to set an Android Push Notifications API key.
                    ///				This API key is assigned to your account by Google Developers Console.
                    ///				Once you assign the key it will be available in the Push Notifications section, you should
                    ///				copy it and paste the API KEY property in our app's config panel.
                    ///				
                    /// </summary>
                    public const string GoogleAPIKey = "ED23BFA0-678B-447A-B556-380436408927";

                    /// <summary>
                    /// Identifies: The GoogleProjectId property allows you to set a Project ID (Sender ID) for your Android Push Notifications.
                    ///				The Sender ID or project ID is required to register your device for push notifications and this value
                    ///				is available in the Project Information section of Google Developers Console. 
                    ///				Once you assign the Project ID it will be available in the Push Notifications section, you should
                    ///				copy it and paste into our app's config panel.
                    ///				
                    /// </summary>
                    public const string GoogleProjectId = "EBF5A6AD-30A3-4741-8401-7D2F75FB1A12";

                    /// <summary>
                    /// Identifies: TopImage specifies one optional image to be display above the push client configuration area.
                    ///				
                    /// </summary>
                    public const string TopImage = "F62A102E-FBD6-E111-BE16-00155D130A1E";

                    /// <summary>
                    /// Identifies: The FirebaseProjectId property allows you to set a Firebase Project Id for Android Firebase Push Notifications.
                    ///				
                    /// </summary>
                    public const string FirebaseProjectId = "6BC6A742-EC05-46A4-99C4-2E010F27D10D";

                    /// <summary>
                    /// Identifies: The FirebaseServerKey property allows you to set a Firebase Server Key for Android Firebase Push Notifications.
                    ///				
                    /// </summary>
                    public const string FirebaseServerKey = "1F3A841F-AABC-4AA6-8508-414B02052892";

                    /// <summary>
                    /// Identifies: The FirebaseServicesJson property allows you to set a google_services.json for  Android Firebase Push Notifications.
                    ///				
                    /// </summary>
                    public const string FirebaseServicesJson = "56E958C6-1A2D-8BE7-6FA3-C8F6F726D96E";
                }
            }

            /// <summary>
            /// Setting identifiers for opening hours. `Datasource` picks the source; `ManualData`
            /// and `ManualLayout` are separate entries for the manually entered data and its
            /// layout.
            /// </summary>
            public static class OpeningHours
            {

                /// <summary>
                /// 
                ///				This selects the datasource that control the access to OpeningHours data
                ///				
                /// </summary>
                public static readonly System.Guid Datasource = Environment.GUID("80FCEBF7-AB54-4A25-9619-56C468DA6D14");

                /// <summary>
                /// 
                ///				This property contains manual OpeningHours
                ///				information.
                ///				
                /// </summary>
                public static readonly System.Guid ManualData = Environment.GUID("49B40402-1794-4290-AB28-5C1776BC1BFC");

                /// <summary>
                /// 
                ///				This property contains the layout of manual OpeningHours
                ///				information.
                ///				
                /// </summary>
                public static readonly System.Guid ManualLayout = Environment.GUID("3CE1AB28-8E30-4AD6-8D33-C230FECA947C");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Identifies: 
                    ///				This selects the datasource that control the access to OpeningHours data
                    ///				
                    /// </summary>
                    public const string Datasource = "80FCEBF7-AB54-4A25-9619-56C468DA6D14";

                    /// <summary>
                    /// Identifies: 
                    ///				This property contains manual OpeningHours
                    ///				information.
                    ///				
                    /// </summary>
                    public const string ManualData = "49B40402-1794-4290-AB28-5C1776BC1BFC";

                    /// <summary>
                    /// Identifies: 
                    ///				This property contains the layout of manual OpeningHours
                    ///				information.
                    ///				
                    /// </summary>
                    public const string ManualLayout = "3CE1AB28-8E30-4AD6-8D33-C230FECA947C";
                }
            }

            /// <summary>
            /// Setting identifiers for manual reservations. `HoursOfOperation` is kept apart from
            /// the `OpeningHours` settings, so reservation hours are read under their own
            /// identifier.
            /// </summary>
            public static class ReservationManual
            {

                /// <summary>
                /// 
                ///				This property describes the reservation hours for a venue. This should be appended to the
                ///				"default" hours a venue is open.
                ///				
                /// </summary>
                public static readonly System.Guid HoursOfOperation = Environment.GUID("A69CD51E-2845-4A0D-A03E-11E606F2B166");

                /// <summary>
                /// 
                ///				This property describes the reservation schedule for the venue.
                ///				
                /// </summary>
                public static readonly System.Guid Reservations = Environment.GUID("D40A3D6F-A3EF-4411-8A9D-2C0A0DCDAE8A");

                /// <summary>
                /// 
                ///				Determines if reviews are enabled.
                ///				
                /// </summary>
                public static readonly System.Guid ReviewsEnabled = Environment.GUID("5339BDDC-E483-4C78-8735-030235D6E8DA");

                /// <summary>
                /// 
                ///				Determines if a email confirmation should be sent to the app guest.
                ///				
                /// </summary>
                public static readonly System.Guid SendConfirmationViaEmail = Environment.GUID("90121A1F-FD63-4936-A26B-5C297192116F");

                /// <summary>
                /// 
                ///				Determines if a SMS confirmation should be sent to the app guest.
                ///				
                /// </summary>
                public static readonly System.Guid SendConfirmationViaSMS = Environment.GUID("CAE5AC8E-47D7-4BE4-965C-D2A84465A68C");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Identifies: 
                    ///				This property describes the reservation hours for a venue. This should be appended to the
                    ///				"default" hours a venue is open.
                    ///				
                    /// </summary>
                    public const string HoursOfOperation = "A69CD51E-2845-4A0D-A03E-11E606F2B166";

                    /// <summary>
                    /// Identifies: 
                    ///				This property describes the reservation schedule for the venue.
                    ///				
                    /// </summary>
                    public const string Reservations = "D40A3D6F-A3EF-4411-8A9D-2C0A0DCDAE8A";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if reviews are enabled.
                    ///				
                    /// </summary>
                    public const string ReviewsEnabled = "5339BDDC-E483-4C78-8735-030235D6E8DA";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if a email confirmation should be sent to the app guest.
                    ///				
                    /// </summary>
                    public const string SendConfirmationViaEmail = "90121A1F-FD63-4936-A26B-5C297192116F";

                    /// <summary>
                    /// Identifies: 
                    ///				Determines if a SMS confirmation should be sent to the app guest.
                    ///				
                    /// </summary>
                    public const string SendConfirmationViaSMS = "CAE5AC8E-47D7-4BE4-965C-D2A84465A68C";
                }
            }

            /// <summary>
            /// Identifiers for details of a published Blue block, such as descriptions, categories,
            /// screenshots and support links. Their names overlap with those in `Custom`
            /// (`Properties`, `MinimumRuntimeVersion`, `Version`), but the identifiers differ, so
            /// refer to them with the class name.
            /// </summary>
            public static class BlueBlock
            {

                /// <summary>
                /// 
                ///				The value of DemoDataDescription specifies an
                ///				optional description of the demo data one must enter
                ///				to verify the block.
                ///				
                /// </summary>
                public static readonly System.Guid DemoDataDescription = Environment.GUID("15F545D1-684B-19F4-5F6F-EF127B733944");

                /// <summary>
                /// 
                ///				The value of Description specifies a detailed
                ///				description of a blue block.
                ///				
                /// </summary>
                public static readonly System.Guid Description = Environment.GUID("E1361EDF-E494-4CA5-A996-5B819AEC05C4");

                /// <summary>
                /// 
                ///				The value of MinimumRuntimeVersion specifies the
                ///				minimum version of a runtime that can be used to
                ///				run this blue block.
                ///				
                /// </summary>
                public static readonly System.Guid MinimumRuntimeVersion = Environment.GUID("1C239FEA-F673-461A-A2F9-54D424E7EB82");

                /// <summary>
                /// 
                ///				The value of PrimaryCategory specifies the
                ///				category a blue block belongs to.
                ///				
                /// </summary>
                public static readonly System.Guid PrimaryCategory = Environment.GUID("7599D163-12FD-421C-80DA-32BD80749680");

                /// <summary>
                /// 
                ///				The value of Properties specifies one or more
                ///				arbitrary macros that are part of an app configuration.
                ///				
                ///				There are standard properties that every block
                ///				that will be publish to the store must have but the owner of
                ///				the block can customize the block by adding more properties.
                ///				
                /// </summary>
                public static readonly System.Guid Properties = Environment.GUID("5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3");

                /// <summary>
                /// 
                ///				The value of PublishedAppId specifies which app has
                ///				published this block to the store.
                ///				
                /// </summary>
                public static readonly System.Guid PublishedAppId = Environment.GUID("0906E6D8-2B15-4019-8D14-1AC8A90E56FA");

                /// <summary>
                /// 
                ///				The value of PublishedLabel specifies the label of the
                ///				app from with this block was published.
                ///				
                /// </summary>
                public static readonly System.Guid PublishedLabel = Environment.GUID("3F2037A9-785A-4EB5-9734-8C63D9B582D2");

                /// <summary>
                /// 
                ///				The value of Publisher specifies the name that is used
                ///				to publish the block to the store.
                ///				
                /// </summary>
                public static readonly System.Guid Publisher = Environment.GUID("D635FDBB-A04A-43AA-A6FF-4E1F32D8A9BF");

                /// <summary>
                /// 
                ///				The value of PublishYourBlock specifies the URL a user must visit
                ///				to publish the block.
                ///				
                /// </summary>
                public static readonly System.Guid PublishYourBlock = Environment.GUID("35F7D246-6A4D-44C0-A9D5-BDA486DD23FC");

                /// <summary>
                /// 
                ///				The value of ScreenShot1 specifies the URL of a
                ///				screen shot demonstrating what the block does.
                ///				
                /// </summary>
                public static readonly System.Guid ScreenShot1 = Environment.GUID("04F307F4-4837-4252-A7DA-3CDF8F5A0C49");

                /// <summary>
                /// 
                ///				The value of ScreenShot2 specifies the URL of a
                ///				second screen shot demonstrating what the block does.
                ///				
                /// </summary>
                public static readonly System.Guid ScreenShot2 = Environment.GUID("76DDDD2A-7329-416E-88DE-194A1523945F");

                /// <summary>
                /// 
                ///				The value of SecondaryCategory specifies the
                ///				secondary category a blue block belongs to.
                ///				
                /// </summary>
                public static readonly System.Guid SecondaryCategory = Environment.GUID("323A6879-67E9-4104-B1EA-E03CB4DAE46B");

                /// <summary>
                /// 
                ///				The value of SEODescription specifies the
                ///				description usd for search engine optimization
                ///				when reviewed in the store.
                ///				
                /// </summary>
                public static readonly System.Guid SEODescription = Environment.GUID("602063EC-10F4-455A-B97F-F33555D22FD8");

                /// <summary>
                /// 
                ///				The value of SEOKeyWords specifies the key words
                ///				used for search engine optimization when
                ///				the block is reviewed in the store.
                ///				
                /// </summary>
                public static readonly System.Guid SEOKeyWords = Environment.GUID("A1CD7664-82DB-4FB0-8C11-9F9AD1980657");

                /// <summary>
                /// 
                ///				The value of ShortDescription specifies a relatively
                ///				short description of the block, to be displayed in the app store.
                ///				
                /// </summary>
                public static readonly System.Guid ShortDescription = Environment.GUID("124B2C9B-7619-AABD-EEC1-2C8979C1D072");

                /// <summary>
                /// 
                ///				The value of SourceAppId specifies which app was used
                ///				to publish the block.
                ///				
                /// </summary>
                public static readonly System.Guid SourceAppId = Environment.GUID("4CB0E5B5-2626-4515-BB3D-C7A2247032D5");

                /// <summary>
                /// 
                ///				The value of State specifies whether the block is
                ///				in the process of being published or any other operation.
                ///				
                /// </summary>
                public static readonly System.Guid State = Environment.GUID("E98CCD1A-2BC3-4BD2-B31F-3626492806E4");

                /// <summary>
                /// 
                ///				The value of SupportsDemoData specifies whether a user
                ///				should supply the block with demo data to be able to publish
                ///				the json to published blocks
                ///				
                /// </summary>
                public static readonly System.Guid SupportsDemoData = Environment.GUID("2E60677F-E810-8BC2-16B9-4A6064CEA64E");

                /// <summary>
                /// 
                ///				The value of SupportUrl specifies a link to the support
                ///				area where users can get support to use this block.
                ///				
                /// </summary>
                public static readonly System.Guid SupportUrl = Environment.GUID("EF955D07-CC16-40E6-AA4C-34B734FD33D5");

                /// <summary>
                /// 
                ///				The value of SupportVideo specifies a link to the support
                ///				video that describes some key features of this block.
                ///				
                /// </summary>
                public static readonly System.Guid SupportVideo = Environment.GUID("B497BA5B-1AE6-4DC1-8876-0F9C7DE28F5E");

                /// <summary>
                /// Not the same identifier as `Custom.Version`, despite the shared name.
                /// </summary>
                public static readonly System.Guid Version = Environment.GUID("45D17EB0-4B4E-436E-A862-198949161E3A");

                /// <summary>
                /// This class contains the string representations of the property definition ids.
                /// </summary>
                internal static class Constants
                {

                    /// <summary>
                    /// Identifies: 
                    ///				The value of DemoDataDescription specifies an
                    ///				optional description of the demo data one must enter
                    ///				to verify the block.
                    ///				
                    /// </summary>
                    public const string DemoDataDescription = "15F545D1-684B-19F4-5F6F-EF127B733944";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of Description specifies a detailed
                    ///				description of a blue block.
                    ///				
                    /// </summary>
                    public const string Description = "E1361EDF-E494-4CA5-A996-5B819AEC05C4";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of MinimumRuntimeVersion specifies the
                    ///				minimum version of a runtime that can be used to
                    ///				run this blue block.
                    ///				
                    /// </summary>
                    public const string MinimumRuntimeVersion = "1C239FEA-F673-461A-A2F9-54D424E7EB82";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of PrimaryCategory specifies the
                    ///				category a blue block belongs to.
                    ///				
                    /// </summary>
                    public const string PrimaryCategory = "7599D163-12FD-421C-80DA-32BD80749680";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of Properties specifies one or more
                    ///				arbitrary macros that are part of an app configuration.
                    ///				
                    ///				There are standard properties that every block
                    ///				that will be publish to the store must have but the owner of
                    ///				the block can customize the block by adding more properties.
                    ///				
                    /// </summary>
                    public const string Properties = "5EB2480A-D933-4A0B-A1D6-3C8B7356E8B3";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of PublishedAppId specifies which app has
                    ///				published this block to the store.
                    ///				
                    /// </summary>
                    public const string PublishedAppId = "0906E6D8-2B15-4019-8D14-1AC8A90E56FA";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of PublishedLabel specifies the label of the
                    ///				app from with this block was published.
                    ///				
                    /// </summary>
                    public const string PublishedLabel = "3F2037A9-785A-4EB5-9734-8C63D9B582D2";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of Publisher specifies the name that is used
                    ///				to publish the block to the store.
                    ///				
                    /// </summary>
                    public const string Publisher = "D635FDBB-A04A-43AA-A6FF-4E1F32D8A9BF";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of PublishYourBlock specifies the URL a user must visit
                    ///				to publish the block.
                    ///				
                    /// </summary>
                    public const string PublishYourBlock = "35F7D246-6A4D-44C0-A9D5-BDA486DD23FC";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of ScreenShot1 specifies the URL of a
                    ///				screen shot demonstrating what the block does.
                    ///				
                    /// </summary>
                    public const string ScreenShot1 = "04F307F4-4837-4252-A7DA-3CDF8F5A0C49";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of ScreenShot2 specifies the URL of a
                    ///				second screen shot demonstrating what the block does.
                    ///				
                    /// </summary>
                    public const string ScreenShot2 = "76DDDD2A-7329-416E-88DE-194A1523945F";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SecondaryCategory specifies the
                    ///				secondary category a blue block belongs to.
                    ///				
                    /// </summary>
                    public const string SecondaryCategory = "323A6879-67E9-4104-B1EA-E03CB4DAE46B";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SEODescription specifies the
                    ///				description usd for search engine optimization
                    ///				when reviewed in the store.
                    ///				
                    /// </summary>
                    public const string SEODescription = "602063EC-10F4-455A-B97F-F33555D22FD8";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SEOKeyWords specifies the key words
                    ///				used for search engine optimization when
                    ///				the block is reviewed in the store.
                    ///				
                    /// </summary>
                    public const string SEOKeyWords = "A1CD7664-82DB-4FB0-8C11-9F9AD1980657";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of ShortDescription specifies a relatively
                    ///				short description of the block, to be displayed in the app store.
                    ///				
                    /// </summary>
                    public const string ShortDescription = "124B2C9B-7619-AABD-EEC1-2C8979C1D072";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SourceAppId specifies which app was used
                    ///				to publish the block.
                    ///				
                    /// </summary>
                    public const string SourceAppId = "4CB0E5B5-2626-4515-BB3D-C7A2247032D5";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of State specifies whether the block is
                    ///				in the process of being published or any other operation.
                    ///				
                    /// </summary>
                    public const string State = "E98CCD1A-2BC3-4BD2-B31F-3626492806E4";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SupportsDemoData specifies whether a user
                    ///				should supply the block with demo data to be able to publish
                    ///				the json to published blocks
                    ///				
                    /// </summary>
                    public const string SupportsDemoData = "2E60677F-E810-8BC2-16B9-4A6064CEA64E";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SupportUrl specifies a link to the support
                    ///				area where users can get support to use this block.
                    ///				
                    /// </summary>
                    public const string SupportUrl = "EF955D07-CC16-40E6-AA4C-34B734FD33D5";

                    /// <summary>
                    /// Identifies: 
                    ///				The value of SupportVideo specifies a link to the support
                    ///				video that describes some key features of this block.
                    ///				
                    /// </summary>
                    public const string SupportVideo = "B497BA5B-1AE6-4DC1-8876-0F9C7DE28F5E";

                    /// <summary>
                    /// Must match `BlueBlock.Version`.
                    /// </summary>
                    public const string Version = "45D17EB0-4B4E-436E-A862-198949161E3A";
                }
            }
        }
    }
}
