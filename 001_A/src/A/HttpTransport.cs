using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Pelvedor;
using A;

namespace A
{
	/// <summary>
	/// Http transport.
	/// </summary>
	internal sealed class HttpTransport
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HttpTransport"/> class.
		/// </summary>
		public HttpTransport ()
		{
		}
		
		#region Methods

		/// <summary>
		/// Reads the requested URL line by line and collects the text of each line from its first "http://" onward
		/// </summary>
		public static List<string> GetUrls(string url)
		{

			var result = new List<string>();
			try
			{
				//let's get a stream
				using(Stream stream = new WebClient().OpenRead(url))
				{
					//read all lines from the html
					using(var streamReader = new StreamReader(stream))
					{
						string line;
						while((line = streamReader.ReadLine()) != null)
						{
							//clean-up
							line = line.Trim();
							if(line.IndexOf("http://")>=0)
							{
								line = line.Substring(line.IndexOf("http://"));
								if(!string.IsNullOrEmpty(line))
									result.Add(line);
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure is logged, and the links collected so far are returned instead of an
				// exception.
				Logger.Info(ex.ToString());
			}
			return result;

		}

		#endregion
	}
}
