/*
 * Fills {Name} placeholders in a text with values taken from an object. Sources are its readable
 * public properties, the entries of any NameValueCollection properties it has, and, as App.Name,
 * the readable public properties of AppData.MitaDex.DreamApp. Each value found is turned into a
 * string and passed through L.S before it replaces every occurrence of its placeholder.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using MitaDex;
using Newtonsoft.Json;

namespace Pelvedor
{
	internal class TemplateParser
	{
		internal static string Parse( string input, object obj )
		{
			// A null object returns the input unchanged, or an empty string for null input.
			if( null == obj )
				return input ?? string.Empty;
			if( null == input ) return string.Empty;
			string result = input;
			// Placeholders are only braces around letters, digits and dots; names with spaces or
			// other characters stay literal.
			var reg = new Regex( @"(\{[a-zA-Z0-9.]+\})" );

			var props = new Dictionary<string, PropertyInfo>( System.StringComparer.CurrentCultureIgnoreCase );
			NameValueCollection extraValues = new NameValueCollection( System.StringComparer.CurrentCultureIgnoreCase );

			var proptype = obj.GetType();

			var allProps = proptype.GetProperties( ( BindingFlags.Instance | BindingFlags.Public ) );

			props = allProps
				.Where( p => p.PropertyType != typeof( NameValueCollection ) && p.CanRead )
				.Select( p => new KeyValuePair<string, PropertyInfo>( p.Name, p ) ).ToDictionary( kvp => kvp.Key, kvp => kvp.Value, System.StringComparer.CurrentCultureIgnoreCase );
			// Entries of all NameValueCollection properties are merged; for a key present in
			// several collections, the first one seen wins.
			allProps.Where( p => p.PropertyType == typeof( NameValueCollection ) && p.CanRead )
				.Select( p => p.GetValue( obj, null ) as NameValueCollection )
				.ToList().ForEach( nvc =>
				{
					foreach( string key in nvc.Keys )
						if( !extraValues.AllKeys.Contains( key ) )
							extraValues.Add( key, nvc[key] );
				} );

			if( AppData.MitaDex.DreamApp != null )
			{
				// These keys carry an "App." prefix. They are merged into the case-insensitive
				// props, so {app.title} also matches.
				var AppProps = AppData.MitaDex.DreamApp.GetType().GetProperties( ( BindingFlags.Instance | BindingFlags.Public ) )
						.Where( p => p.PropertyType != typeof( Dictionary<string, object> ) && p.CanRead )
						.Select( p => new KeyValuePair<string, PropertyInfo>( $"App.{p.Name}", p ) ).ToDictionary( kvp => kvp.Key, kvp => kvp.Value );

				foreach( var prop in AppProps )
				{
					props.Add( prop.Key, prop.Value );
				}
			}


			foreach( Match match in reg.Matches( input ) )
			{
				var propname = match.Value.Replace( "{", string.Empty ).Replace( "}", string.Empty );
				// Properties win over collection entries, and a name found in neither leaves the
				// placeholder in the text. Any name containing a dot is read from DreamApp, all
				// others from obj.
				if( props.ContainsKey( propname ) )
					result = result.Replace( match.Value, L.S[Convert.ToString( props[propname].GetValue( ( propname.Contains( '.' ) ? AppData.MitaDex.DreamApp : obj), null ) )] );
				else if( extraValues.AllKeys.Contains( propname ) )
					result = result.Replace( match.Value, L.S[Convert.ToString( extraValues[propname] )] );
			}

			return result;
		}
	}
}
