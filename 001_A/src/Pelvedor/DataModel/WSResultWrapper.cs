using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Services;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using MitaDex;
using Environment = Pelvedor.Environment;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Lets app scripts read this web service's result tables as properties by name. Setting a
	/// property does nothing, and no methods or property types are exposed.
	/// </summary>
	internal class WSResultWrapper : IScriptableProperties
	{
		private readonly IApplicationService applicationService;

		internal AMWebservice Webservice { get; private set; }

		/// <summary>
		/// Prevents a default instance of the WSResultWrapper class from being created.
		/// </summary>
		private WSResultWrapper()
			: base()
		{
			this.applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
		}

		/// <summary>
		/// Creates a new instance of the WSResultWrapper class.
		/// </summary>
		/// <param name="webserivce">An AMWebservice instance.</param>
		internal WSResultWrapper(AMWebservice webserivce)
			: this()
		{
			Arg.NotNull("webservice", webserivce);

			this.Webservice = webserivce;
		}

		/// <summary>
		/// Gets a property from the scriptable object.
		/// </summary>
		/// <param name="name">The name of the property to get.</param>
		/// <returns>The value of the property.</returns>
		public object GetProperty(string name)
		{
			Arg.NotNullOrWhiteSpace("name", name);

			var app = GetApplication();

			// Scripts get null when there is no usable current application.
			if (app == null)
				return null;

			// The name matches a table either by name, ignoring case, or as a Guid string equal to
			// the table id.
			var dataTable = this.Webservice.DataTables.FirstOrDefault(dt => string.Equals(dt.Name, name, StringComparison.OrdinalIgnoreCase) || dt.Id == name.DBGuid());

			if (dataTable == null)
			{
				Log.Warning("Coulnd't find a datatable matching the name '{0}'", name);

				return null;
			}

			CMSList cmsData = null;

			// CmsData is shared by the application, so the lookup runs under its lock.
			lock (app.CmsData)
				cmsData = app.CmsData.FindByDataTableGuid(dataTable.Id);

			if (cmsData != null)
				return cmsData;
			else
				Log.Warning("Coulnd't find a CMSList with the name '{0}'", name);

			return null;
		}

		/// <summary>
		/// Sets a property of the scriptable object.
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">The value of the property.</param>
		public void SetProperty(string name, object value)
		{
		}

		/// <summary>
		/// Gets the Type of a property of an scriptable object.
		/// </summary>
		/// <param name="name">The name of the property to get the type from.</param>
		/// <returns>A Type.</returns>
		public Type GetPropertyType(string name)
		{
			return null;
		}

		/// <summary>
		/// Gets the method to be executed.
		/// </summary>
		/// <param name="name">The name of the method.</param>
		/// <param name="types">The types of the overload.</param>
		/// <returns><see cref="MethodInfo"/> when the method is found, otherwise <c>null</c>.</returns>
		public MethodInfo GetMethod(string name, List<Type> types)
		{
			return null;
		}

		private ApplicationInfo GetApplication()
		{
			var application = this.applicationService.CurrentApplication;

			// An application that does not contain this web service is treated like a missing one,
			// so one app never sees another app's tables.
			if (application == null || application == ApplicationInfo.Empty || application.GetWebserviceById(this.Webservice.Id) == null)
				return null;

			return application;
		}
	}
}
