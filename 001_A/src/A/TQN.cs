/*
 * Holds the settings of a SOAP-style request as named parameters. Each string property reads the
 * parameter object when one exists and otherwise falls back to Z; setters write the object if
 * present and always H. The constructor calls U after setting an ApplicationItem value when any of
 * four required parameters is missing.
 */
namespace A
{
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Pelvedor.AdParameters;
using Pelvedor.DataModel;
using Pelvedor;

sealed class TQN : XXL {
	internal string SoapAction {
		get {
			var parameter = this[OJK.N(181361)];
			if(parameter != null) {
				return BN.aeo(parameter.ass());
			}
			return Z(OJK.N(181361), string.Empty);
		}
		set {
			var parameter = this[OJK.N(181361)];
			if(parameter != null) {
				parameter.I(value, false);
			}
			H(OJK.N(181361), value);
		}
	}
	internal string ax_ {
		get {
			var parameter = this[OJK.N(181384)];
			if(parameter != null) {
				return BN.aeo(parameter.ass());
			}
			return Z(OJK.N(181384), string.Empty);
		}
		set {
			var parameter = this[OJK.N(181384)];
			if(parameter != null) {
				parameter.I(value, false);
			}
			H(OJK.N(181384), value);
		}
	}
	internal string G {
		get {
			var parameter = this[OJK.N(181409)];
			if(parameter != null) {
				return BN.aeo(parameter.ass());
			}
			return Z(OJK.N(181409), string.Empty);
		}
		set {
			var parameter = this[OJK.N(181409)];
			if(parameter != null) {
				parameter.I(value, false);
			}
			H(OJK.N(181409), value);
		}
	}
	internal WebHeaderCollection Headers {
		get {
			var headers = new WebHeaderCollection();
			headers.Add(OJK.N(135583), string.Format(OJK.N(181432), SoapAction));
			return headers;
		}
	}
	internal string InsertRequestBody(string template) {
		// Matches a self-closing tag whose attributes, if any, are written name = "value" with
		// spaces around the equals sign. Every match becomes G, so "<a><Body/></a>" becomes "<a>"
		// + G + "</a>".
		Regex pattern = new Regex(@"<[A-Za-z]{1}[A-Za-z0-9]*(?:\s[A-Za-z]*? = "".*?[^""]""|\s)*?/>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		// Change the value
		if(pattern.IsMatch(template)) {
			return pattern.Replace(template, GetRequestBody);
		}
		// Echo unchanged
		return template;
	}
	private string GetRequestBody(System.Text.RegularExpressions.Match match) {
		return G;
	}
	private static string GetSettingKey(System.String name) {
		return String.Format("ad.parameter.{0}", name).ToLower();
	}
	/// <summary>
	/// Each pair is stored as ad.parameter.&lt;key&gt; in lower case. One key is renamed first, and
	/// that key also stores a formatted copy under a second setting.
	/// </summary>
	public static void RegisterAdParameters(Dictionary<String, String> parameters) {
		// Register ad parameters selected by user
		foreach(KeyValuePair<String, String> parameter in parameters) {
			String key = parameter.Key;
			if(String.Equals(key, OJK.N(181526), StringComparison.OrdinalIgnoreCase)) {
				key = OJK.N(181547);
			}
			MOL.ML(GetSettingKey(key), parameter.Value);
			if(String.Equals(key, OJK.N(181547), StringComparison.OrdinalIgnoreCase)) {
				MOL.ML(GetSettingKey(OJK.N(181570)), string.Format(OJK.N(181432), parameter.Value));
			}
		}
	}
	public TQN(MXL model) : base(model) {
		if(!anw(OJK.N(135583)) || !anw(OJK.N(181409)) || !anw(OJK.N(181361)) || !anw(OJK.N(181384))) {
			ApplicationItem[OJK.N(106155)] = OJK.N(181597);
			U();
		}
	}
}

}
