/*
 * Declares an image control that loads a picture from a URL, optionally with a placeholder given
 * as a string or Uri and with a caption. It reports whether an image is loading, loaded or
 * present, and lets the user take, select or remove a picture.
 */
using System;
using Pelvedor;
namespace A
{
    interface IPictureControl
    {
        string Url {
            get;
        }
        bool IsLoaded {
            get;
        }
        bool IsLoading {
            get;
        }
        bool HasImage {
            get;
        }
        void SetImage(string url);
        void SetImage(string url, string placeholder);
        void SetImage(string url, Uri placeholder);
        void SetImage(string url, string placeholder, string caption);
        void SetImage(string url, Uri placeholder, string caption);
        /// <summary>
        /// This check is separate from TakePicture, so a caller can test availability without
        /// starting a capture.
        /// </summary>
        bool CanTakePicture();
        /// <summary>
        /// The picture can target a list definition, a content or an Pelvedor.ApplicationItem item. The result arrives
        /// through completed as Pelvedor.CompletedEventArgs.
        /// </summary>
        void TakePicture(Pelvedor.CMSList listDefinition, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void TakePicture(CMSListContent content, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void TakePicture(Pelvedor.ApplicationItem item, EventHandler<Pelvedor.CompletedEventArgs> completed);
        bool CanSelectPicture();
        /// <summary>
        /// Unlike TakePicture, every SelectPicture overload also takes a field name.
        /// </summary>
        void SelectPicture(Pelvedor.CMSList listDefinition, string field, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void SelectPicture(CMSListContent content, string field, EventHandler<Pelvedor.CompletedEventArgs> completed);
        void SelectPicture(Pelvedor.ApplicationItem item, string field, EventHandler<Pelvedor.CompletedEventArgs> completed);
        bool RemovePicture();
    }
}
