/*
 * Loads tabular and photo data for list views and wraps the results as CMSListContent items. IPI
 * runs a command through its NPI client and picks one table from the returned DataSet. It merges
 * that table into a table cached on disk, saves the result when anything changed, and raises
 * started, loaded and failed events. HPI puts an authenticator's token into a request URL before
 * loading. IXI and QXI build paged or cached photo sources from application settings. RXI adds an
 * optional group to a list item, and WXI reads image and caption fields from an XML element.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Pelvedor;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace A
{
	internal sealed class IPI:A.WJI
	{
		/// <summary>
		/// Both public constructors chain here, so every instance has storage, a configured client,
		/// refresh enabled and a 30-minute staleness window before any arguments are stored.
		/// </summary>
		private  IPI()
		{
			storage=Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
			client=new NPI(WEB.U(494415),typeof(ECU));
			client.ari(Pelvedor.IoC.ServiceLocator.Default.Resolve<CHU>());
			CanRefresh=true;
			Timeout=TimeSpan.FromMinutes(30.0);
		}
		private readonly VQI storage;
		private NPI client;
		/// <summary>
		/// Created on first read of cy_; when it holds column names, LoadData merges rows by those
		/// keys.
		/// </summary>
		private List<string> mergeKeys;
		public IPI(Func<string> getCommand,string tableName,string fileName):this(getCommand,tableName,fileName,false)
		{
		}
		/// <summary>
		/// With skipMerge true, LoadData writes over the cached table with the fetched one instead
		/// of merging them.
		/// </summary>
		public IPI(Func<string> getCommand,string tableName,string fileName,bool skipMerge):this()
		{
			BHI.N(WEB.U(494450),getCommand);
			GetCommand=getCommand;
			TableName=tableName;
			FileName=fileName;
			SkipMerge=skipMerge;
		}
		private IFI loadedHandlers;
		private IAI failedHandlers;
		private Action lxuHandlers;
		private Action startedHandlers;
		private bool canRefresh;
		public bool CanRefresh
		{
			get{return canRefresh;}
			set{canRefresh=value;}
		}
		/// <summary>
		/// Gives the cached file's last write time, or DateTime.MinValue when DRI.amn reports no
		/// cached file, so a missing cache always counts as stale in AY.
		/// </summary>
		public DateTime SKI
		{
			get
			{
				if(DRI.amn(storage.XU,FileName))
				{
					DateTime lastWrite=DateTime.MinValue;
					// lastWrite keeps MinValue if the delegate passed to DRI.T never assigns it.
					DRI.T(()=>lastWrite=File.GetLastWriteTime(Path.Combine(storage.XU.CacheFolder,FileName)));
					return lastWrite;
				}
				return DateTime.MinValue;
			}
		}
		private object dataObject;
		public object DataObject
		{
			get{return dataObject;}
			set{dataObject=value;}
		}
		/// <summary>
		/// Fills DataObject from the disk cache first and raises loaded at once, then hands
		/// LoadData to AJI.MitaDex.BI when there is still no data, force is set, or the cache is
		/// too old. Example: cache written 40 minutes ago with the 30-minute Timeout gives an age
		/// of 40 ≥ 30, so a reload is scheduled; at 10 minutes it is not.
		/// </summary>
		public void AY(bool force=false)
		{
			if(GetCommand==null)
			{
				ZWI.C(WEB.U(494089));
				return;
			}
			if(DataObject==null)
			{
				System.Data.DataTable cached=LoadCachedTable();
				if(cached!=null)
				{
					DataObject=OII.NU<CMSListContent>(cached,WEB.U(252234));
					RaiseLoaded();
				}
			}
			if(DataObject==null||force||DateTime.Now-SKI>=Timeout)
			{
				AJI.MitaDex.BI(LoadData,null,null,1,0);
			}
		}
		private string fileName;
		internal string FileName
		{
			get{return fileName;}
			set{fileName=value;}
		}
		private Func<string> getCommand;
		internal Func<string> GetCommand
		{
			get{return getCommand;}
			private set{getCommand=value;}
		}
		private string tableName;
		internal string TableName
		{
			get{return tableName;}
			private set{tableName=value;}
		}
		private bool skipMerge;
		internal bool SkipMerge
		{
			get{return skipMerge;}
			private set{skipMerge=value;}
		}
		private Action<IPI,DataSet> preProcessDataSetHandler;
		internal Action<IPI,DataSet> PreProcessDataSetHandler
		{
			get{return preProcessDataSetHandler;}
			set{preProcessDataSetHandler=value;}
		}
		private Action<IPI,DataSet> postProcessDataSetHandler;
		internal Action<IPI,DataSet> PostProcessDataSetHandler
		{
			get{return postProcessDataSetHandler;}
			set{postProcessDataSetHandler=value;}
		}
		/// <summary>
		/// Created lazily, so callers can add merge keys without null checks.
		/// </summary>
		internal List<string> cy_
		{
			get
			{
				return mergeKeys?? (mergeKeys=new List<string>());
			}
		}
		private TimeSpan timeout;
		internal TimeSpan Timeout
		{
			get{return timeout;}
			set{timeout=value;}
		}
		/// <summary>
		/// Raises started, runs the command, then selects a table, merges it into the cache, saves,
		/// rebuilds DataObject, and raises loaded. A null or non-DataSet result raises failed.
		/// </summary>
		private void LoadData(ProgressCallback progress,object state)
		{
			RaiseStarted();
			bool resultFlag;
			object result=client.VU(GetCommand(),out resultFlag);
			if(result!=null)
			{
				DataSet dataSet=result as DataSet;
				if(dataSet!=null)
				{
					Action<IPI,DataSet> preProcess=PreProcessDataSetHandler;
					if(preProcess!=null)
						preProcess(this,dataSet);
					DataTable source=null;
					IList<string> tableNames;
					// A named table must exist in the DataSet. With no name, the first table whose
					// lower-cased name starts with a fixed prefix is used, and failed is raised if
					// none match.
					if(!string.IsNullOrWhiteSpace(TableName))
					{
						if(!dataSet.Tables.Contains(TableName))
						{
							RaiseFailed(null);
							ZWI.C(WEB.U(494219),TableName);
							return;
						}
						source=dataSet.Tables[TableName];
					}
					else
					{
						tableNames=(from table in dataSet.Tables.Cast<DataTable>() where table.TableName.ToLower().StartsWith(WEB.U(255033)) select table.TableName).ToList();
						if(tableNames.Count==0)
						{
							RaiseFailed(null);
							return;
						}
						source=dataSet.Tables[tableNames.FirstOrDefault()];
					}
					// The change count decides both whether the table is saved and whether
					// DataObject is rebuilt.
					int changes=0;
					DataTable target=LoadCachedTable();
					// With no cached table or with SkipMerge set, the fetched table is used as is
					// and counted as one change, so it is always saved.
					if(target==null||SkipMerge)
					{
						target=source;
						changes=1;
					}
					else
					{
						// Columns new in the fetched table are added to the cached one before
						// merging. Columns the source no longer has stay in the target.
						foreach(DataColumn column in source.Columns.Cast<DataColumn>())
						{
							if(!target.Columns.Contains(column.ColumnName))
							{
								ZWI.NU(WEB.U(494336),column.ColumnName);
								target.Columns.Add(column.ColumnName,column.DataType);
							}
						}
						// Merge rule: key columns if any are set, otherwise a merge on "Time" when
						// both tables have it, otherwise full replacement.
						if(cy_.Count>0)
						{
							changes=OII.IU(target,source,mergeKeys.ToArray());
						}
						else
						{
							if(target.Columns.Contains("Time")&&source.Columns.Contains("Time"))
							{
								changes=OII.UU(target,source);
							}
							else
							{
								target=source;
								changes=1;
							}
						}
					}
					if(changes>0)
					{
						AJI.MitaDex.BI(target,FileName,CVI.D.Y,storage.XU);
					}
					// DataObject is rebuilt when nothing changed but it is still null, so a first
					// load with an unchanged cache still yields items.
					if(changes>0||DataObject==null)
					{
						DataObject=OII.NU<CMSListContent>(target,WEB.U(252234));
					}
					// The post-process handler runs after DataObject is updated and before loaded
					// is raised.
					Action<IPI,DataSet> postProcess=PostProcessDataSetHandler;
					if(postProcess!=null)
						postProcess(this,dataSet);
					RaiseLoaded();
					return;
				}
			}
			RaiseFailed(null);
		}
		/// <summary>
		/// Each raise copies the delegate field into a local, so a concurrent unsubscribe cannot
		/// turn it null between the check and the call.
		/// </summary>
		private void RaiseFailed(object error)
		{
			IAI handler=failedHandlers;
			if(handler!=null)
				handler(error);
		}
		private void RaiseStarted()
		{
			Action handler=startedHandlers;
			if(handler!=null)
				handler();
		}
		private void RaiseLoaded()
		{
			IFI handler=loadedHandlers;
			if(handler!=null)
				handler();
		}
		/// <summary>
		/// Subscribe and unsubscribe use a compare-exchange loop: if another thread changed the
		/// field between the read and the exchange, the combine or remove is retried on the new
		/// value.
		/// </summary>
		public event IFI BXU
		{
			add
			{
				IFI expected;
				IFI current=loadedHandlers;
				do
				{
					expected=current;
					IFI combined=(IFI)Delegate.Combine(expected,value);
					current=Interlocked.CompareExchange(ref loadedHandlers,combined,expected);
				}while((current!=expected));
			}
			remove
			{
				IFI expected;
				IFI current=loadedHandlers;
				do
				{
					expected=current;
					IFI remaining=(IFI)Delegate.Remove(expected,value);
					current=Interlocked.CompareExchange(ref loadedHandlers,remaining,expected);
				}while((current!=expected));
			}
		}
		public event IAI RXU
		{
			add
			{
				IAI expected;
				IAI current=failedHandlers;
				do
				{
					expected=current;
					IAI combined=(IAI)Delegate.Combine(expected,value);
					current=Interlocked.CompareExchange(ref failedHandlers,combined,expected);
				}while((current!=expected));
			}
			remove
			{
				IAI expected;
				IAI current=failedHandlers;
				do
				{
					expected=current;
					IAI remaining=(IAI)Delegate.Remove(expected,value);
					current=Interlocked.CompareExchange(ref failedHandlers,remaining,expected);
				}while((current!=expected));
			}
		}
		public event Action QXU
		{
			add
			{
				Action expected;
				Action current=startedHandlers;
				do
				{
					expected=current;
					Action combined=(Action)Delegate.Combine(expected,value);
					current=Interlocked.CompareExchange(ref startedHandlers,combined,expected);
				}while((current!=expected));
			}
			remove
			{
				Action expected;
				Action current=startedHandlers;
				do
				{
					expected=current;
					Action remaining=(Action)Delegate.Remove(expected,value);
					current=Interlocked.CompareExchange(ref startedHandlers,remaining,expected);
				}while((current!=expected));
			}
		}
		public event Action LXU
		{
			add
			{
				Action expected;
				Action current=lxuHandlers;
				do
				{
					expected=current;
					Action combined=(Action)Delegate.Combine(expected,value);
					current=Interlocked.CompareExchange(ref lxuHandlers,combined,expected);
				}while((current!=expected));
			}
			remove
			{
				Action expected;
				Action current=lxuHandlers;
				do
				{
					expected=current;
					Action remaining=(Action)Delegate.Remove(expected,value);
					current=Interlocked.CompareExchange(ref lxuHandlers,remaining,expected);
				}while((current!=expected));
			}
		}
		/// <summary>
		/// Returns null when DRI.amn reports no cached file; AY and LoadData both treat null as no
		/// cache.
		/// </summary>
		private System.Data.DataTable LoadCachedTable()
		{
			if(DRI.amn(storage.XU,FileName))
			{
				DataTable table=AJI.MitaDex.BI(FileName,CVI.D.Y,storage.XU);
				return table;
			}
			return null;
		}
		private NetworkRequest request;
		[Obsolete("The network request will be ignored and is here because of legacy code",true)]
		public NetworkRequest Request
		{
			get{return request;}
			set{request=value;}
		}
		/// <summary>
		/// Succeeds only when N is exactly CMSListContent and DataObject implements
		/// IList&lt;CMSListContent&gt;; otherwise items is null.
		/// </summary>
		public bool PKI<N>(out IList<N> items)
		{
			if(typeof(N).Equals(typeof(CMSListContent)))
			{
				items=DataObject as IList<N>;
				return items!=null;
			}
			items=null;
			return false;
		}
	}
}
namespace A
{
	/// <summary>
	/// Loads through the base request only after the authenticator can supply a token for the URL.
	/// </summary>
	internal sealed class HPI<U>:A.TFI<U,string>
	{
		public HPI(NetworkRequest request,UrlCache<string,string> source,EIU authenticator):base(request,source,null,null,null)
		{
			this.authenticator=authenticator;
		}
		private EIU authenticator;
		/// <summary>
		/// Replaces a placeholder in the URL with authenticator.J. Once replaced, the placeholder
		/// is gone, so later calls leave the URL unchanged.
		/// </summary>
		private void ReplaceToken()
		{
			Request.Url=Request.Url.Replace(WEB.U(497445),authenticator.J);
		}
		/// <summary>
		/// If authenticator.T already holds, it loads at once. Otherwise, when not forced, cached
		/// data is loaded, or CKI is called when there is none. Then it asks the authenticator and
		/// loads again, or reports the error, from the callback.
		/// </summary>
		public override void AY(bool force=false)
		{
			if(authenticator.T)
			{
				ReplaceToken();
				base.AY(force);
				return;
			}
			if(!force)
			{
				if(Cache.DataAge(Request)>DateTime.MinValue)
				{
					base.AY(force);
				}
				else
				{
					CKI();
				}
			}
			authenticator.T((success,error)=>
			{
				if(success)
				{
					ReplaceToken();
					LoadBase(force);
				}
				else
				{
					UZI(error,Request);
				}
			}
			);
		}
		private void LoadBase(bool force)
		{
			base.AY(force);
		}
		/// <summary>
		/// Only for URLs whose placeholder was already replaced: it logs the message EIU.T extracts
		/// and calls authenticator.J() when authenticator.O accepts the error.
		/// </summary>
		protected override void UZI(object error,LHU request)
		{
			base.UZI(error,request);
			if(request!=null)
			{
				if(!request.Url.Contains(WEB.U(497445)))
				{
					string message;
					if(EIU.T(error,out message))
					{
						ZWI.IU(WEB.U(497474)+message);
					}
					if(authenticator.O(error))
					{
						authenticator.J();
					}
				}
			}
		}
	}
}
namespace A
{
	[RCU("Foto2",3,"facebook")]
	[RCU("FotoFacebookAlbumDataSource",3,"Facebook")]
	[PNU(AllMembers=true)]
	internal sealed class IXI:GIU<WJI>
	{
		private const int PageLimit=40;
		/// <summary>
		/// An empty AlbumId gives an empty string instead of null.
		/// </summary>
		protected override string YVI(ApplicationItem settings)
		{
			return settings["AlbumId"]??string.Empty;
		}
		private string BuildAlbumUrl(ApplicationItem settings)
		{
			return NXI.TZI.TZI(settings["AlbumId"]+WEB.U(498571),false);
		}
		/// <summary>
		/// Returns null without an AlbumId. Otherwise it builds an HPI request keyed by the URL's
		/// hash code and wires the parse and paging callbacks.
		/// </summary>
		protected override WJI TVI(ApplicationItem settings)
		{
			if(string.IsNullOrEmpty(settings["AlbumId"]))
			{
				return null;
			}
			string url=BuildAlbumUrl(settings);
			HPI<FacebookModel.RootObject<FacebookModel.Photo>> request=new HPI<FacebookModel.RootObject<FacebookModel.Photo>>(new NetworkRequest(url,url.GetHashCode().ToString(),WEB.U(498779),null,null),NXI.TZI.RX,NXI.TZI);
			request.ParseDataAsListHandler=ParsePhotos;
			request.HasNextPage=HasMorePhotos;
			request.GetNextPage=NextPageRequest;
			return request;
		}
		private static object ParsePhotos(Type type,FacebookModel.RootObject<FacebookModel.Photo> page)
		{
			if(page!=null)
				return page.data.Select(ToCmsItem).ToList();
			return null;
		}
		/// <summary>
		/// True only when the page has paging with a non-empty next link; NextPageRequest reads
		/// that link without its own null checks.
		/// </summary>
		private static bool HasMorePhotos(FacebookModel.RootObject<FacebookModel.Photo> page,NetworkRequest request)
		{
			if(page!=null)
			{
				if(page.paging!=null)
				{
					return!string.IsNullOrEmpty(page.paging.next);
				}
			}
			return false;
		}
		private static NetworkRequest NextPageRequest(FacebookModel.RootObject<FacebookModel.Photo> page,NetworkRequest request)
		{
			return request.J(page.paging.next);
		}
		private static CMSListContent ToCmsItem(FacebookModel.Photo photo)
		{
			return photo.ToCmsItem();
		}
	}
}
namespace A
{
	[PNU(AllMembers=true)]
	internal sealed class RXI:CMSListContent
	{
		public RXI(CMSListContent item):base(item)
		{
		}
		private  CMSListContent group;
		/// <summary>
		/// Gives the assigned group's name, or the item's own Category until RV assigns a group.
		/// </summary>
		public string BV
		{
			get
			{
				if(group!=null)
				{
					return group.Name;
				}
				return Category;
			}
		}
		public CMSListContent Group
		{
			get
			{
				return group;
			}
		}
		public void RV(CMSListContent item)
		{
			group=item;
		}
	}
}
namespace A
{
	[RCU("Foto",2,"Picasa")]
	[PNU(AllMembers=true)]
	internal sealed class QXI:GIU<AXI>
	{
		/// <summary>
		/// Creates the shared cache once per type: a URL template with three format slots,
		/// responses read whole as strings, and a one-hour lifetime.
		/// </summary>
		static  QXI()
		{
			RX=new UrlCache<string,string>(25,"https://picasaweb.google.com/data/feed/api/user/{0}/album/{1}?alt=json&{2}","",(stream=>
			{
				using(var reader=new StreamReader(stream))
					return reader.ReadToEnd();
			}
			),new TimeSpan(1,0,0),8,null);
		}
		protected override string YVI(ApplicationItem settings)
		{
			// The key joins three settings values. TVI passes the same keys to AXI in a different
			// order.
			return string.Format("user/{0}/album/{1}/?kind=photo&imgmax=d&thumbsize=100#{2}",settings[WEB.U(135650)],settings[WEB.U(499408)],settings[WEB.U(221602)]);
		}
		protected override AXI TVI(ApplicationItem settings)
		{
			return new AXI(settings[WEB.U(135650)],settings[WEB.U(221602)],settings[WEB.U(499408)]);
		}
		internal static UrlCache<string,string> RX;
	}
}
namespace A
{
	[PNU(AllMembers=true)]
	internal sealed class WXI:A.OXI
	{
		/// <summary>
		/// Each instance gets a new GUID. Plain string names in Element and Attribute match only
		/// nodes with no namespace. An exception is logged, and the fields already set are kept.
		/// </summary>
		public WXI(XElement element)
		{
			InternalGuid=Guid.NewGuid().ToString();
			try
			{
				Caption=WDI.Z(element,"title","",true);
				if(element.Element("content")!=null)
				{
					if(element.Element("content").Element("thumbnail")!=null)
					{
						if(element.Element("content").Element("thumbnail").Attribute("url")!=null)
						{
							ThumbUrl=element.Element("content").Element("thumbnail").Attribute("url").Value;
						}
					}
				}
				if(element.Element("content")!=null)
				{
					if(element.Element("content").Attribute("src")!=null)
					{
						ImageUrl=element.Element("content").Attribute("src").Value;
					}
				}
			}
			catch(Exception ex)
			{
				ZWI.H(ex);
			}
		}
		private string imageUrl;
		public string ImageUrl
		{
			get{return imageUrl;}
			set{imageUrl=value;}
		}
		private string thumbUrl;
		public string ThumbUrl
		{
			get{return thumbUrl;}
			set{thumbUrl=value;}
		}
		private string caption;
		public string Caption
		{
			get{return caption;}
			set{caption=value;}
		}
		private string internalGuid;
		public string InternalGuid
		{
			get{return internalGuid;}
			set{internalGuid=value;}
		}
	}
}
