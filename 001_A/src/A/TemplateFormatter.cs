/*
 * Replaces placeholder tokens in a template string with values taken from three places: an
 * object's public readable properties, the name/value collections it exposes, and the properties
 * of AJI.MitaDex.BI when that is set. ReplacePlaceholders builds a case-insensitive property
 * lookup and a provider collection, then scans the template with a regex. It substitutes each
 * token whose key is found, passing the text through L.S. The three private predicates sort
 * properties into plain values, NameValueCollection properties and non-dictionary properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Linq;

namespace A
{
    internal sealed class TemplateFormatter
    {
        internal static string ReplacePlaceholders(string that, object value)
        {
            var source = value;

            // A null source returns the template unchanged and a null template returns an empty
            // string, so the result is never null.
            if (source == null)
            {
                return that ?? string.Empty;
            }

            if (that == null)
            {
                return string.Empty;
            }

            var target = that;

            // Tokens are braces around a name made of XPHR, any one character, RSI and a dot,
            // followed by word characters, dots or dashes.
            var regex = new Regex(       @"\{(XPHR.RSI\.)[\w\.-]+\}");

            var properties = new Dictionary<string, PropertyInfo>(StringComparer.CurrentCultureIgnoreCase);

            var providers = new NameValueCollection(StringComparer.CurrentCultureIgnoreCase);

            var propertiesDeclared = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            properties = propertiesDeclared.Where(IsReadableValue)
                .Select(property => new KeyValuePair<string, PropertyInfo>(property.Name, property))
                .ToDictionary(pair => pair.Key, pair => pair.Value, StringComparer.CurrentCultureIgnoreCase);

            propertiesDeclared.Where(IsReadableCollection)
                .Select(property => property.GetValue(source, null) as NameValueCollection)
                .Where(collection => collection != null)
                .ToList()
                .ForEach(collection =>
                {
                    // A key already present with the same spelling is skipped, so the earliest
                    // collection's value wins for that key.
                    foreach (var key in collection.Keys.Cast<string>().Where(key => !providers.AllKeys.Contains(key)))
                    {
                        providers.Add(key, collection[key]);
                    }
                });


            if (AJI.MitaDex.BI != null)
            {
                AJI.MitaDex.BI.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(IsReadableNonDictionary)
                .Select(property => new KeyValuePair<string, PropertyInfo>(string.Format(WEB.U(492062), property.Name), property))
                .ToDictionary(pair => pair.Key, pair => pair.Value)
                .ToList()
                .ForEach(pair => properties.Add(pair.Key, pair.Value));
            }

            // Property keys are checked before provider keys. Because string.Replace swaps every
            // occurrence of the token, a repeated token is fully resolved on its first match.
            foreach (Match match in regex.Matches(that))
            {
                var key = match.Value.Replace(WEB.U(228658), string.Empty).Replace(WEB.U(228661), string.Empty);

                if (properties.ContainsKey(key))
                {
                    // Keys containing a dot are read from BI, and all other keys are read from the
                    // source object.
                    var propertyValue = properties[key].GetValue(key.Contains('.') ? AJI.MitaDex.BI : source, null);
                    target = target.Replace(match.Value, L.S[Convert.ToString(propertyValue)]);
                }
                else if (providers.AllKeys.Contains(key))
                {
                    target = target.Replace(match.Value, L.S[Convert.ToString(providers[key])]);
                }
            }

            return target;
        }

        private static bool IsReadableValue(PropertyInfo property)
        {
            if (property.PropertyType != typeof(NameValueCollection))
            {
                return property.CanRead;
            }

            return false;
        }

        private static bool IsReadableCollection(PropertyInfo property)
        {
            if (property.PropertyType == typeof(NameValueCollection))
            {
                return property.CanRead;
            }

            return false;
        }

        private static bool IsReadableNonDictionary(PropertyInfo property)
        {
            if (property.PropertyType != typeof(Dictionary<string, object>))
            {
                return property.CanRead;
            }

            return false;
        }
    }
}
