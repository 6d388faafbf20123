/*
 * Groups string constants in nested static classes: three short names, and five HTML templates in
 * NFC whose numbered placeholders and doubled braces fit string.Format.
 */
using System;

namespace A{
	internal static class KFC
	{
		internal static class DFC
		{
			internal const string C = "image_url";
		}

		internal static class EFC
		{
			internal const string C = "SimpleBackgroundStyling";
		}

		internal static class NFC
		{
			/// <summary>
			/// {0} goes into the head after a viewport meta tag, and {1} goes into the divid div.
			/// </summary>
			internal const string C = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
			/// <summary>
			/// Lacks the viewport tag but caps images at 98% width; each {{ and }} formats to a
			/// single brace.
			/// </summary>
			internal const string Z = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			/// <summary>
			/// Identical to Z apart from a fixed 298px image width limit.
			/// </summary>
			internal const string H = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			/// <summary>
			/// A style fragment rather than a page, needing five arguments: {0} text colour, {1}
			/// link colour, {2} to {4} extra CSS; passed to string.Format with fewer, it throws
			/// FormatException.
			/// </summary>
			internal const string Y = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
			internal const string O = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}

		internal static class QFC
		{
			internal const string C = "album";
		}
	}
}
