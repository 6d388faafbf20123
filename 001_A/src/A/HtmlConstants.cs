/*
 * Holds fixed HTML and CSS format strings plus a few string keys. Templates use composite-format
 * syntax: doubled braces print as literal CSS braces, and numbered slots take head markup, colors
 * and content. Each full-page template wraps its content in a div with id divid.
 */
using System;

namespace A
{
	internal static class HtmlConstants {
	    internal static class Keys {
			internal const string ImageUrl = "image_url";
	    }
		
		internal static class Templates {
	        /// <summary>
	        /// {0} lands in head after the viewport meta tag, {1} inside the div.
	        /// </summary>
	        internal const string ViewportDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
	        /// <summary>
	        /// Matches the fixed-width template except that img max-width is 98% rather than 298px.
	        /// </summary>
	        internal const string ResponsiveImageDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			internal const string FixedWidthImageDocument = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";

	        /// <summary>
	        /// Needs five arguments: {0} text color, {1} link color, {2} extra rules for body, p,
	        /// div and a, {3} for b and strong, {4} for h1.
	        /// </summary>
	        internal const string BodyStyleBlock =
	            "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} " +
	            "p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} " +
	            "h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";

	        /// <summary>
	        /// {0} text color, {1} link color, {2} page content, {3} the img border value.
	        /// </summary>
	        internal const string PaddedBodyDocument =
	            "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head>" +
	            "<body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\">" +
	            "<div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
	    }
		
		internal static class Styles {
			internal const string SimpleBackground = "SimpleBackgroundStyling";
		}
		
		internal static class ItemTypes {
			internal const string Album = "album";
		}
	}
}
