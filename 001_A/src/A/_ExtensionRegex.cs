/*
 * Turns content sources into CMSListContent items and shapes them for display. It picks the child
 * widget type and post-processing path by widget id, and cuts descriptions to a one-line preview.
 * CommentProvider runs a comments view. GOB finds the content widget, then builds a GET provider
 * to list comments, a POST provider to add one and a DELETE provider to remove one by id. All
 * three point at ApiUrl plus "/api/Comments" and share the contentType, topicId and culture
 * parameters. Posting and deleting first need the signed-in user's credentials. Each completion
 * handler detaches itself and re-runs the GET provider, so the list reloads once per action.
 */
using Environment = System.Environment;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using System.Threading.Tasks;

namespace A
{
	internal static class Extension
	{
		/// <summary>
		/// A PCB yields its list and the exact RSS feed type yields its first non-empty channel.
		/// Any other type, including other RSS generic forms, returns null, so callers must handle
		/// null.
		/// </summary>
		internal static List<CMSListContent> GetItems(object source)
		{
			ILB.C("source", source);

			PCB retVal;

			if ((retVal = source as PCB) != null)
			{
				return retVal.ToList<CMSListContent>();
			}

			BaseRssFeed<BaseRssChannel<BaseRssItem>> feed;
			if ((feed = source as BaseRssFeed<BaseRssChannel<BaseRssItem>>) != null)
			{
				// feed is typed as the RSS type, so this call resolves to the private overload and
				// does not recurse.
				return GetItems(feed);
			}

			return null;
		}

		private static List<CMSListContent> GetItems(BaseRssFeed<BaseRssChannel<BaseRssItem>> source)
		{
			// Only the first channel with items is used, and later channels are ignored. No such
			// channel gives an empty list, not null.
			var channel = source.Channels.FirstOrDefault(HasItems);
			if (channel != null)
			{
				return channel.Items.Select(QueryChannelItem).ToList();
			}

			return new List<CMSListContent>();
		}

		internal static ApplicationItem PostProcessWidget(ApplicationItem widget)
		{
			// The id is upper-cased because the case labels are uppercase. These three ids get a
			// CLC child; any other id gets an RDC child.
			switch (widget.WidgetId.ToUpper())
			{
				case "4925DA53-C046-4C83-A2FD-52D00198050F":
				case "60D80E8F-25BC-4B49-B395-FCC94EB0E080":
				case "622E6833-5FE4-41FF-B898-06ACBCE4D974":
					return widget.CreateChild(widget.Caption, typeof(CLC), true, null, new KeyValuePair<string, string>[0]);
				default:
					return widget.CreateChild(widget.Caption, typeof(RDC), true, null, new KeyValuePair<string, string>[0]);
			}
		}

		internal static string PostProcessItem(CMSListContent item, ApplicationItem widget)
		{
			// Items of this widget, matched case-insensitively, always get an empty preview.
			if (widget.WidgetId.Equals(@"2711ebe8-4705-46bf-a8c4-f10e4421bc06", StringComparison.OrdinalIgnoreCase))
			{
				return string.Empty;
			}

			if (!string.IsNullOrEmpty(item.Description))
			{
				// "<br />" is dropped but "<br/>" becomes a line break, so only the second form
				// splits the preview.
				var unescapedHtml = QDB.Q(QDB.T((item.Description ?? string.Empty).Replace(@"<br />", string.Empty).Replace(@"<br/>", Environment.NewLine)));

				if (!string.IsNullOrEmpty(unescapedHtml))
				{
					int firstLineBreak = unescapedHtml.IndexOf(Environment.NewLine);
					int firstLineLength = firstLineBreak == -1 ? unescapedHtml.Length : firstLineBreak;

					unescapedHtml = unescapedHtml.Substring(0, Math.Min((firstLineBreak == -1 ? unescapedHtml.Length : firstLineBreak), 62));

					// A first line of 62 characters or fewer is returned whole. A longer first line
					// is trimmed back to a word boundary, or kept at its cut length if it has
					// no space.
					if (firstLineLength > 62)
					{
						// Example: an 80-character first line is cut to 62. If its last space is
						// at index 55, the result is those 55 characters plus " ...". A space at
						// index 0 leaves only " ...".
						return string.Format("{0}{1}", (unescapedHtml = unescapedHtml.Substring(0, (unescapedHtml.LastIndexOf(" ") != -1 ? unescapedHtml.LastIndexOf(" ") : Math.Min(62, unescapedHtml.Length)))), " ...");
					}

					return unescapedHtml;
				}

				else return string.Empty;
			}

			return string.Empty;
		}

