/*
 * Declares shared contracts and constants: delegates for encoding requests and decoding responses,
 * interfaces for value lookup, scheduled tasks, image galleries, result delivery and dialogs, HTML
 * composite format strings, a map binding and three enums. MapPositionBinding is the only type
 * here with behaviour. It reads values through IValueSource instances and passes them to a map
 * view. The other declarations hold no state.
 */
namespace A {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Xml.Linq;
    using Pelvedor;
    using Pelvedor.Scripting;
    using Newtonsoft.Json.Linq;
#pragma warning disable



/// <summary>
/// Turns raw response bytes for the given request into a result, and also returns a byte array
/// through the out parameter compressed.
/// </summary>
internal delegate TResult ResponseDecoder<TRequest, TResult>(byte[] input, TPK<TRequest> request, out byte[] compressed);

internal delegate byte[] RequestEncoder<TInput>(TInput input);



internal interface IValueSource
{
	object GetValue(object source);
}


internal interface IScheduledTaskManager
{
	bool IsEnabled
	{
		get;
		set;
	}
	string Name
	{
		get;
		set;
	}
	/// <summary>
	/// Returns a Guid that Cancel, Execute and Remove accept. The next overload lets the caller
	/// choose that id. repeat defaults to VZR.R.
	/// </summary>
	Guid Schedule(string name,DateTime time,string message,DJR data,VZR repeat = VZR.R);
	Guid Schedule(Guid id,string name,DateTime time,string message,DJR data,VZR repeat = VZR.R);
	void Cancel(Guid id);
	void Cancel(string name);
	void RegisterLibrary(Type libraryType);
	void RegisterLibrary<TLibrary>() where TLibrary:ICommandMethodLibrary;
	bool Execute(Guid id);
	System.Threading.Tasks.Task<bool> ExecuteAsync(Guid id);
	bool Remove(Guid id);
	System.Threading.Tasks.Task<bool> RemoveAsync(Guid id);
	bool ExecuteAll();
	System.Threading.Tasks.Task<bool> ExecuteAllAsync();
	bool RemoveAll();
	System.Threading.Tasks.Task<bool> RemoveAllAsync();
}

[ESK(AllMembers = true)]
internal interface IImageGallery<TImage> where TImage: IGalleryImage
{
	System.Collections.Generic.List<TImage> Images
	{
		get;
		
	}
	void Reload();
	event SUR ImageSelected;
	event KUR Closed;
}



internal interface IResultReceiver<TResult> {
	void Receive(TResult result);
}

internal static class EmbeddedResources
{
	internal static class Html
	{
		/// <summary>
		/// Composite format string: {0} is placed inside the head and {1} inside the body div. In
		/// the sibling templates, doubled braces produce single literal braces.
		/// </summary>
		internal const string ViewportPage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><meta name=\"viewport\" content=\"target-densitydpi=device-dpi, width=device-width\" />{0}</head><body><div id=\"divid\">{1}</div></body></html>";
		internal const string FluidImagePage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
		/// <summary>
		/// Same as FluidImagePage, except that images are capped at 298px instead of 98% of the
		/// width.
		/// </summary>
		internal const string FixedImagePage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
		/// <summary>
		/// {0} is the text colour, {1} the link colour, {2} extra declarations for body, p, div and
		/// a, {3} extra declarations for b and strong, and {4} for h1.
		/// </summary>
		internal const string Style = "<style type='text/css'> body {{ word-wrap: break-word; color: {0}; margin: 0; padding:0; {2} }} p {{ color: {0}; {2} }} div {{ color: {0}; {2} }} a {{text-decoration: none; color: {1}; {2} }} h1{{ font-weight:normal; {4} }}  b{{ font-weight:bold; {3} }}  strong{{ font-weight:bold; {3} }}  </style>";
		/// <summary>
		/// {0} is the body text colour, {1} the link colour and {2} the body content. {3} follows
		/// the img border declaration.
		/// </summary>
		internal const string PaddedPage = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body style=\"padding:10px; color:{0}; margin:0px;  font-size:14px;\"><div id=\"divid\">{2}</div><style type=\"text/css\">a {{ text-decoration: none; color:{1}; }} img{{max-width:298px; margin-top:5px; margin-bottom:5px; border:1px solid:{3};}} </style></body></html>";
	}
	internal static class Fields
	{
		internal const string ImageUrl = "image_url";
	}
	internal static class Albums
	{
		internal const string Album = "album";
	}
	internal static class Styles
	{
		internal const string SimpleBackground = "SimpleBackgroundStyling";
	}
}


internal interface IDialogService
{
	void CloseAll();
	void Close(object view);
	void Close(object view,Action completed);
	void ShowChoice(string title,string description,string[] alternatives,Action<System.Int32> completionHandler = null,bool vertical = false);
	void ShowModal(WQK view);
	void ShowModal(WQK view,Pelvedor.Services.ModalViewOptions options);
	void ShowModal(object view);
	void ShowModal(object view,Pelvedor.Services.ModalViewOptions options);
}

/// <summary>
/// Binds one or two value sources to a map view, giving either an address or a latitude and
/// longitude pair. gbj holds the second source, which supplies the longitude.
/// </summary>
internal sealed class MapPositionBinding : TIR
{
	public MapPositionBinding(ControlProxy proxy,IValueSource valueSource,IValueSource secondValueSource):base(proxy,valueSource)
	{
		gbj = secondValueSource;
	}
	public MapPositionBinding(ControlProxy proxy,IValueSource valueSource):base(proxy,valueSource)
	{}
	public override void I(object source)
	{}
	/// <summary>
	/// Does nothing unless the view is a PU. When map.bah equals PU.LU.I, the first source is
	/// converted with ORR.jvc and passed to NE only if it is non-empty. Otherwise, both sources are
	/// converted with ORR.jvi, latitude from the first and longitude from the second. JE is called
	/// only when both values are non-null.
	/// </summary>
	public override void R(object source)
	{
		PU map = T.View as PU;
		if(map != null)
		{
			if(map.bah == PU.LU.I)
			{
				string address = ORR.jvc(gbg.GetValue(source));
				if(!string.IsNullOrEmpty(address))
				{
					map.NE(address);
				}
			}
			else
			{
				double? latitude = ORR.jvi(gbg.GetValue(source));
				double? longitude = ORR.jvi(gbj.GetValue(source));
				if(latitude != null)
				{
					if(longitude != null)
					{
						map.JE(latitude.Value,longitude.Value);
					}
				}
			}
		}
	}
}




/// <summary>
/// Each member has an explicit integer value, so reordering the members does not change their
/// numbers.
/// </summary>
internal enum ShareType
{
	Public = 0,
	Users = 1,
	AllExceptRecipient = 2,
	RecipientOnly = 3,
	EmailAttachment = 4,
	SelectedUsers = 5
}

internal enum CacheType
{
	None = 0,
	ProjectDefault = 1,
	General = 2
}

internal enum LinkTarget
{
	ExternalBrowser = 0,
	InApp = 1
}

#pragma warning restore
}
