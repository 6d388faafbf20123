/*
 * Groups string constants in nested static classes. The VTG templates are composite format
 * strings: their {n} slots are filled by string.Format, and a doubled {{ or }} becomes a literal
 * CSS brace.
 */
namespace A
{
	internal static class MTG
	{
		internal static class HTG
		{
			internal const string T = "SimpleBackgroundStyling";
		}

		internal static class LTG
		{
			internal const string T = "album";
		}

		internal static class OTG
		{
			internal const string T = "image_url";
		}

		internal static class VTG
		{
			/// <summary>
			/// {0} goes inside head, for example extra meta or style tags, and {1} goes inside the
			/// div with id divid.
			/// </summary>
			internal const string T = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
			internal const string G = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			/// <summary>
			/// Differs from G only in capping images at 298px instead of 98% of the width.
			/// </summary>
			internal const string Q = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			/// <summary>
			/// A style block on its own. {0} is the text colour, {1} the link colour, {2} is
			/// appended to the body, p, div and a rules, {3} to b and strong, and {4} to h1, so
			/// formatting it needs five arguments.
			/// </summary>
			internal const string O = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
			/// <summary>
			/// {0} is the body text colour, {1} the link colour, {2} the div content and {3} sits
			/// in the img border rule, so formatting it needs four arguments.
			/// </summary>
			internal const string H = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
		}
	}
}
