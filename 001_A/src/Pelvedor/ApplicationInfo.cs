using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// One app (drawing number) as the runtime knows it. The list of installed apps is stored with the
	/// XmlSerializer, which writes the public properties: what the app is and which version of it is
	/// here. The app's loaded definition (its items, tree, lists and web services) is kept in the
	/// internal members and filled by the application service when the app is loaded.
	/// </summary>
	public partial class ApplicationInfo
	{
		/// <summary>
		/// Stands for "no app". Callers compare against it and read its drawing number, so that is empty
		/// rather than null.
		/// </summary>
		internal static readonly ApplicationInfo Empty = new ApplicationInfo();

		private readonly CmsData cmsData = new CmsData();

		private readonly Dictionary<Type, object> dataConnectors = new Dictionary<Type, object>();

		public ApplicationInfo()
		{
			DrawingNo = string.Empty;
			// No user yet: an empty token, which the calls made without a user (CallWithoutUser) carry.
			ApplicationUser = Guid.Empty.ToString();
			Items = new List<ApplicationItem>();
			Webservices = new List<AMWebservice>();
			ServiceProviders = new List<ServiceProvider>();
			CustomBuildingBlocks = new List<ApplicationItem>();
			LockContentWidgets = new List<ApplicationItem>();
			DataTables = new List<AMDataTable>();
			DataFields = new List<AMDataField>();
		}

		#region Stored with the list of installed apps

		public Guid Id { get; set; }

		public string DrawingNo { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string Icon { get; set; }

		public string DefaultLanguage { get; set; }

		/// <summary>The token of the user account the app runs under.</summary>
		public string ApplicationUser { get; set; }

		public int Version { get; set; }

		public Guid DeploymentId { get; set; }

		/// <summary>The time stamps of the structure and the content that are here.</summary>
		public ulong StructureModified { get; set; }

		public ulong ContentModified { get; set; }

		/// <summary>The time stamps the server reported last; they differ from the ones here while an update is due.</summary>
		public ulong StructureModifiedNew { get; set; }

		public ulong ContentModifiedNew { get; set; }

		public bool UpdateAvailable { get; set; }

		public DateTime CreatedOn { get; set; }

		public DateTime LastStarted { get; set; }

		public DateTime LatestDeploymentDate { get; set; }

		public int AuthorizationLevel { get; set; }

		public int AppType { get; set; }

		public string AppTypeDescription { get; set; }

		public string AppSiteName { get; set; }

		public bool DisableAppSharing { get; set; }

		/// <summary>Server time minus local time, in ticks.</summary>
		public long TimeOffsetServer { get; set; }

		public bool HasNotification { get; set; }

		public bool IsAnalyticsEnabled { get; set; }

		public bool IsLoggingEnabled { get; set; }

		public int StatusCode { get; set; }

		public string Splashscreen { get; set; }

		public string TitleImage { get; set; }

		public bool ShowNavigationbar { get; set; }

		public bool ShowTitle { get; set; }

		public string SubTitle { get; set; }

		/// <summary>From the server's list of the designer's apps: a demo app, an app of this designer, a published app, last change.</summary>
		public bool IsDemo { get; set; }

		public bool IsOwner { get; set; }

		public string OwnerName { get; set; }

		public bool IsLive { get; set; }

		public DateTime ModifiedOn { get; set; }

		#endregion

		/// <summary>
		/// The time stamp of the app as a whole: the later of its structure and its content.
		/// </summary>
		internal ulong Ticket
		{
			get { return Math.Max(StructureModified, ContentModified); }
		}

		/// <summary>
		/// The app's own folder in the cache folder, named after its drawing number in upper case.
		/// </summary>
		internal string CacheFolder
		{
			get { return Path.Combine(SystemInfo.CacheFolder, (DrawingNo ?? string.Empty).ToUpperInvariant()); }
		}

		#region The loaded app

		[XmlIgnore]
		internal ApplicationUser ApplicationUserInstance { get; set; }

		/// <summary>Every item of the app, in the order of the definition.</summary>
		[XmlIgnore]
		internal List<ApplicationItem> Items { get; set; }

		/// <summary>The root of the item tree.</summary>
		[XmlIgnore]
		internal ApplicationItem VisualRoot { get; set; }

		/// <summary>The "Application" item that holds the app's settings.</summary>
		[XmlIgnore]
		internal ApplicationItem ApplicationWidget { get; set; }

		[XmlIgnore]
		internal ApplicationItem PushNotificationWidget { get; set; }

		[XmlIgnore]
		internal List<AMWebservice> Webservices { get; set; }

		[XmlIgnore]
		internal List<ServiceProvider> ServiceProviders { get; set; }

		[XmlIgnore]
		internal List<ApplicationItem> CustomBuildingBlocks { get; set; }

		[XmlIgnore]
		internal List<ApplicationItem> LockContentWidgets { get; set; }

		[XmlIgnore]
		internal List<AMDataTable> DataTables { get; set; }

		[XmlIgnore]
		internal List<AMDataField> DataFields { get; set; }

		[XmlIgnore]
		internal List<ImageMetaData> PelveDorImages { get; set; }

		/// <summary>The app's CMS lists by list id. Lock it while changing it.</summary>
		[XmlIgnore]
		internal CmsData CmsData
		{
			get { return cmsData; }
		}

		/// <summary>The image lists of the app (ImageLists table of its structure).</summary>
		[XmlIgnore]
		internal ImageList ImageList { get; set; }

		/// <summary>The actions shared by the app's screens, by name; made on first use (ActionList).</summary>
		[XmlIgnore]
		internal Dictionary<string, AMAction> Actions { get; set; }

		/// <summary>The app's "Checkout" item (the shopping cart), or null when it has none or is not loaded.</summary>
		internal ApplicationItem Checkout
		{
			get { return Items?.FirstOrDefault(item => item.Widget == "Checkout"); }
		}

		/// <summary>The app's customer card item ("KlantKaart"), or null when it has none or is not loaded.</summary>
		internal ApplicationItem LoyaltyCard
		{
			get { return Items?.FirstOrDefault(item => item.Widget == "KlantKaart"); }
		}

		/// <summary>The app's "AppInfo" item, or null when it has none.</summary>
		internal ApplicationItem AppInfo
		{
			get { return Items.FirstOrDefault(item => item.Widget == AppData.APP_INFO_WIDGET_NAME); }
		}

		/// <summary>The first "Menu" under the root: the screen the app opens with.</summary>
		internal ApplicationItem MainMenu
		{
			get
			{
				return VisualRoot == null || VisualRoot.Children == null ? null : VisualRoot.Children.FirstOrDefault(item => item.Widget == "Menu");
			}
		}

		#endregion

		#region Settings of the Application item

		internal bool IsUserRegistrationEnabled
		{
			get { return ApplicationSetting("AllowUserRegistration"); }
		}

		internal bool IsUserLoginEnabled
		{
			get { return ApplicationSetting("IsUserLoginEnabled"); }
		}

		internal bool IsUserLoginRequired
		{
			get { return ApplicationSetting("IsUserLoginRequired"); }
		}

		internal bool IsWhiteLabeled
		{
			get { return ApplicationSetting("IsWhitelabeled"); }
		}

		internal bool OpenEverythingInExternalBrowser
		{
			get { return ApplicationSetting("OpenAllUrlsInExternalBrowser"); }
		}

		/// <summary>Push messages by the user's location are on when the app's settings enable them (EnableGeoPush).</summary>
		internal bool IsGeoBasedPushNotificationEnabled
		{
			get { return ApplicationSetting("EnableGeoPush"); }
		}

		/// <summary>Chat is on when the app has a chat data source.</summary>
		internal bool IsChatEnabled
		{
			get { return Items.Any(item => item.Widget == "Chat"); }
		}

		private bool ApplicationSetting(string key)
		{
			bool value;
			return ApplicationWidget != null && bool.TryParse(ApplicationWidget[key], out value) && value;
		}

		#endregion

		internal ApplicationItem FindById(Guid id)
		{
			return Items.FirstOrDefault(item => item.Id == id);
		}

		/// <summary>
		/// Takes the item with the given id out of the app: out of Items and out of its parent's children.
		/// </summary>
		internal void RemoveById(Guid id)
		{
			var item = FindById(id);
			if (item == null)
				return;
			Items.Remove(item);
			if (item.Parent != null && item.Parent.Children != null)
				item.Parent.Children.Remove(item);
		}

		/// <summary>
		/// The id of the app's user (ApplicationUserInstance); empty when there is none.
		/// </summary>
		internal Guid UserId
		{
			get { return ApplicationUserInstance != null ? ApplicationUserInstance.Id : Guid.Empty; }
		}

		/// <summary>
		/// The item with the given variable name. Names can repeat (in copies of a custom block), so the
		/// one nearest to <paramref name="context"/> wins: first in its own subtree, then in the subtrees
		/// of its parents, and last anywhere in the app.
		/// </summary>
		internal ApplicationItem FindByVariableName(string name, ApplicationItem context = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			Func<ApplicationItem, bool> match = item => string.Equals(item.VariableName, name, StringComparison.OrdinalIgnoreCase);
			return FindFromCurrentItem(match, context) ?? Items.FirstOrDefault(match);
		}

		/// <summary>
		/// The item nearest to <paramref name="current"/> that matches: first in its own subtree, then in the
		/// subtrees of its parents. Null when none does.
		/// </summary>
		internal ApplicationItem FindFromCurrentItem(Func<ApplicationItem, bool> match, ApplicationItem current)
		{
			for (var scope = current; scope != null; scope = scope.Parent)
			{
				var found = FindInTree(scope, match);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}

		/// <summary>
		/// The item with the given id nearest to <paramref name="current"/>, where an item made on the device
		/// from a template also answers to the id of its template.
		/// </summary>
		internal ApplicationItem FindByIdInClient(Guid id, ApplicationItem current)
		{
			return FindFromCurrentItem(item => item.Id == id || item.ServerIdWithoutParent == id, current);
		}

		/// <summary>The first item of the subtree of <paramref name="root"/> (the root included) that matches.</summary>
		internal ApplicationItem FindInTree(ApplicationItem root, Func<ApplicationItem, bool> match)
		{
			return root == null ? null : root.GetChildren().FirstOrDefault(match);
		}

		/// <summary>
		/// The screen under the item on the view stack: its parent, but for an item of a custom block the
		/// item that shows the block.
		/// </summary>
		internal ApplicationItem FindParentOnViewStack(ApplicationItem item)
		{
			var parent = item.Parent;
			if (parent != null && CustomBuildingBlocks.Contains(parent))
			{
				return FindInTree(MainMenu, candidate => candidate.CustomBlockDefinition == parent) ?? parent;
			}

			return parent;
		}

		/// <summary>
		/// The item a "block://target" link leads to: the target is an item id, or else the caption or
		/// variable name of an active item; a custom block leads to the item that shows it.
		/// </summary>
		internal ApplicationItem FindByBlockUrl(string url)
		{
			if (string.IsNullOrEmpty(url) || !url.StartsWith("block://", StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}

			var target = url.Substring("block://".Length);
			var fragment = target.IndexOf('#');
			if (fragment >= 0)
			{
				target = target.Substring(0, fragment);
			}
			target = target.TrimEnd('/');

			Guid id;
			var block = Guid.TryParse(target, out id)
				? FindById(id)
				: Items.FirstOrDefault(item => item.IsActive && (string.Equals(item.Caption, target, StringComparison.OrdinalIgnoreCase) || string.Equals(item.VariableName, target, StringComparison.OrdinalIgnoreCase)));

			if (block != null && string.Equals(block.WidgetId, "5EA5524A-768F-4341-9AF1-B25AB42F68F0", StringComparison.OrdinalIgnoreCase))
			{
				block = Items.FirstOrDefault(item => item.CustomBlockDefinition == block);
			}

			return block;
		}

		/// <summary>
		/// The app's one instance of the given data connector type, made on first use and shared by all
		/// the items that use the connector; none for no type (a widget without a connector).
		/// </summary>
		internal object DataConnectorInstance(Type connectorType)
		{
			if (connectorType == null)
				return null;
			lock (dataConnectors)
			{
				object connector;
				if (!dataConnectors.TryGetValue(connectorType, out connector))
				{
					connector = Activator.CreateInstance(connectorType, true);
					dataConnectors.Add(connectorType, connector);
				}
				return connector;
			}
		}

		/// <summary>The CMS lists that belong to the given item (a widget or a web service).</summary>
		internal List<CMSList> GetCmsLists(Guid applicationItemId)
		{
			lock (cmsData)
			{
				return cmsData.Values.Where(list => list.ApplicationItemId == applicationItemId).ToList();
			}
		}

		/// <summary>Adds the list unless a list with its id is already there.</summary>
		internal void AddCmsList(CMSList list)
		{
			lock (cmsData)
			{
				if (!cmsData.ContainsKey(list.Id))
				{
					cmsData.Add(list.Id, list);
				}
			}
		}

		internal void AddOrReplaceCmsList(CMSList list)
		{
			lock (cmsData)
			{
				cmsData[list.Id] = list;
			}
		}

		internal AMWebservice GetWebserviceByName(string name, StringComparison comparison = StringComparison.Ordinal)
		{
			return Webservices.FirstOrDefault(webservice => string.Equals(webservice.Name, name, comparison));
		}

		internal AMWebservice GetWebserviceById(Guid id)
		{
			return Webservices.FirstOrDefault(webservice => webservice.Id == id);
		}

		/// <summary>
		/// Makes the app here count as older than any version on the server, so the next update check
		/// fetches it again.
		/// </summary>
		internal void Invalidate()
		{
			StructureModified = 0;
			ContentModified = 0;
		}

		internal ApplicationInfo ShallowCopy()
		{
			return (ApplicationInfo)MemberwiseClone();
		}

		/// <summary>
		/// Forgets the user the app was stored with (an app unpacked from the bundled resources carries
		/// the account of whoever built it).
		/// </summary>
		internal void ClearUserData()
		{
			ApplicationUser = Guid.Empty.ToString();
			ApplicationUserInstance = null;
		}
	}
}
