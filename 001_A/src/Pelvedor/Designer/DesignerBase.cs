/*
 * Base for designer screens: every instance gets a fresh ApplicationItem styled with the designer
 * theme and registered on the DreamApp. The theme loads from resources on first use and is kept
 * through a static flag. Launch opens another designer screen by creating a new ApplicationItem
 * for that type and starting an activity from it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;

namespace Pelvedor.Designer
{
	internal class DesignerBase : WidgetBase
	{
		/// <summary>
		/// Null or empty input, GUIDs and values starting with "http" (any case) pass through
		/// unchanged; a plain name such as "logo.png" goes to ConvertToPreviewerResource.
		/// </summary>
		private static string ConvertImageFiles(string input)
		{
			if (string.IsNullOrEmpty(input))
				return input;
			Guid g;
			if (Guid.TryParse(input, out g))
				return input;
			if (input.StartsWith("http", StringComparison.OrdinalIgnoreCase))
				return input;
			return ItemTemplateCommands.ConvertToPreviewerResource(input);
		}

		internal static void EnsureDesignerThemeLoaded()
		{
			// The static flag makes the load happen once; later calls return at once.
			if (!ThemeBase.DidLoadDesignerTheme)
			{
				var theme = new ThemeBase();
				theme.Load(FileManager.ReadResourceAsString("Designer/Assets/Theme.xml"), false, "DesignerTheme.", ConvertImageFiles);
				ThemeBase.DidLoadDesignerTheme = true;
			}
		}

		internal static Style GetDesignerStyling()
		{
			EnsureDesignerThemeLoaded();
			// The prefix must match the "DesignerTheme." prefix used in the theme load.
			return new Style(0, "DesignerTheme.");
		}

		internal static ApplicationItem CreateApplicationItem(Type type)
		{
			try
			{
				// need to set an default application since some widget depend on it
				if ( AppData.MitaDex.DreamApp == null )
				{
					AppData.MitaDex.DreamApp = ApplicationInfo.Empty;
				}
			}
			catch ( Exception ex )
			{
				// The failure is only logged; the item is still created, but it is not added to
				// DreamApp when DreamApp is null.
				Log.Error("Error initializing empty DreamApp: {0}", ex);
			}


			var item = new ApplicationItem();
			// A new Guid on each call, so each screen instance and each Launch gets its own item.
			item.Id = Guid.NewGuid();
			item.SetStyle(GetDesignerStyling());
			item.Style.SetAppItem(item);

			item.Widget = type.Name;
			item.IsClientOnly = false;
			item.ControllerType = type;
			if ( AppData.MitaDex.DreamApp != null && AppData.MitaDex.DreamApp.Items != null )
				AppData.MitaDex.DreamApp.Items.Add(item);
			return item;
		}

		public DesignerBase(bool scroll) : base ()
		{
			this.ApplicationItem = CreateApplicationItem(this.GetType());
		}

		internal void Launch(Type screenType)
		{
			InternalLaunch(screenType);
		}

		private void InternalLaunch(Type screenType)
		{
			var intent = UIManager.CreateIntent(Activity, CreateApplicationItem(screenType));

			// the login screen is shown without action bar
			if (screenType == typeof(LoginController))
				intent.PutExtra("actionbar_enabled", false);

			UIManager.StartActivity(intent, null);
		}
	}
}