		internal static string FormatDescription(string source)
		{
			// Carriage returns, line feeds and tabs all become line breaks, and a break is put
			// after "Post date:". Only the trimmed text before the first break is returned.
			// Example: "Hello\nWorld" gives "Hello".
			var unescapedHtml = QDB.Q(QDB.T((source ?? string.Empty).Replace(@"<br />", string.Empty)).Replace(@"<br/>", Environment.NewLine).Replace("\r", Environment.NewLine).Replace("\n", Environment.NewLine).Replace("\t", Environment.NewLine).Replace("Post date:", "Post date:" + Environment.NewLine)).Trim();

			if (!string.IsNullOrEmpty(unescapedHtml))
			{

				int firstLineBreak = unescapedHtml.IndexOf(Environment.NewLine);

				unescapedHtml = unescapedHtml.Substring(0, (firstLineBreak == -1 ? unescapedHtml.Length : firstLineBreak));
			}

			return unescapedHtml;
		}

		internal static void PostProcessView(ApplicationItem processed, ApplicationItem source, CMSListContent item)
		{
			// Only the first of the three CLC ids gets image-view processing. Every other id,
			// including the other two CLC ids, takes the list-stream path.
			switch (source.WidgetId.ToUpper())
			{
				case "4925DA53-C046-4C83-A2FD-52D00198050F":
					PostProcessCmsImageViewWidget(processed, source, item);
					return;
				default:
					PostProcessCmsListStreamWidget(processed, source, item);
					return;
			}
		}

		private static void PostProcessCmsImageViewWidget(ApplicationItem processed, ApplicationItem source, CMSListContent content)
		{
			// The old URL is removed before the new one is added, so the key holds only this
			// content's URL.
			if (processed.CustomProperties.AllKeys.Contains("URL"))
			{
				processed.CustomProperties.Remove("URL");
			}

			processed.Caption = content.Name;
			processed.CustomProperties.Add("URL", content.Url);

			processed[@"comment"] = YDB.C(source["text"], source["comment"]);
			processed.Arguments["FullWindow"] = true;
		}

		private static void PostProcessCmsListStreamWidget(ApplicationItem processed, ApplicationItem source, CMSListContent content)
		{
			if (processed.CustomProperties.AllKeys.Contains("ImageId"))
			{
				processed.CustomProperties.Remove("ImageId");
			}

			processed.CustomProperties.Add("ImageId", content.Id.ToString());

			processed[@"comment"] = YDB.C(source["text"], source["comment"]);
		}

		internal static string ExtractImageGuidFirst(CMSListContent item)
		{
			ILB.C("item", item);

			// Returns ImageId if set, else the item's "Uri" value when it is a string, else an
			// empty string.
			if (string.IsNullOrEmpty(item.ImageId))
			{
				var uri = item[@"Uri"] as string;
				if (uri != null)
				{
					return uri;
				}

				return string.Empty;
			}

			else return item.ImageId;
		}

		private static bool HasItems(BaseRssChannel<BaseRssItem> channel)
		{
			return channel.Items != null && channel.Items.Count > 0;
		}

		private static CMSListContent QueryChannelItem(BaseRssItem item)
		{
			return item.I(string.Empty);
		}
	}

