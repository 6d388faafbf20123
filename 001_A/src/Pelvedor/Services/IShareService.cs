namespace Pelvedor.Services
{
    /// <summary>
    /// Public, unlike most service contracts here, so signature changes reach every caller outside
    /// the assembly. ShareWithTwitter has no link parameter, unlike Share and ShareWithFacebook.
    /// </summary>
    public interface IShareService
    {
        /// <summary>
        /// Share a specified text with one or many imageUrl to the default activity that can handle share action where all supported SNS app is included
        /// </summary>
        void Share(string shareText, string imageUrl, string link);

        /// <summary>
        /// Share a specified text with one or many imageUrl to Facebook 
        /// </summary>
        void ShareWithFacebook(string shareText, string imageUrl, string link);

        /// <summary>
        /// Shares a specified text with one or more image URLs to Twitter
        /// </summary>
        void ShareWithTwitter(string text, string imageUrl);

        /// <summary>
        /// Shares a specified HTML content, embeds an image and its subject to email activities. The default email client will be used, such as Gmail
        /// or the build-in emai client in Android
        /// </summary>
        /// <param name="html">HTML content is used by Gmail only, if the default client is Gmail then HTML content will be used in share, otherwise plain text will be used</param>
        /// <param name="imageUrl">Only Gmail supports embed image directly in email body. The rest use a link to that image in the email body</param>
        void ShareWithEmail(string subject, string html, string imageUrl);
    }
}
