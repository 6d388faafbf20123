/*
 * Fills placeholders in a template with values read by reflection from a source object and, when
 * UBL.MitaDex.QN is set, from that session object. Format builds a case-insensitive property
 * lookup and a lookup merged from any NameValueCollection properties, finds placeholders with a
 * regex, strips two marker strings to get each key, and replaces every occurrence with the value
 * passed through L.S. Placeholders whose key matches nothing stay in the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Reflection;
using System.Text.RegularExpressions;

namespace A
{
    sealed class DOL
    {
        public DOL()
        {
		}

		internal static String Format(String template, Object source)
		{
			// A null source returns the template unchanged, or an empty string when the template
			// is null too.
			if (source == null)
            {
				return template ?? String.Empty;
            }
			if (template == null)
			{
				return String.Empty;
			}
			var result = template;
			var regex = new Regex(OJK.N(122259));
			var values = new Dictionary<String, PropertyInfo>(StringComparer.CurrentCultureIgnoreCase);
            var collections = new NameValueCollection(StringComparer.CurrentCultureIgnoreCase);

			var properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            
            
			values = properties.Where(x => x.PropertyType != typeof(NameValueCollection) && x.CanRead).Select(x => new KeyValuePair<String, PropertyInfo>(x.Name, x)).ToDictionary(x => x.Key, x => x.Value, StringComparer.CurrentCultureIgnoreCase);
            // Collections merge in property order; the first collection holding a key supplies its
            // value and later ones are skipped.
            properties.Where(x => x.PropertyType == typeof(NameValueCollection) && x.CanRead).Select(x => x.GetValue(source, null) as NameValueCollection).Where(c => c != null).ToList().ForEach((collection) =>
            {
                foreach (var key in collection.Keys)
                {
                    var parseKey = (String)key;
                    if (!collections.AllKeys.Contains(parseKey))
                    {
                        collections.Add(parseKey, collection[parseKey]);
                    }
                }
            });
            if (UBL.MitaDex.QN != null)
			{
                // Session property names are reshaped by the OJK.N(567069) format, and values.Add
                // throws if a reshaped key already exists.
                var sessionValues = UBL.MitaDex.QN.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.PropertyType != typeof(Dictionary<String, Object>) && x.CanRead).Select(x => new KeyValuePair<String, PropertyInfo>(String.Format(OJK.N(567069), x.Name), x)).ToDictionary(x => x.Key, x => x.Value);
                foreach (var entry in sessionValues)
                {
                    values.Add(entry.Key, entry.Value);
                }
			}
			foreach (Match match in regex.Matches(template))
			{
				var replaceKey = match.Value.Replace(OJK.N(10540), String.Empty).Replace(OJK.N(7559), String.Empty);
				if (values.ContainsKey(replaceKey))
				{
					// Keys containing a dot are read from the session object, all others from
					// source. Properties win over collection entries, and the collection check
					// below compares exact case.
					result = result.Replace(match.Value, L.S[Convert.ToString(values[replaceKey].GetValue(replaceKey.Contains('.') ? UBL.MitaDex.QN : source, null))]);
				}
                else if (collections.AllKeys.Contains(replaceKey))
                {
                    result = result.Replace(match.Value, L.S[Convert.ToString(collections[replaceKey])]);
                }
			}
			return result;
		}
    }
}
