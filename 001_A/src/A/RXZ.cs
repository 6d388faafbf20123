/*
 * Shows the manual checkout confirmation and submits it. QD parses the JSON stored under the key
 * IXZ writes, FZ renders its item list into the template, and OnConfirm posts the raw string
 * through SendRegistration. On success WOH.SD runs and NavigateToNextStep opens a GOH item; on
 * failure the controls are shown again.
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Pelvedor;
using Pelvedor.Services;

namespace A
{
	[NUH("Widgets/Checkout/Templates/CHOManualConfirmationTemplate.xml")]
	internal sealed class RXZ : WD
	{
		#region Fields
		private JObject _details;
		#endregion

		#region Controls
		private DWButton _btnTrue;
		private DWButton _btnFalse;
		private Pelvedor.Scripting.ControlProxy _controlProxy;
		private EAH _consoleProvider;
		#endregion

		public RXZ()
		{
		}
		public RXZ(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{

		}
		#region Properties
		/// <summary>
		/// Parsed on first access and then cached, so later changes to the stored string are not
		/// seen. Invalid JSON makes JObject.Parse throw here.
		/// </summary>
		public JObject QD
		{
			get
			{
				if (_details == null)
				{
					_details = JObject.Parse(this[YWC.H(514721)]);
				}
				return _details;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Each line amount is quantity times price: values that convert to 2 and 12.5 give 25,
		/// formatted with a format constant. The rows replace a placeholder before the base FZ
		/// runs.
		/// </summary>
		internal override string FZ(string template)
		{
			JArray wrappedItems = QD[YWC.H(515961)] as JArray;


			StringBuilder stringBuilder = new StringBuilder();
			foreach (JToken jToken in wrappedItems)
			{
				JObject jobject = jToken as JObject;

				int quantity = HCZ.jwn(ReadValue(jobject, YWC.H(515978)));
				double price = quantity * HCZ.jwv(ReadValue(jobject, YWC.H(127707)));
				string productName = string.Format(YWC.H(515991), quantity, ReadValue(jobject, YWC.H(88762)));

				stringBuilder.AppendFormat(YWC.H(516008), AGZ.C(productName), price.ToString(YWC.H(167187)));
			}

			template = template.Replace(YWC.H(516920), stringBuilder.ToString());
			return base.FZ(template);
		}

		string ReadDetail(string key)
		{
			return ReadValue(QD, key);
		}

		/// <summary>
		/// A missing key yields an empty string instead of null.
		/// </summary>
		string ReadValue(JObject source, string key)
		{
			JToken token;
			if (source.TryGetValue(key, out token))
			{
				return token.Value<string>();
			}

			return string.Empty;
		}

		void OnBack(object sender, EventArgs e)
		{
			RH();
		}

		/// <summary>
		/// The controls stay hidden while the request runs and are shown again only when it fails.
		/// </summary>
		async void OnConfirm(object sender, EventArgs e)
		{
			_controlProxy.Visible = false;

			//show loading
			ShowActivityIndicator();

			BaseLayoutTemplate.J();

			if (await SendRegistration())
			{
				WOH.SD();
				HideActivityIndicator();
				NavigateToNextStep();
			}
			else
			{
				HideActivityIndicator();
				_controlProxy.Visible = true;

				BaseLayoutTemplate.J();
			}
		}

		/// <summary>
		/// Runs on the thread pool and returns true only for a non-null result with no cancellation
		/// and no error. A WebException with a Conflict status returns false without calling DZ.
		/// Any other error, a cancellation, a null result or an exception calls DZ with the same
		/// text key.
		/// </summary>
		protected Task<bool> SendRegistration()
		{
			return Task.Run<bool>(async () =>
			{

				try
				{
					string apiUrl = XSZ.MitaDex.ApiUrl;
					string destination = string.Format(YWC.H(594803), apiUrl, XSZ.ISZ.H.Z.Id, RQZ.H<string>(ApplicationItem, YWC.H(166498), string.Empty));

					ZYZ request = new ZYZ(destination, ZA.DataProviderMethod.POST)
						.C(YWC.H(159886), XSZ.ISZ.H.Z.ApplicationWidget[YWC.H(159905)])
						.C(YWC.H(159924), XSZ.ISZ.H.Z.ApplicationWidget[YWC.H(159949)])
						.H(this[YWC.H(514721)]);

					ExternalWebCallResult result = await XSZ.ISZ.H.Z(request);

					if (result != null)
					{

						if (result.Cancelled)
						{
							DZ(string.Empty, GQZ.H[YWC.H(594858)]);
							return false;
						}

						if (result.Error != null)
						{
							if (result.Error is WebException)
							{
								var webexceptionResponse = ((WebException)result.Error).Response as HttpWebResponse;
								if (webexceptionResponse != null)
								{
									if (webexceptionResponse.StatusCode == HttpStatusCode.Conflict)
										return false;
								}
							}
							DZ(string.Empty, GQZ.H[YWC.H(594858)]);
							return false;
						}

						return true;
					}
				}
				catch (Exception ex)
				{
					YYZ.C(ex);
				}

				DZ(string.Empty, GQZ.H[YWC.H(594858)]);
				return false;
			});
		}

		/// <summary>
		/// Copies two settings from this item onto the new GOH item and wires the listener to
		/// OnNextStepClosed; OnDestroy disposes it.
		/// </summary>
		void NavigateToNextStep()
		{
			SXH sessionKey = ApplicationItem.J(KQZ.H(this[YWC.H(166608)], ApplicationItem.Caption), typeof(GOH));
			sessionKey[YWC.H(166608)] = this[YWC.H(166608)];
			sessionKey[YWC.H(166635)] = this[YWC.H(166635)];

			_consoleProvider = new EAH(base.Activity);
			_consoleProvider.H += new EventHandler(OnNextStepClosed);

			GZ(sessionKey, true);
		}

		public override void OnDestroy()
		{
			if (_consoleProvider != null)
			{
				_consoleProvider.Dispose();
				_consoleProvider = null;
			}
			base.OnDestroy();
		}

		void OnNextStepClosed(object sender, EventArgs e)
		{
			RH();
		}
		#endregion
	}


}
