/*
 * String constants grouped in nested static classes; most are HTML templates meant for
 * string.Format, where {0}, {1} and so on are filled in and doubled braces become literal CSS
 * braces.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

namespace Pelvedor
{
	internal static class Constants
	{
		// Nested Types

		internal static class Styling
		{
			internal const string SimpleBackgroundStyling = "SimpleBackgroundStyling";
		}

		internal static class Fields
		{
			internal const string ImageUrl = "image_url";
		}

		internal static class Html
		{
			/// <summary>
			/// Format with {0} as extra head markup and {1} as the body content; it has no doubled
			/// braces, so only those two slots are special.
			/// </summary>
			internal const string ViewportPage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Same two slots, but {0} comes before a style block that caps images at 98% width;
			/// FixedImagePage differs only in capping them at 298px.
			/// </summary>
			internal const string RelativeImagePage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			internal const string FixedImagePage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

			/// <summary>
			/// Slots: {0} text colour, {1} link colour, {2} rules shared by body, p, div and a, {3}
			/// rules for b and strong, {4} rules for h1.
			/// </summary>
			internal const string TextStyle = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";

			internal const string PaddedPage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}

		internal static class ContentTypes
		{
			internal const string Album = "album";
		}
	}
}
