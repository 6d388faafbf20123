/*
 * String keys, a styling name and HTML templates for view code.
 */
namespace A
{
    internal static class ViewConstants
    {
        internal static class Gallery
        {
            internal const string Album = "album";
        }

        /// <summary>
        /// These are composite format strings. Doubled braces become single literal braces after
        /// string.Format, so any brace added here must be doubled.
        /// </summary>
        internal static class Html
        {
            /// <summary>
            /// {0} goes into the head after the viewport meta tag, and {1} goes into the div with
            /// id divid.
            /// </summary>
            internal const string ViewportPage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
            /// <summary>
            /// Same two slots as ViewportPage; images are capped at 98% width here and at 298px in
            /// FixedImagePage.
            /// </summary>
            internal const string FluidImagePage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
            internal const string FixedImagePage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
            /// <summary>
            /// Yields a style element: {0} text colour, {1} link colour, {2} extra CSS for body, p,
            /// div and a, {3} for b and strong, {4} for h1.
            /// </summary>
            internal const string TextStyle = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
            /// <summary>
            /// {0} is the body text colour, {1} the link colour, {2} the content and {3} the image
            /// border value.
            /// </summary>
            internal const string PaddedPage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
        }

        internal static class Image
        {
            internal const string UrlKey = "image_url";
        }

        internal static class Styling
        {
            internal const string SimpleBackground = "SimpleBackgroundStyling";
        }
    }
}
