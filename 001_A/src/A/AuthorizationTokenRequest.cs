/*
 * Requests an authorization token for the user name held in this request's parameters and loads
 * the JSON reply into the object. The URL is built from the source's R value plus the name and
 * sent through a static cache, shared by all instances, that stores replies in a file under the
 * base directory with a 60-second timeout. The completion handler deserializes the cached text,
 * passes the token to R and raises TokenReceived. A static timestamp throttles RequestToken calls
 * to one per 10 seconds.
 */
using System;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Newtonsoft.Json;
using GTA;
using GTA.MitaDex.Configuration;
using GTA.MitaDex.Configuration.Settings;

namespace A
{
	internal class AuthorizationTokenRequest : ZKA
	{
		private static MEJ<string, string> TokenCache = new MEJ<string, string> (string.Empty, ReadResponse, null, System.IO.Path.Combine (SEA.Current.BaseDir, BIN.N (251574))) { Timeout = new TimeSpan(0, 0, 60) };
		private static DateTime lastRequestTime = DateTime.MinValue;

		public string UserName
		{
			get { return WWA.amu(Pelvedor.IoC.ServiceLocator.Default.Resolve<MXA> (GTA.MitaDex.NA.Id).Q (BIN.N (251359), null, ApplicationItem)); }
			set { Pelvedor.IoC.ServiceLocator.Default.Resolve<MXA> (GTA.MitaDex.NA.Id).JJ (BIN.N (251359), value, ApplicationItem); }
		}
		/// <summary>
		/// A parameter counts as missing only when it is required and has neither a value nor a
		/// default value.
		/// </summary>
		internal bool HasMissingRequiredParameters { get { return R.Any (parameter => parameter.IsRequired && parameter.Value == null && parameter.DefaultValue == null); } }
		public AuthorizationTokenRequest (ZKA source) : base (source) { }

		internal event EventHandler TokenReceived;
		internal event EventHandler TokenFailed;
		void OnTokenRequestCompleted (object sender, FEJ<string> args)
		{
			if (args.Exception != null)
			{
				if (TokenFailed != null)
					TokenFailed (this, EventArgs.Empty);
				return;
			}

			var value = TokenCache [args.Request];
			if (!string.IsNullOrEmpty (value))
			{
				Pelvedor.DataModel.WSAuthorizationToken token = null;
				try { token = JsonConvert.DeserializeObject<Pelvedor.DataModel.WSAuthorizationToken> (value); }
				catch (Exception exception) { var entry = WDA.X (BIN.N (251384), new object[] { exception.ToString () }); }
				// If deserialization throws, token stays null, so neither R nor TokenReceived runs
				// and no TokenFailed is raised.
				if (token != null)
				{
					R (token);
					if (TokenReceived != null)
						TokenReceived (this, EventArgs.Empty);
				}
			}
			args.Request.I -= OnTokenRequestCompleted;
		}
		internal virtual void RequestToken (ZKA source)
		{
			var username = this [BIN.N (251359)] != null ? WWA.amu (this [BIN.N (251359)].Value) : string.Empty;
			var skip = string.IsNullOrEmpty (username);

			if (GTA.IJ != 0) skip = true;
			// Holds the time 10 seconds after the previous call; a later time than now means this
			// call comes too soon.
			var now = lastRequestTime.AddSeconds (10);
			if (!skip)
				if (now > DateTime.Now)
				{
					var entry = WDA.JJ (BIN.N (251487), new object[0]);
					skip = true;
				}
			// Updated even on skipped calls, so each call, throttled or not, restarts the
			// 10-second window.
			lastRequestTime = DateTime.Now;

			if (skip)
			{
				// TokenFailed is raised only when the skip is not from throttling; with calls at
				// t=0 and t=4, the second returns silently.
				if (!(now > DateTime.Now))
					if (TokenFailed != null)
						TokenFailed (this, EventArgs.Empty);
				return;
			}

			var url = source.R + BIN.N (251536) + username;
			ZEJ request;
			{ int hash = url.GetHashCode (); request = new ZEJ (hash.ToString (), url, url.GetHashCode () + BIN.N (251565), "") { SaveEncrypted = true, EncryptionToken = R.ToString () }; }
			request.I += OnTokenRequestCompleted;
			var response = TokenCache.OJ (request, true);
		}

		internal static string ReadResponse (byte[] data, VEJ<string> request, out byte[] result)
		{
			// The raw bytes go out unchanged and are decoded with the platform's default encoding.
			result = data;
			YEA.J (BIN.N (120871), data);
			return Encoding.Default.GetString (data);
		}
	}
}
