using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace A
{
	/// <summary>
	/// The result, the raw output bytes and the exception are passed together; a handler has to
	/// check the exception itself to tell success from failure.
	/// </summary>
	internal delegate void CompletedHandler<T>(T result, byte[] output, Exception ex);

	internal interface IRequestHolder
	{
		BPJ Request { get; set; }
	}

	internal delegate TResult OutputParser<TId, TResult>(byte[] input, IRequestEntry<TId> request);

	internal enum ActivationState : int
	{
		Disabled = 0,
		Enabled = 1,
	}

	internal delegate IList<TItem> ItemsSelector<TSource, TItem>(TSource dataObject);

	internal delegate void AsyncStarter<T>(CompletedHandler<T> completedHandler);

	internal interface IListItem
	{
		Guid Id { get; }
		string Title { get; }
		string Image { get; }
		string Description { get; }
		DateTime? Date { get; }
		string Url { get; }
		string Subtitle { get; }
		Pelvedor.CMSListContent GetContent(string key);
	}

	internal interface IUnwireable
	{
		void DoUnwireEvents();
	}

	internal enum CompletionLevel : int
	{
		None = 0,
		Partial = 1,
		Full = 2,
	}

	internal delegate void SenderHandler(AGJ sender);

	internal interface IHandler<T>
	{
		void Handle(T item);
	}

	internal enum ScreenOrientationKind : int
	{
		Portrait = 0,
		Landscape = 1,
	}

	internal interface IRequestEntry<TId>
	{
		TId ID { get; set; }
		object Result { get; set; }
		string URL { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		IRequestEntry<TId> ContinueWith { get; set; }
		Dictionary<string, object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }
		void Complete();
		void Fail(Exception exception);
		bool GetBoolArgument(string key, bool defaultValue);
		T GetArgument<T>(string key, T defaultValue);
	}

	internal interface IDataSetSynchronizer
	{
		bool IsValid(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		bool IsUpToDate(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		void Update(Pelvedor.ApplicationInfo applicationInfo, Action onCompleted);
		void GetState(Pelvedor.ApplicationInfo applicationInfo, out VIJ state);
	}

	internal enum LogSeverity : int
	{
		Verbose = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Fatal = 5,
	}

	internal delegate void UnhandledExceptionCallback(object exceptionObject);

	internal enum SortOrder : int
	{
		/// <summary>
		/// The values are -1 and 1, so a comparison result can be multiplied by the order to flip
		/// it.
		/// </summary>
		Descending = -1,
		Ascending = 1,
	}

	internal interface IDependencyContainer
	{
		bool EnableDependencyInjection { get; set; }
		bool AreRegistered(params Type[] types);
		bool IsRegistered(Type type);
		bool IsRegistered(Type type, object key);
		bool CanResolve(Type type);
		bool CanResolve(Type type, object key);
		void Initialize();
		void Initialize(IEnumerable<Type> types);
		void RegisterInstance(Type type, object instance, object key);
		void RegisterInstance(Type type, object instance, object key, object scope);
		void RegisterInstance<T>(T instance, object key);
		void Register(Type serviceType, Type implementationType, object key, Pelvedor.IoC.RegistrationType registrationType, bool replace, object scope);
		void Register<TService, TImplementation>(object key, Pelvedor.IoC.RegistrationType registrationType) where TImplementation : TService;
		void Register<TService, TImplementation>(object key, Pelvedor.IoC.RegistrationType registrationType, bool replace) where TImplementation : TService;
		void Unregister(Type type);
		void Unregister(Type type, object key);
		object Resolve(Type type);
		object Resolve(Type type, object key);
		IEnumerable<object> ResolveAll(params Type[] types);
		T Resolve<T>();
		T Resolve<T>(object key);
	}

	internal delegate void AsyncOperation<T>(Action<T, Exception> onCompleted);

	internal delegate T InputConverter<T>(object input);

	internal interface ICursor<T>
	{
		/// <summary>
		/// Next and Previous take the item to move from instead of relying only on Current.
		/// </summary>
		T Next(T item);
		T Previous(T item);
		T Current { get; set; }
		int Count { get; }
		int Index { get; }
		void Reset();
	}

	internal interface IRecord
	{
		bool IsValid { get; }
		string Name { get; }
		int Width { get; }
		int Height { get; }
		string Type { get; }
		object GetValue(string key);
	}

	[KAJ(AllMembers = true)]
	internal interface IGallerySource<TImage> where TImage : IGalleryImage
	{
		List<TImage> Items { get; }
		void Refresh();
		event SCZ ItemsChanged;
		event PCZ ItemsFailed;
	}

	internal enum ContentKind : int
	{
		Text = 0,
		Image = 1,
		Video = 2,
		Audio = 3,
		Link = 4,
		Document = 5,
	}

	[KAJ(AllMembers = true)]
	internal interface IGalleryImage
	{
		string ImageUrl { get; set; }
		string ThumbUrl { get; set; }
		string Caption { get; set; }
		string InternalGuid { get; set; }
	}

	internal delegate byte[] InputSerializer<T>(T input);

	/// <summary>
	/// Gets the fallback result together with the request, so the value it returns can depend on
	/// the request's arguments.
	/// </summary>
	internal delegate TResult FallbackProvider<TId, TResult>(TResult fallback, IRequestEntry<TId> request);

	internal interface IRequestOwner<T>
	{
		IRequestEntry<T> RequestEntry { get; set; }
	}

	/// <summary>
	/// Binds three sources to a map control: latitude, longitude and an optional title.
	/// </summary>
	internal sealed class MapLocationBinding : AQZ
	{
		private readonly JDZ longitudeSource;
		private readonly JDZ titleSource;

		public MapLocationBinding(Pelvedor.Scripting.ControlProxy control, JDZ latitudeSource, JDZ longitudeSource, JDZ titleSource) : base(control, latitudeSource)
		{
			this.longitudeSource = longitudeSource;
			this.titleSource = titleSource;
		}

		/// <summary>
		/// This binding has no work for this direction; only J updates the map.
		/// </summary>
		public override void Z(object dataContext)
		{
		}

		/// <summary>
		/// Places a pin only when both latitude and longitude convert to a value; if either is
		/// missing, the map is left untouched and no error is raised.
		/// </summary>
		public override void J(object dataContext)
		{
			// If the bound view is not a map control, the binding does nothing.
			OT mapView = Q.View as OT;
			if (mapView != null)
			{
				// Latitude comes from the source handed to the base constructor, so argument order
				// at construction decides which coordinate is which.
				double? latitude = UZZ.jvg(gaz.J(dataContext));
				double? longitude = UZZ.jvg(longitudeSource.J(dataContext));
				if (latitude.HasValue)
				{
					if (longitude.HasValue)
					{
						// A title that converts to null falls back to an empty string, so a pin is
						// still placed without one.
						mapView.KK(latitude.Value, longitude.Value, FMZ.J(UZZ.jva(titleSource.J(dataContext)), string.Empty), string.Empty, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hands the bound value to a script action instead of setting a control property itself.
	/// </summary>
	internal sealed class ActionBinding : AQZ
	{
		private readonly Action<Pelvedor.Scripting.ControlProxy, object, bool> action;

		public ActionBinding(Pelvedor.Scripting.ControlProxy control, JDZ valueSource, Action<Pelvedor.Scripting.ControlProxy, object, bool> action) : base(control, valueSource)
		{
			// Checks the action once at construction, so J and Z can call it without their own
			// check.
			LSZ.J(action);
			this.action = action;
		}

		/// <summary>
		/// Passes false as the last argument, while Z passes true with the same control and value,
		/// so one action can tell the two directions apart.
		/// </summary>
		public override void J(object dataContext)
		{
			action(Q, gaz.J(dataContext), false);
		}

		public override void Z(object dataContext)
		{
			action(Q, gaz.J(dataContext), true);
		}
	}
}
