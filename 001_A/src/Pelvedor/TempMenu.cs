/*
 * A menu list whose rows use a cell with an image, restyled from an optional "MenuStyling" data
 * source on the item. That source's RowHeight, FontSize and FontIsBold values set each row's
 * height, title size and weight. When the data arrives, the list checks whether any item has an
 * image, and hides the image view in every cell when none does.
 */
using System;
using System.Linq;
using System.Net.Http;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using WeakReference = System.WeakReference;

namespace Pelvedor
{
	[Widget("Menu", 2, "lijst")]
	class TempMenu : BaseMenuList<DWSingleListItemWithImage<ApplicationItem>>
	{
		/// <summary>
		/// These stay 0 and false when there is no MenuStyling source, and DrawCell then leaves the
		/// base styling as it is.
		/// </summary>
		int rowHeight;
		int fontSize;
		bool boldFont;

		bool containsImages = true;

		public TempMenu() : base(Resource.Layout.CustomList)
		{

		}

		public TempMenu(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{

		}


		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			// Without an item the error is logged and the default styling is kept.
			if (ApplicationItem == null)
			{
				Log.Error("Error creating TempMenu; ApplicationItem = null");
				return;
			}

			var menuStylingWidget = GetMenuStylingWidget(ApplicationItem);
			if (menuStylingWidget != null)
			{
				Validation.TryParseInt(menuStylingWidget["RowHeight"], out rowHeight);
				Validation.TryParseInt(menuStylingWidget["FontSize"], out fontSize);
				boldFont = Validation.TryParseBoolDefault(menuStylingWidget["FontIsBold"], false);
			}
		}


		internal override void HandleDataTaskCompleted()
		{
			//Check if there are images
			if (Data != null)
			{
				// The flag stays true when Data is null.
				containsImages = Data.Count(i => !string.IsNullOrEmpty(i.Image)) > 0;

			}
			base.HandleDataTaskCompleted();
		}

		
		internal static ApplicationItem GetMenuStylingWidget(ApplicationItem ApplicationItem)
		{
			if (ApplicationItem.DataSources != null && ApplicationItem.DataSources.Count > 0)
			{
				// Compares Widget case-insensitively under the current culture, and the first
				// match wins. Returns null when there are no data sources or none match.
				return ApplicationItem.DataSources.FirstOrDefault(i => string.Equals(i.Widget, "MenuStyling", StringComparison.CurrentCultureIgnoreCase));
			}

			return null;
		}

		/// <summary>
		/// Hides the image view per cell using the flag computed in HandleDataTaskCompleted, and
		/// turns on the colour overlay for every cell.
		/// </summary>
		protected override void CreateCell(DWSingleListItemWithImage<ApplicationItem> view)
		{
			base.CreateCell(view);

			//Hide when no images present
			if (!containsImages)
				view.Image.Visibility = ViewStates.Gone;

			//Colorize the image
			view.ApplyImageColorOverlay = true;
		}

		protected override void DrawCell(int position, DWSingleListItemWithImage<ApplicationItem> view, ApplicationItem item)
		{
			base.DrawCell(position, view, item);

			if (rowHeight > 0)
			{
				var viewParams = view.View.LayoutParameters;
				if (viewParams != null)
				{
					// RowHeight is converted with ConvertiPhonePixelsToThisDevicePixels before
					// being applied.
					viewParams.Height = rowHeight.ConvertiPhonePixelsToThisDevicePixels();
					view.View.LayoutParameters = viewParams;
				}
			}

			if (fontSize > 0)
			{
				// For example, a FontSize of 14 gives (int)11.9 + 2 = 13.
				view.Title.TextSize = (int)(fontSize * 0.85f) + 2;
			}

			if (boldFont)
			{
				// Keeps the current typeface and adds bold.
				view.Title.SetTypeface(view.Title.Typeface, TypefaceStyle.Bold);
			}
		}
	}
}
