/*
 * Shows the application item's visible child widgets as one block of toggles built by BBJ, inside
 * a scrolling container. The block sits below an optional image header and an optional HTML
 * header. Once the activity is wired, the layout settings are loaded, both headers are prepared
 * and LoadWidgets filters and orders the children. DisplayWidgets then builds the view in a
 * callback passed to YW.LJ and applies padding and margins from the settings. It adds the image
 * header, the HTML header and the toggle view to the layout container, in that order. Exceptions
 * in either step are caught and logged through PET.V.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Android.App;
	using Android.Content;
	using Android.Media;
	using Android.Net;
	using Android.OS;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.Controls.ActionBar;
	using Pelvedor.Events;
	using Java.IO;
	using Java.Util;
	using Newtonsoft.Json;
	using Pelvedor.Saving;
	using Org.Json;
	using Java.Lang;
	
	internal sealed class OBJ : MY<LinearLayout>, WN {
		/// <summary>
		/// Constructor required for .Net.
		/// </summary>
		public OBJ()
			: base(Resource.Layout.AECToggles, Resource.Id.page) {}
		
		/// <summary>
		/// Constructor required for .Net.
		/// </summary>
		public OBJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {}
		
		#region Private fields
		private ScrollView pagerContainer;
		private FrameLayout headerContainer;
		private LinearLayout layoutContainer;
		/// <summary>
		/// Created in DisplayWidgets and disposed in OnDestroyView.
		/// </summary>
		private BBJ toggleBuilder;
		private VST layoutSettings;
		/// <summary>
		/// Built in CreateHtmlHeader, but placed into the layout only in DisplayWidgets.
		/// </summary>
		private DWWebView htmlHeader;
		private View header;
		#endregion

		protected override void Initialize() {
			base.Initialize();
			#region Bind controls
			headerContainer = this.VKT<FrameLayout>(Resource.Id.HeaderContainer);
			pagerContainer = this.VKT<ScrollView>(Resource.Id.PagerContainer);
			this.layoutContainer = this.VKT<LinearLayout>(Resource.Id.LayoutContainer);
			#endregion
		}
		
		protected override void ActivityDidWire() {
			base.ActivityDidWire();
			// The settings must load before CreateHtmlHeader reads their HTML and before
			// DisplayWidgets reads padding and alignment. An exception in any of these steps is
			// logged, not rethrown.
			try {
				this.layoutSettings = new VST();
				bool loaded = this.layoutSettings.MJ(ApplicationItem, true);
				if (!string.IsNullOrEmpty(this.layoutSettings.AJ)) this[BWU.J(105601)] = this.layoutSettings.AJ;
				this.header = ws();
				this.CreateHtmlHeader();
				this.LoadWidgets();
			} catch (System.Exception ex) {
				PET.V(BWU.J(199159), ex.ToString());
			}
		}
		#region - Action bar button events -
		public override void OnShow() {
			base.OnShow();
			AMActionBar bar = AMActionBar.SetTitle(ApplicationItem);
		}
		#endregion
		#region Header Logic

		private void CreateHtmlHeader() {
			if(this.layoutSettings == null) return;
			string HTML = this.layoutSettings.CJ;
			if(!string.IsNullOrEmpty(HTML)) {
				htmlHeader = new DWWebView(Activity);
				htmlHeader.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
				htmlHeader.ReferenceUri = BWU.J(83294);
				htmlHeader.LoadHtmlStringAutoFit(HTML, true);
			} else {
				// Without HTML, the header container's padding is reset to zero.
				this.headerContainer.NotDestroyed(container => container.SetPadding(0, 0, 0, 0));
			}
		}

		#endregion

		private void LoadWidgets() {
			if(this.ApplicationItem == null) return;
			// Uses the same filter and order as the paged layout: visible children except one
			// widget type, sorted by Order and then by Caption.
			var widgets = from item in this.ApplicationItem.Children where item.Visible && item.Widget != BWU.J(91376) orderby item.Order, item.Caption select item;
			this.DisplayWidgets(widgets.ToList());
		}

		private void DisplayWidgets(List<XGT> widgets) {
			YW.LJ(() => {
					View view;
					try {
					    toggleBuilder = new BBJ(Activity, ApplicationItem.DP, layoutSettings);
					    view = toggleBuilder.N(widgets, false);
					    // The toggle view keeps its width and height but gets weight 1, then
					    // alignment and centre gravity through QAJ.D.
					    var weightedParams = new LinearLayout.LayoutParams(view.LayoutParameters.Width, view.LayoutParameters.Height);
					    weightedParams.Weight = 1f;
					    view.LayoutParameters = QAJ.D(weightedParams, DWPadding.da_, RYT.G(DWAlignment.Left, this.layoutSettings.I), GravityFlags.Center);
					    DWPadding padding = layoutSettings.H;
					    // Work stops if LU is set or RDJ.U returns true for this object. The check
					    // is repeated before any views are added.
					    if (this.LU || RDJ.U(this)) return;
					    // With no header of either kind, the header container's minimum height
					    // takes the top padding. Bottom padding is applied in both cases.
					    if(this.header == null && this.htmlHeader == null) {
					    	headerContainer.SetMinimumHeight(padding.Top);
					    	pagerContainer.SetPadding(0, 0, 0, padding.Bottom);
					    } else {
						    pagerContainer.SetPadding(0, 0, 0, padding.Bottom);
					    }
						// The left and right padding become side margins on the toggle view.
						if (!RDJ.U(view)) (view.LayoutParameters as LinearLayout.LayoutParams).SetMargins((int)(padding.Left * 1), 0, (int)(padding.Right * 1), 0);
					    if (this.layoutContainer != null && view != null) {
						    this.layoutContainer.SetClipChildren(false);
						    if (this.LU || RDJ.U(this)) return;
						    bool Added = false;
						    if (this.header != null) {
						    	// The image header goes in first, so it sits above the HTML header
						    	// and the toggles.
						    	this.layoutContainer.AddView(header, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
						    	// When BP.TJ holds, the header, taken as an FS, is given
						    	// pagerContainer as its scroll view.
						    	if (BP.TJ) (this.header as FS).NotDestroyed<FS, View>(scrollable => scrollable.ScrollView = this.pagerContainer);
						    	if (this.header == null) {
						    		(header.LayoutParameters as LinearLayout.LayoutParams).TopMargin += padding.Top;
						    	} else {
						    		(header.LayoutParameters as LinearLayout.LayoutParams).TopMargin = 0;
						    	}
						    	Added = true;
						    }
						    
						    if (htmlHeader != null) {
					    		this.layoutContainer.AddView(htmlHeader, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
						    	var defaultMargin = 10.Ios();
						    	// Passes 10.Ios() for each side and adds the top padding to the
						    	// fourth value only when no image header was added. With a margin
						    	// m and top padding 30, the fourth value is m + 30 alone and m
						    	// when an image header sits above.
						    	htmlHeader.H(defaultMargin, defaultMargin, defaultMargin, defaultMargin + (Added ? 0 : padding.Top));
						    }
						    this.layoutContainer.AddView(view);
					    }
					} catch (System.Exception ex) {
						PET.V(BWU.J(591628), ex.ToString());
					}
				});
		}

		#region Life cycle events management

		public override void OnDestroyView() {
			// Each container is passed to AndroidExtensions.Y and then cleared. The toggle builder
			// is disposed, so the next DisplayWidgets creates a new one.
			AndroidExtensions.Y(this.pagerContainer);
			pagerContainer = null;

			AndroidExtensions.Y(this.headerContainer);
			headerContainer = null;

			AndroidExtensions.Y(this.layoutContainer);
			layoutContainer = null;

			if (toggleBuilder != null) {
				toggleBuilder.Dispose();
				toggleBuilder = null;
			}

			headerContainer = null;
			pagerContainer = null;
			layoutContainer = null;

			base.OnDestroyView();
		}
		#endregion
	}

}
