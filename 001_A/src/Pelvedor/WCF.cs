using System;
using System.Net;
using System.Collections.Generic;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Base interface for WCF implementations that are responsible for passing
	/// two-way communication to and from Pelvedor web services.
	/// </summary>
	/// <typeparam name="T">The datatype for members to be used to identify each operation</typeparam>
	interface WCF<T>
	{
		/// <summary>
		/// Gets or Sets the unique identifier.
		/// </summary>
		/// <value>The unqiue identifier.</value>
		T ID{ get; set; }

		/// <summary>
		/// Gets or sets the object where the result will be stored after the request is parsed.
		/// </summary>
		/// <value>The result object.</value>
		object Result { get; set; }

		/// <summary>
		/// Gets or sets the URL to which the request is sent.
		/// </summary>
		/// <value>The URL to which the request will be sent.</value>
		string URL { get; set; }

		/// <summary>
		/// Gets or sets the path at which the service will be saved.
		/// </summary>
		/// <value>The output path.</value>
		string OutputPath { get; set; }

		/// <summary>
		/// Gets or sets the path which will be attempted to be saved to should the request to the output path be unsuccessful.
		/// </summary>
		/// <value>The fall back output path to save to if the Output Path is unsuccessful.</value>
		string FallBackOutputPath { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the file should be encrypted before being saved to disk.
		/// </summary>
		/// <value><c>true</c> to encrypt the data before writing it to disk; otherwise, <c>false</c>.</value>
		bool SaveEncrypted { get; set; }

		/// <summary>
		/// Gets or sets the encryption token.
		/// </summary>
		/// <value>The encryption token.</value>
		string EncryptionToken { get; set; }

		/// <summary>
		/// Gets or sets event to be fired once the current event is completed, joining the two together.
		/// </summary>
		/// <value>The event to fire afterwards.</value>
		WCF<T> ContinueWith { get; set; }

		/// <summary>
		/// Gets or sets the arguments to be sent to the underlying service to be sent off.
		/// </summary>
		/// <value>The arguments to send off in the request.</value>
		Dictionary<string, object> Arguments { get; set; }

		/// <summary>
		/// Gets or sets the web header collection to be used when sending the request.
		/// </summary>
		/// <value>The web header collection.</value>
		WebHeaderCollection WebHeaderCollection { get; set; }

		/// <summary>
		/// Sends the request to the target URL.
		/// </summary>
		void Invoke();


		/// <summary>
		/// Fired when an exception is thrown during the Invoke.
		/// </summary>
		/// <param name="exception">The exception thrown during the Invoke</param>
		void Error(Exception exception);

		/// <summary>
		/// Determines whether the current wcf configuration can be stored in the storage as defined by storeAsFirstRequest.
		/// </summary>
		/// <returns><c>true</c> if this instance can be stored; otherwise, <c>false</c>.</returns>
		/// <param name="storeAsFirstRequest">If set to <c>true</c> check if the request can be stored in the storage as first request.</param>
		bool CanBeStored(string key, bool storeAsFirstRequest);

		/// <summary>
		/// Retrieves a generic property value.
		/// </summary>
		/// <returns>The property value.</returns>
		/// <param name="key">The property key to look for.</param>
		/// <param name="fallback">The fallback value to use if the property could not be found.</param>
		/// <typeparam name="G">The expected return property's Type.</typeparam>
		G GetPropertyValue<G>(string key, G fallback);
	}
}
