/*
 * Keeps a list of WQI items for one username and folder and fills it on demand. The first read of
 * WNI calls TF under syncRoot; TF fetches content through SKI.BQ.U with the Request built in the
 * constructor, and LoadItems parses that XML into NQI items, swaps the list in and raises JQJ.
 * Events from the request are passed on as IQJ.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Pelvedor;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	sealed class AQI : JQI<WQI>, UOJ<string>, QEI
	{
		/// <summary>
		/// Stays null until a load returns non-empty content, so WNI keeps retrying TF on each read
		/// until then.
		/// </summary>
		private List<WQI> items;
		private string username;
		private string folder;
		private PQJ request;
		private string password;
		private object syncRoot = new object();

		public event DDI JQJ;

		public event HDI IQJ;

		public string Username
		{
			get
			{
				return username;
			}
			private set
			{
				username = value;
			}
		}

		public string Folder
		{
			get
			{
				return folder;
			}
			private set
			{
				folder = value;
			}
		}

		public PQJ Request
		{
			get
			{
				return request;
			}
			set
			{
				request = value;
			}
		}

		public string NNI
		{
			get
			{
				return string.Format(UXG.I(500965), HttpUtility.HtmlAttributeEncode(Username), HttpUtility.HtmlAttributeEncode(Folder), UXG.I(501169));
			}
		}

		private string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		/// <summary>
		/// TF runs while syncRoot is held, and LoadItems locks syncRoot again; Monitor locks are
		/// re-entrant on the same thread, so this does not deadlock, but JQJ then fires while the
		/// lock is held.
		/// </summary>
		public List<WQI> WNI
		{
			get
			{
				lock (syncRoot)
				{
					if (items == null)
					{
						TF();
					}
				}
				lock (syncRoot)
				{
					return items;
				}
			}
		}

		public AQI()
		{
		}

		/// <summary>
		/// Username and Folder must be set before Request, because Request is built from NNI, which
		/// reads both of them.
		/// </summary>
		public AQI(string username, string password, string folder = "")
			: this()
		{
			Username = username;
			Password = password;
			Folder = folder;
			Request = new PQJ(NNI, NNI.GetHashCode().ToString() + UXG.I(212917), UXG.I(501187));
		}

		public void TF()
		{
			LoadItems(SKI.BQ.U(string.Format(UXG.I(137986), Username, Folder), Request, this, false, new GSJ(HandleRequestEvent)));
		}

		/// <summary>
		/// Empty or null content leaves the current list and its subscribers untouched; otherwise
		/// the whole list is replaced at once, never merged.
		/// </summary>
		private void LoadItems(string content)
		{
			if (!string.IsNullOrEmpty(content))
			{
				XElement xml = WKI.J(content);
				IEnumerable<XElement> elements = xml.Descendants(UXG.I(501176));
				List<WQI> value = new List<WQI>(elements.Select((XElement o) => CreateItem(o)));
				lock (syncRoot)
				{
					items = value;
				}
				if (JQJ != null)
				{
					JQJ();
				}
			}
		}

		/// <summary>
		/// Loads items from the given url instead of the username and folder, but goes through the
		/// same parse, swap and JQJ path.
		/// </summary>
		public void TAI(string url)
		{
			LoadItems(SKI.BQ.U(url));
		}

		private void HandleRequestEvent(object sender, QQJ e)
		{
			if (IQJ != null)
			{
				IQJ(sender);
			}
		}

		private static WQI CreateItem(XElement element)
		{
			return new NQI(element);
		}
	}
}
