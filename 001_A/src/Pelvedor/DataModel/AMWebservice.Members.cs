using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The web service's events and properties under the names that copies of the framework in A/ give them (LPA is
	/// this class there): GA and GF are OnSuccess, FA and UF OnFailure, ZA OnCancelled, UA OnInvalidInputParameters, WL the
	/// HttpMethod and KL ClearInputAfterSuccess. The script scope of web services (WsScope, where this class is WebserviceItem)
	/// wires ResultChanged (OnSuccess), Error (OnFailure) and RetryChanged (OnCancelled: a failed call whose retry is left to the
	/// user, "Retry later") and raises them under OnApplicationStatusChangeMethodName, the service's name.
	/// </summary>
	internal partial class AMWebservice
	{
		internal event EventHandler<AMWebserviceOnSuccessEventArgs> GA
		{
			add { OnSuccess += value; }
			remove { OnSuccess -= value; }
		}

		internal event EventHandler<AMWebserviceOnFailedEventArgs> FA
		{
			add { OnFailure += value; }
			remove { OnFailure -= value; }
		}

		internal event EventHandler<AMWebserviceOnSuccessEventArgs> GF
		{
			add { OnSuccess += value; }
			remove { OnSuccess -= value; }
		}

		internal event EventHandler<AMWebserviceOnFailedEventArgs> UF
		{
			add { OnFailure += value; }
			remove { OnFailure -= value; }
		}

		internal event EventHandler ZA
		{
			add { OnCancelled += value; }
			remove { OnCancelled -= value; }
		}

		internal event EventHandler UA
		{
			add { OnInvalidInputParameters += value; }
			remove { OnInvalidInputParameters -= value; }
		}

		internal Environment.DataProviderMethod WL
		{
			get { return HttpMethod; }
		}

		internal bool KL
		{
			get { return ClearInputAfterSuccess; }
		}

		internal event EventHandler<AMWebserviceOnSuccessEventArgs> ResultChanged
		{
			add { OnSuccess += value; }
			remove { OnSuccess -= value; }
		}

		internal event EventHandler<AMWebserviceOnFailedEventArgs> Error
		{
			add { OnFailure += value; }
			remove { OnFailure -= value; }
		}

		internal event EventHandler RetryChanged
		{
			add { OnCancelled += value; }
			remove { OnCancelled -= value; }
		}

		internal string OnApplicationStatusChangeMethodName
		{
			get { return Name; }
		}
	}
}
