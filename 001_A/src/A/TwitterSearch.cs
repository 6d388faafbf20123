/*
 * Runs a Twitter search through the caching Downloader and exposes the parsed result. The
 * constructor cleans the phrase and builds the request once. Load fetches under a key made from
 * the phrase's hash code, and Parse deserializes the JSON, stores it under the lock, clears the
 * loading flag and raises Loaded. Failures clear the flag and raise Failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;

using Pelvedor;

using Newtonsoft.Json;

namespace A
{
	[Preserve( AllMembers = true )]
	internal sealed class TwitterSearch : CachedSource<string>, ITwitterSearch
	{
		private TwitterHashObject _result;
		private readonly object _lock;
		private bool _isLoading;

		public TwitterSearch( string phrase, int resultsPerPage = 40 )
		{
			_lock = new object();
			// Removes one substring, trims commas from both ends, replaces another substring, then
			// URL-encodes the result for the query string.
			SearchPhrase = HttpUtility.UrlEncode( phrase.Replace( EncodedStrings.Get( 3159 ), string.Empty ).Trim( new char[] { ',' } ).Replace( EncodedStrings.Get( 4046 ), EncodedStrings.Get( 76077 ) ) );
			_isLoading = false;
			ResultsPerPage = resultsPerPage;
			BuildRequest();
		}

		private void BuildRequest()
		{
			OAuthTokens tokens = TwitterSettings.GetTokens();
			string url = string.Format( TwitterSettings.SearchUrl + EncodedStrings.Get( 75960 ), SearchPhrase, ResultsPerPage );
			TwitterWebRequestBuilder builder = new TwitterWebRequestBuilder( new Uri( url ), HTTPVerb.GET, tokens, "" );
			HttpWebRequest webRequest = builder.PrepareRequest();
			// Only the URL, a cache key built from the phrase hash, and the credentials and
			// headers of the signed request are kept.
			Request = new CacheRequest( url, SearchPhrase.GetHashCode().ToString() + EncodedStrings.Get( 75993 ), EncodedStrings.Get( 76004 ), webRequest.Credentials as NetworkCredential, webRequest.Headers );
		}

		public string SearchPhrase { get; private set; }

		public int ResultsPerPage { get; private set; }

		public CacheRequest Request { get; private set; }

		public TwitterHashObject Result
		{
			get
			{
				lock( _lock )
				{
					if( _result == null )
					{
						// Parse, running on this same thread, takes the same lock again, which
						// works because C# locks are reentrant.
						Load( false );
					}
				}
				lock( _lock )
				{
					return _result;
				}
			}
		}

		public List<TwitterSearchResult> GetResults()
		{
			return Result.Results.Cast<TwitterSearchResult>().ToList();
		}

		public event TwitterSearchLoadedHandler Loaded;

		public event TwitterSearchFailedHandler Failed;

		public void LoadAndWait()
		{
			Load( true );
			DateTime start = DateTime.Now;
			// Waits at least 600 ms, then checks every 50 ms until loading ends or 30 seconds have
			// passed since the start.
			Thread.Sleep( 600 );
			while( DateTime.Now < start.AddSeconds( 30 ) && _isLoading )
			{
				Thread.Sleep( 50 );
			}
		}

		public void Load( bool forceRefresh = false )
		{
			Tracer.Begin( EncodedStrings.Get( 76033 ), new object[] { forceRefresh } );
			_isLoading = true;
			Parse( Downloader.Instance.Fetch( SearchPhrase.GetHashCode().ToString(), Request, this, forceRefresh, OnFetchFailed ) );
		}

		private void Parse( string json )
		{
			// Null or empty JSON, or JSON that deserializes to null, leaves the stored result and
			// the loading flag as they were and raises no event.
			if( !string.IsNullOrEmpty( json ) )
			{
				TwitterHashObject result = JsonConvert.DeserializeObject<TwitterHashObject>( json );
				if( result != null )
				{
					lock( _lock )
					{
						_result = result;
					}
					_isLoading = false;
					if( Loaded != null )
					{
						Loaded( this );
					}
				}
			}
		}

		public void LoadCached( string key )
		{
			Tracer.Begin( EncodedStrings.Get( 76048 ), Array.Empty<object>() );
			_isLoading = false;
			Parse( Downloader.Instance.Fetch( key, OnCacheFailed ) );
		}

		private void OnFetchFailed( object sender, FetchError error )
		{
			_isLoading = false;
			if( Failed != null )
			{
				Failed( this, sender, error );
			}
		}

		private void OnCacheFailed( object sender )
		{
			if( Failed != null )
			{
				Failed( this, sender, null );
			}
		}
	}
}
