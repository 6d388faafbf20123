/*
 * Wraps a JPB built from settings and holds three string values under fixed keys, plus helpers
 * that turn them into a header collection and into text substitutions. Each property getter reads
 * from the item the indexer returns when there is one, and otherwise calls FC with String.Empty as
 * the default. Each setter passes the value to that item's O when present and always to ZC. The
 * constructor checks four keys with anu; if any check fails, it sets an ApplicationItem entry and
 * calls BC.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Pelvedor.Controls;
using System.Text.RegularExpressions;

namespace A
{
	internal sealed class AuthTokenService : JPB
	{
	
		public AuthTokenService (XPB settings) : base(settings)
		{
			// The && chain stops at the first key for which anu returns false, so the keys after
			// it are not checked.
			var isComplete = 
				anu(KOZ.Z(302540)) 
				&& anu(KOZ.Z(569819))
				&& anu(KOZ.Z(569771))
				&& anu(KOZ.Z(569794));
			
			if (!isComplete) {
				ApplicationItem [KOZ.Z(250543)] = KOZ.Z(570007);
				BC ();
			}
		}


		internal String Token {
			get {
				var dependent = this [KOZ.Z(569771)];
				if (dependent != null) {
					return PHB.amu(dependent.aku ());
				}
				return FC(KOZ.Z(569771), String.Empty);
			}
			set {
				var dependent = this [KOZ.Z(569771)];
				if (dependent != null) {
					dependent.O (value, false);
				}
				ZC (KOZ.Z(569771), value);
			}
		}

		internal String SecondaryValue {
			get {
				var dependent = this [KOZ.Z(569794)];
				if (dependent != null) {
					return PHB.amu(dependent.aku ());
				}
				return FC(KOZ.Z(569794), String.Empty);
			}
			set {
				var dependent = this [KOZ.Z(569794)];
				if (dependent != null) {
					dependent.O (value, false);
				}
				ZC (KOZ.Z(569794), value);
			}
		}

		internal String PlaceholderValue {
			get {
				var dependent = this [KOZ.Z(569819)];
				if (dependent != null) {
					return PHB.amu(dependent.aku ());
				}
				return FC(KOZ.Z(569819), String.Empty);
			}
			set {
				var dependent = this [KOZ.Z(569819)];
				if (dependent != null) {
					dependent.O (value, false);
				}
				ZC (KOZ.Z(569819), value);
			}
		}

		internal WebHeaderCollection Headers {
			get {
				var headers = new WebHeaderCollection (); 
				// The single header uses key KOZ.Z(302540), the first key the constructor checks,
				// with Token placed into the KOZ.Z(569842) format. Each read builds a new
				// collection.
				headers.Add (KOZ.Z(302540), String.Format(KOZ.Z(569842), Token));
				return headers;
			}
		}

		internal String ReplacePlaceholders(String text)
		{
			Regex regex;
			MatchEvaluator evaluator = null;
			regex = new Regex(KOZ.Z(569861), RegexOptions.IgnoreCase|RegexOptions.Compiled);
			if (regex.IsMatch(text))
			{
				// Every match is replaced by the same PlaceholderValue, because
				// GetPlaceholderValue ignores the match it is given. Text with no match comes back
				// unchanged.
				return regex.Replace(text, evaluator ?? (evaluator = new MatchEvaluator(this.GetPlaceholderValue)));
			}
			return text;
		}

		private static string ToKey(String name)
		{
			// Lowercasing maps names that differ only in case to the same stored key.
			return String.Format(KOZ.Z(250488), name).ToLower ();
		}

		public static void StoreValues(Dictionary<String,String> values) {
			foreach (KeyValuePair<String,String> pair in values) {
				String key = pair.Key;
				// A key equal to KOZ.Z(569936), ignoring case, is renamed to KOZ.Z(569957). That
				// key also writes a second, formatted entry under KOZ.Z(569980), so one pair can
				// cause two writes.
				if (String.Equals (key, KOZ.Z(569936) , StringComparison.OrdinalIgnoreCase)) {
					key = KOZ.Z(569957);
				}
				JJB.EC (ToKey(key), pair.Value);
				if (String.Equals (key, KOZ.Z(569957), StringComparison.OrdinalIgnoreCase)) {
					JJB.EC (ToKey(KOZ.Z(569980)), String.Format(KOZ.Z(569842), pair.Value));
				}
			}
		}

		private String GetPlaceholderValue(Match match)
		{
			return this.PlaceholderValue;
		}
	}
}
