using System;

using Android.Graphics;

namespace A {
    /// <summary>
    /// Interface containing sharing actions which can be called in LAM
    /// </summary>
    internal interface ISharingActions {
        /// <summary>
        /// open screenshot sharing view, allow share/cancel buttons
        /// </summary>
        void ShareScreenshot();
        /// <summary>
        /// open captioned image sharing view, allow share/cancel buttons
        /// </summary>
        /// <param name="image"></param>
        void ShareCaptionedImage(object image);
        /// <summary>
        /// open untransformed image sharing view, allow share/cancel buttons
        /// </summary>
        /// <param name="image"></param>
        /// <param name="onCompleted"></param>
        void ShareImage(object image, System.Action onCompleted);
        /// <summary>
        /// open vcf-generated email sharing view
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="recipients"></param>
        /// <param name="onCompleted"></param>
        /// <param name="isHtml"></param>
        void ShareByEmail(string subject, string body, string[] recipients, System.Action<int> onCompleted = null, bool isHtml = false);
        /// <summary>
        /// open share social media dialog with a custom string
        /// </summary>
        /// <param name="item"></param>
        void ShareToSocialMedia(Pelvedor.ApplicationItem item);
        /// <summary>
        /// open share social media dialog with a custom string with optional parameter for data
        /// </summary>
        /// <param name="item"></param>
        /// <param name="options"></param>
        void ShareToSocialMedia(Pelvedor.ApplicationItem item, Pelvedor.Services.ModalViewOptions options);
        /// <summary>
        /// open share social media dialog with a custom string with optional parameter for customMessage
        /// </summary>
        /// <param name="customMessage"></param>
        void ShareToSocialMedia(object customMessage);
        /// <summary>
        /// open share social media dialog with a custom string with optional parameter for customMessage and data
        /// </summary>
        /// <param name="customMessage"></param>
        /// <param name="options"></param>
        void ShareToSocialMedia(object customMessage, Pelvedor.Services.ModalViewOptions options);
    }
}
