/*
 * Reads a photo-and-information node's uri, titles and markdown values and writes them back into
 * the node's CustomProperties in one of three forms, marked by a b-t value of Z, V or S. The entry
 * D(NID) checks the node, builds the uri and title lists and passes them with the markdown flag to
 * the four-argument D. The other helpers each set uri, markdown, b-t and KeyValue together,
 * joining lists with semicolons.
 */
using Android.Content;
using Pelvedor;
using System.Linq;

namespace A
{
	static partial class MEC{
        internal static void D(NID node) {
            // The widget check ignores case; on a mismatch it logs and returns without touching
            // the node.
            if (node.Widget.ToLowerInvariant()!="photoandinformation") {
                QKD.DC("U-R-l type for photo and information is not of the right type", new object[0]); return;
            }
            // A node that already has children is left as it is.
            if (node.Children.Count > 0) { return; }
			System.Collections.Generic.List<string> urisTmp;
			// A missing uri becomes an empty string. The value is URL-decoded and its scheme
			// is checked case-insensitively.
			var decoded = System.Web.HttpUtility.UrlDecode(node["uri"]??string.Empty);
            // A single http or https address goes through GHD.apj as one entry; any other value is
            // split into items by GHD.G.
            if (decoded.StartsWith("http://", System.StringComparison.OrdinalIgnoreCase) || decoded.StartsWith("https://", System.StringComparison.OrdinalIgnoreCase))
            {
                urisTmp=new System.Collections.Generic.List<string>();
                urisTmp.Add(GHD.apj(decoded));
            }else  urisTmp=D(decoded);

			var uris = urisTmp; var titles = D(node["titles"]?? string.Empty); var parsed = GHD.G(node["markdown"], out bool markdown);
            D(node, uris, titles, markdown);
		}
		/// <summary>
		/// Returns the items GHD.G produces, or an empty list when GHD.G returns false.
		/// </summary>
		static System.Collections.Generic.List<string> D(string value)
		{ 
            if (GHD.G(value, out string[] items))
				return items.ToList();
			else
				return new System.Collections.Generic.List<string>(); 

		}
		static void G(System.Collections.Generic.List<string> uris, System.Collections.Generic.List<string> titles, NID node) {

            node.CustomProperties["uri"] = string.Join(";", uris.ToArray());
            node.CustomProperties["b-t"] = "Z";
            // Titles get a data:image prefix unless they already contain it: "abc" becomes
            // "data:imageabc", while "data:image/png" stays unchanged.
            node.CustomProperties["titles"] = string.Join(";", titles.Select(c=>c.Contains("data:image") ? c: "data:image" + c).ToArray());
            node.CustomProperties["markdown"] = "false";
            node.KeyValue = node["uri"];
		}
		static void D(string uri, NID node) {
            node.CustomProperties["uri"] = uri;
            node.CustomProperties["b-t"] = "V";
            node.CustomProperties["markdown"] = "true";
            node.KeyValue = uri;
		}
		static void D(System.Collections.Generic.List<string> images,NID node,bool setCaption) {

			// Same prefix rule as for titles, applied to every image string.
			var prefixed=images.Select(s=>(!s.Contains("data:image"))?"data:image"+s:s).ToList();
			if (setCaption)
			node.Caption = images.Count == 1 ? prefixed.First() : PHD.G["M.ZM"];

			var joined =string.Join(";", prefixed.ToArray());
            
            node.CustomProperties["uri"] = joined;
            // uri and titles receive the same joined string.
            node.CustomProperties["titles"] = joined;
            node.CustomProperties["b-t"] = "S";
            node.CustomProperties["markdown"] = "false";
            node.KeyValue=joined;
		}
	}
}
