/*
 * Shared enumerations for image sizes, sorting, network kinds, signature methods, comparison
 * operators, playback, prompt layout, login providers, reflection member kinds, sizing, swipe
 * axes, fonts, user kinds and zoom.
 */
namespace Pelvedor
{
    internal enum ImageRequestSize
    {
        Small = -2,
        Thumb = -3,
        /// <summary>
        /// Raw is 0, so an unset ImageRequestSize means Raw; every sized variant is negative.
        /// </summary>
        Raw = 0,
        Mobile = -1,
        // Screen-sized variants for a full-view background: the whole picture inside the view, or the
        // view covered. The image URL asks the server's mobile size for both; their cache keys differ.
        Fit = -4,
        Fill = -5,
    }


    internal enum MSSortField
    {
        /// <summary>
        /// Values start at 1, so default(MSSortField) is an unnamed 0.
        /// </summary>
        None = 1,
        PublicationDate = 2,
        Title = 3,
    }

    internal enum NetworkType
    {
        WiFi,
        MobileCarrier,
        Unknown,
    }

    public enum OAuthSignatureType
    {
        HMACSHA1,
        PLAINTEXT,
        RSASHA1,
    }

    internal enum Operators
    {
        Equals,
        GreatherThan,
        GreatherThanOrEqualTo,
        LessThen,
        LessThenOrEqualTo,
        NotEquals,
    }

    internal enum PlayMode
    {
        Play,
        Pause,
    }

    internal enum PromptLayout
    {
        Vertical,
        Horizontal,
    }

    internal enum ServiceProviderType
    {
        OAuth1,
        OAuth2,
        Salesforce,
        Custom,
        Basic,
        StaticLogin,
        OAuth1OneLegged,
    }

    internal enum SignatureType
    {
        Methods,
        Properties,
        Fields,
        Constructors,
    }

    internal enum SizingType
    {
        /// <summary>
        /// The first two names match Android's fill_parent and wrap_content layout values.
        /// </summary>
        fill_parent,
        wrap_content,
        static_size,
    }

    internal enum SortDirection
    {
        Ascending,
        Descending,
    }

    internal enum SwipeGestureDirection
    {
        Horizontal = 1,
        Vertical = 2,
        /// <summary>
        /// Both equals 1 | 2, so a bitwise test for Horizontal or for Vertical also succeeds on
        /// Both, even though the enum has no [Flags] attribute.
        /// </summary>
        Both = 3,
    }

    internal enum ThemeFontType
    {
        Default,
        Header,
    }

    internal enum UserType
    {
        /// <summary>
        /// Values start at 1, so zero is unnamed here too.
        /// </summary>
        PelvedorUser = 1,
        SocialLoginUser = 2,
        HostedUser = 3,
    }

    internal enum ZoomMode
    {
        /// <summary>
        /// None is 0 and is therefore the default zoom mode.
        /// </summary>
        None,
        FitDetail,
        FillScreen,
        FitColumns,
        ZoomCustom,
    }
}
