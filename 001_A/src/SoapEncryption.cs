/*
 * Acts as a SOAP stream filter: ChainStream swaps the transport stream for an in-memory buffer.
 * ProcessMessage encrypts that buffer into the transport after serialization and decrypts the
 * transport into it before deserialization. The key comes from the alternate URL registered under
 * the attribute's key, or from the message URL when none is registered, and an alternate of "NONE"
 * turns the filter off.
 */
using System;
using System.IO;
using System.Web.Services.Protocols;

	internal class SoapEncryption : SoapExtension
	{
		private string url = System.String.Empty;
		private Stream _transportStream;
		private MemoryStream _accessStream;

		public override Stream ChainStream ( Stream stream )
		{
			// With "NONE", the original stream is returned unchanged and _accessStream is never
			// created, and ProcessMessage returns early for the same value.
			if ( url == "NONE" )
			{
				Log.Trace ( "\n\n\t\tCrypto is OFF\n\n" );
				return stream;
			}
			_transportStream = stream;
			_accessStream = new MemoryStream ();
			return _accessStream;
		}

		public override object GetInitializer ( LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute )
		{
			return attribute;
		}
		public override object GetInitializer ( Type serviceType )
		{
			// A type-level initializer is a Type, so the cast in Initialize yields null, url stays
			// empty and message.Url supplies the key.
			return typeof ( SoapEncryption );
		}
		public override void Initialize ( object initializer )
		{
			var attribute = initializer as SoapEncryptionAttribute;
			if ( attribute != null )
			{
				url = attribute.AlternateUrl;
			}
		}

        public override void ProcessMessage ( SoapMessage message )
		{
			if ( url == "NONE" )
				return;
			switch ( message.Stage )
			{
				// Only AfterSerialize and BeforeDeserialize touch the streams; any stage outside
				// the four listed throws.
				case SoapMessageStage.BeforeSerialize:
					break;
				case SoapMessageStage.AfterSerialize:
					Encrypt ( message );
					break;
				case SoapMessageStage.BeforeDeserialize:
					Decrypt ( message );
					break;
				case SoapMessageStage.AfterDeserialize:
					break;
				default:
					throw new System.Exception ( "invalid stage" );
			}
		}

		private void Encrypt ( SoapMessage message )
		{
			// Rewinds past the body the serializer just wrote so that all of it is encrypted.
			_accessStream.Position = 0;
			if ( url != "NONE" )
				EncryptionHelper.Encrypt ( _accessStream, _transportStream, new Uri ( string.IsNullOrEmpty ( url ) ? message.Url : url ) );
			else
				Copy ( _accessStream, _transportStream );
			_accessStream.Position = 0;
		}
		private void Decrypt ( SoapMessage message )
		{
			using ( var workStream = new MemoryStream () )
			{
				_accessStream.Position = 0;
				Copy ( _transportStream, workStream );
				workStream.Position = 0;
				if ( url != "NONE" )
					try
					{
						// On any decryption failure the raw bytes are passed on: the partial
						// output is truncated and the transport bytes are copied in unchanged.
						EncryptionHelper.Decrypt ( workStream, _accessStream, new Uri ( string.IsNullOrEmpty ( url ) ? message.Url : url ) );
					} catch
					{
						workStream.Position = 0;
						_accessStream.SetLength ( 0 );
						Copy ( workStream, _accessStream );
					}
				else
					Copy ( workStream, _accessStream );
				_accessStream.Position = 0;
			}
		}

		private static void Copy ( Stream input, Stream output )
		{
			byte [] buffer = new byte [ 1024 << 5 ];
			int i = 0;
			while ( ( i = input.Read ( buffer, 0, buffer.Length ) ) > 0 )
				output.Write ( buffer, 0, i );
		}
	}

	[AttributeUsageAttribute ( AttributeTargets.All )]
    internal class SoapEncryptionAttribute : SoapExtensionAttribute
    {
		private string key = System.String.Empty;

		public SoapEncryptionAttribute () : this ( null ) { }
		public SoapEncryptionAttribute ( string url )
		{
			key = url;
		}

		public override Type ExtensionType
		{
			get { return typeof ( SoapEncryption ); }
		}
		public override int Priority
		{
			get;
			set;
		}

		public string AlternateUrl
		{
			// The value is looked up on every read, so later SetAlternate calls take effect; it is
			// null when the key is not registered.
			get { return EncryptionHelper.GetAlternateUrl ( key ); }
		}
    }