	[JWC("Comments")]
	[JWC("CommentProvider")]
	internal sealed class CommentProvider : SGC
	{
		OFB pcbPublicationCommand;
		OFB cmsExecutable;
		OFB pcbStreamCommand;

		DWButton sendCommentButton;
		XS uiSeIndicatorsControl;

		public CommentProvider()
		{

		}

		public CommentProvider(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		/// <summary>
		/// Recomputed on every read. It first looks up the item whose Id matches the GUID in
		/// X_DataSourceReference. If that fails, it falls back to the first item matched by
		/// ContentWidgetMatch.
		/// </summary>
		ApplicationItem ContentWidget
		{
			get
			{
				Guid widgetInstanceId;
				if (Guid.TryParse(ApplicationItem["X_DataSourceReference"], out widgetInstanceId))
				{
					var widget = ESB.MitaDex.ZB.Items.FirstOrDefault(c => c.Id == widgetInstanceId);
					if (widget != null)
					{
						return widget;
					}
				}

				return ESB.MitaDex.ZB.Items.FirstOrDefault(ContentWidgetMatch);
			}
		}

		string NewContentApiUrl
		{
			get
			{
				return string.Concat(string.Format("{0}", ESB.MitaDex.ApiUrl), "/api/Comments");
			}
		}

		void FormatCaption(string state)
		{
			ESB.OSB.W.X(string.Empty, state, new string[] { UGB.Y["4FBF8C30-C7B4-4236-9A74-6F1229AF2C35"] }, null, false);
		}

		public override ApplicationItem ApplicationItem
		{
			get
			{
				return base.ApplicationItem;
			}
			// Each assigned item gets AutoScroll set to "False" and its scrollAttribute and Alert
			// cleared before the base stores it.
			set
			{
				value[@"AutoScroll"] = false.ToString();

				value[@"scrollAttribute"] = string.Empty;

				value[@"Alert"] = string.Empty;

				base.ApplicationItem = value;
			}
		}

		/// <summary>
		/// True only when the comment's CreatorId parses as a GUID equal to the signed-in user's
		/// AccountId. With no user or an unparsable id, the result is false.
		/// </summary>
		protected bool ContentItemControlRule(CMSListContent i)
		{
			var s = ESB.MitaDex.ZB.ApplicationUserInstance;
			if (s == null) return false;

			Guid userAccountId;
			if (!Guid.TryParse(PHB.amu(i["CreatorId"]), out userAccountId)) return false;

			if (object.Equals(s.AccountId, userAccountId)) return true;

			return false;
		}

		protected void deleteComment(CMSListContent i)
		{
			// Without credentials nothing is sent. Removing the handler before adding it keeps one
			// subscription across repeated deletes. ContentReloaded then detaches it and re-runs
			// the list query.
			if (this.AuthorizationHandler(pcbStreamCommand))
			{
				pcbStreamCommand.SetParameterValue(@"commentId", PHB.amu(i["commentId"]));
				pcbStreamCommand.DB -= this.ContentReloaded;
				pcbStreamCommand.DB += this.ContentReloaded;

				var d = pcbStreamCommand.Execute();
			}
		}

		void ComentDeleted(object sender, WRC e)
		{ 
		}

		void ContentReloaded(object sender, IRC e)
		{
			pcbStreamCommand.DB -= this.ContentReloaded;
			pcbStreamCommand.NB -= this.ComentDeleted;

			var c = cmsExecutable.Execute();
		}

		protected override bool KOB()
		{
			ApplicationItem[@"Alert"] = ZHB.aml(@"PostCommentMessage");
			return base.KOB();
		}

		protected override void GOB()
		{
			// The order matters. QNB is set before the providers are built because
			// ConfigureDataProvider reads it for the culture. The providers are built only when
			// ContentWidget exists, since ConfigureDataProvider reads its ContentType. The send
			// button is looked up after base.GOB.
			WFC = new Func<CMSListContent, bool>(ContentItemControlRule);
			LFC = new Action<CMSListContent>(deleteComment);

			PJB.CC(ContentWidget != null ? ContentWidget.ServerId.ToString() : string.Empty, new object[0]);

			base.QNB = UGB.Y[@"C2FDADB4-2A49-426C-A2DC-612ED35438BF"];
			if (ContentWidget != null)
			{
				this.HookUpContentReloadEvents();
				this.HookUpPublicationEvents();
				this.HookUpDeleteEvents();
			}

			else PJB.BC(@"CommentProvider is not assigned a 'CMS List Internal'", new object[0]);

			if (string.IsNullOrEmpty(ApplicationItem["text"]))
			{
				ApplicationItem["text"] = @"No Comments are avaialble for this topic";
			}

			base.GOB();

			if (this.IFC != null)
			{
				sendCommentButton = this.IFC.GC<DWButton>("amm");
				if (sendCommentButton != null)
				{
					sendCommentButton.TX += this.SendCommentCommand;
				}
			}
		}

		/// <summary>
		/// If there is no user or the AccountId is empty, authorization is started on a background
		/// task without waiting and the method returns false. The current action is dropped, so the
		/// user must retry. Success also needs a Tokens collection that holds the mapped token.
		/// </summary>
		bool AuthorizationHandler(out string credentialGuid, out string credentialValue)
		{
			credentialGuid = null;
			credentialValue = null;


			var s = ESB.MitaDex.ZB.ApplicationUserInstance;
			if (s == null || object.Equals(s.AccountId, Guid.Empty))
			{
				Task<bool> task = Task.Run<bool>(RequestAuthorization);

				return false;
			}

			if (object.Equals(s.AccountId, Guid.Empty))
			{
				return false;
			}

			credentialValue = s.AccountId.ToString();
			if (s.Tokens == null)
			{
				PJB.BC(@"Tokens collection is NULL", new object[0]);
				return false;
			}

			if (!s.Tokens.TryGetValue(@"5AE6A546-B16D-4ECD-9FD1-75BF8701EB32", out credentialGuid))
			{
				PJB.BC(@"Token Mapping failed", new object[0]);
				return false;
			}

			return true;
		}

		private bool AuthorizationHandler(OFB executable)
		{
			string credentialGuid;
			string credentialValue;

			// HeaderAccess takes the token and XAuth takes the account id string.
			if (AuthorizationHandler(out credentialGuid, out credentialValue))
			{
				// Set Credentials parameters
				executable.SetParameterValue(@"HeaderAccess", credentialGuid);
				executable.SetParameterValue(@"XAuth", credentialValue);
				return true;
			}

			return false;
		}

		void SendCommentCommand(object a, EventArgs e)
		{
			// An empty message shows the failure caption and sends nothing. The send button stays
			// disabled until a completion handler enables it again. NB leads to DataSubmitted,
			// which only re-enables the button. DB leads to CommentSubmittedCritical, which clears
			// the text, shows success and reloads the list.
			if (AuthorizationHandler(pcbPublicationCommand))
			{
				string postMessage = null;
				if (this.IFC.OC.ContainsKey("amcb"))
				{
					postMessage = this.IFC.OC["amcb"].Value;
				}

				if (string.IsNullOrEmpty(postMessage))
				{
					FormatCaption(UGB.Y[@"PostCommentFailed"]);
					return;
				}

				pcbPublicationCommand.SetParameterValue(@"commentText", postMessage);

				pcbPublicationCommand.NB -= this.CommentSubmitted;
				pcbPublicationCommand.NB += this.CommentSubmitted;

				pcbPublicationCommand.DB -= this.CommentPosted;
				pcbPublicationCommand.DB += this.CommentPosted;

				((this.IFC.OC["amm"] as ButtonProxy)).Enabled = false;

				var g = pcbPublicationCommand.Execute();
			}
		}

		void CommentSubmitted(object a, WRC e)
		{
			pcbPublicationCommand.NB -= this.CommentSubmitted;
			JO.WC(this.DataSubmitted);
		}

		void CommentPosted(object o, IRC b)
		{
			pcbPublicationCommand.DB -= this.CommentPosted;
			JO.WC(this.CommentSubmittedCritical);
		}

		void DataSubmitted()
		{
			((this.IFC.OC["amm"] as ButtonProxy)).Enabled = true;
		}

		void CommentSubmittedCritical()
		{
			this.IFC.OC["amcb"].Value = string.Empty;
			((this.IFC.OC["amm"] as ButtonProxy)).Enabled = true;

			FormatCaption(UGB.Y[@"PostCommentSucceeded"]);

			var z = cmsExecutable.Execute();
		}

		void ConfigureDataProvider(OFB executable)
		{
			// contentType comes from the content widget and topicId from this item's ServerId. The
			// culture is looked up from QNB by the item's Culture key. A missing key or a null QNB
			// sends an empty culture and logs it.
			executable.SetParameterValue(@"contentType", (CP.V)PHB.amt(ContentWidget[@"ContentType"]));
			executable.SetParameterValue(@"topicId", ApplicationItem.ServerId.ToString());

			string cultureKey = ApplicationItem[@"Culture"];
			if (((ME)this).QNB != null)
			{
				if (!string.IsNullOrEmpty(cultureKey))
				{
					executable.SetParameterValue(@"culture", ((ME)this).QNB.GetValue(cultureKey));
					return;
				}
			}

			executable.SetParameterValue(@"culture", string.Empty);
			PJB.BC(@"Culture could not be resolved", new object[0]);
		}

		///<summary>
		///	Wire up Events for Populating the view at 
		///	startup. In this case, the CmsExecutable Data 
		///	Provider is Used.
		///
		///</summary>
		protected void HookUpContentReloadEvents()
		{
			// The GET provider shares the base URL with the POST provider. DELETE adds
			// "/{commentId}", which deleteComment fills in per comment.
			cmsExecutable = OFB.ZM(ApplicationItem,
												ApplicationItem.Caption,
												NewContentApiUrl,
												@"CommentService",
												@"text/xml",
												PHB.amr(@"5AE6A546-B16D-4ECD-9FD1-75BF8701EB32"),
												CP.DataProviderMethod.GET);

			if (cmsExecutable == null) PJB.BC(@"CMS data provider has not be initialized ", new object[0]);
			else
			{
				ConfigureDataProvider(cmsExecutable);
			}
		}

		protected void HookUpPublicationEvents()
		{
			pcbPublicationCommand = OFB.ZM(@"AFCmsContentExecutable",
												NewContentApiUrl,
												@"CommentService",
												@"text/xml",
												CP.DataProviderMethod.POST);

			if (pcbPublicationCommand == null) PJB.BC(@"pcb data provider has not be initialized", new object[0]);
			else
			{
				ConfigureDataProvider(pcbPublicationCommand);
			}
		}

		protected void HookUpDeleteEvents()
		{
			pcbStreamCommand = OFB.ZM(@"DeleteComment",
												string.Concat(NewContentApiUrl, @"/{commentId}"),
												@"CommentService",
												@"text/xml",
												CP.DataProviderMethod.DELETE);

			if (pcbStreamCommand == null) PJB.BC(@"pcb data provider has not be initialized", new object[0]);
			else
			{
				ConfigureDataProvider(pcbStreamCommand);
			}
		}

		private static bool ContentWidgetMatch(ApplicationItem o)
		{
			// Guid.Parse throws FormatException when an item's WidgetId is not a GUID, which stops
			// the fallback search.
			return Guid.Equals(Guid.Parse(o.WidgetId), CP.XB.JZ);
		}

		private static bool RequestAuthorization()
		{
			return ESB.OSB.W.T(CP.AuthorizationLevel.Authorized, true);
		}
	}
}
