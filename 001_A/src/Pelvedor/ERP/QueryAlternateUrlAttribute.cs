/*
 * SOAP extension attribute that attaches QueryAlternateUrlExtension to its target and exposes an
 * alternate URL, looked up by key through ERPResolver on every read.
 */
using System;
using System.Linq;
using System.Web.Services.Protocols;

namespace Pelvedor.ERP
{
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class QueryAlternateUrlAttribute : SoapExtensionAttribute
	{
		string key = string.Empty;
		
		/// <summary>
		/// The parameterless form passes a null key.
		/// </summary>
		public QueryAlternateUrlAttribute() : this(null)
		{ }

		public QueryAlternateUrlAttribute(string key)
		{
			this.key = key;
		}
		
		public string AlternateUrl { get { return ERPResolver.AlternateUrl(key); } }
		public override Type ExtensionType { get { return typeof (QueryAlternateUrlExtension); } }
		public override int Priority { get; set; }
	}
}
