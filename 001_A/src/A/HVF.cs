/*
 * Shows one list item's details in a layout built from template text, with share, checkout,
 * navigate and contact actions. UF calls ZK, which loads the template through LoadTemplate, binds
 * the item into the layout held in edy and returns a task running BindControls off the UI thread.
 * When that task ends, XG rebinds if the screen is resumed; otherwise OnResume does it, with edx
 * and edw recording progress. Template text and chosen field names are strings read and cached
 * through this object's indexer. The lock on yv guards the template, layout, share template and
 * list cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Environment = System.Environment;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using FDL = Pelvedor.CMSList;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.Views;
using Pelvedor.Widgets.DataList;
using Object = Java.Lang.Object;
using Pelvedor.IoC;
using Pelvedor.Widgets;
using System.Text.RegularExpressions;

#pragma warning disable 0109

namespace A
{

	[MQF ("Screen", 0, "screen")]
	[DEF (2130903160)]
	[MQF ("LijstDetail", 0, "LijstDetail")]
	[LEF (2131427434)]
	internal partial class HVF : PS, EFF, TY
	{
		/// <summary>
		/// Format string whose {0} placeholder sits inside a vertical container element.
		/// </summary>
		internal const string edq = "<container direction=\"vertical\">" + "  {0}  " + "</container>";
		
		internal const string edr = "template";
		
		internal const string Z = "ShareTemplate";
		internal const string G = "ShareImageField";
		internal const string R = "IsNavigateToLocationEnabled";
		internal const string J = "IsCheckoutEnabled";
		internal const string U = "LatitudeField";
		internal const string V = "LongitudeField";
		
		
		DWButton shareButton;
		
		DWButton checkoutButton;
		
		DWButton navigateButton;
		
		DWButton contactButton;
		/// <summary>
		/// Set when UF has already called XG for this load, so OnResume does not bind a second
		/// time.
		/// </summary>
		protected bool edw;
		/// <summary>
		/// Set once loading finished, including when ZK returned null; OnResume only rebinds while
		/// this is true.
		/// </summary>
		protected bool edx;
		/// <summary>
		/// Layout built by BuildLayout from the current template; null until a build succeeds.
		/// </summary>
		protected YCL edy;
		
		/// <summary>
		/// Template text last handed to the builder; LoadTemplate compares against it to skip
		/// identical rebuilds.
		/// </summary>
		protected string H;
		
		/// <summary>
		/// Built on the first KG read and reused after that, so later reads return the same
		/// wrapper.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> listItems;
		/// <summary>
		/// Built lazily by MB; ExtractShareImageField and DC set it to null so the next MB read
		/// rebuilds it from the current text.
		/// </summary>
		private PBL shareTemplate;
		/// <summary>
		/// LL clears this after a successful load; LoadTemplate calls PL after a build while it is
		/// set.
		/// </summary>
		private bool reloadPending;
		/// <summary>
		/// Set when LoadTemplate finds the button tag in the template; OnDestroyView then leaves
		/// checkoutButton's handler alone.
		/// </summary>
		private bool hasTemplateButton;
		private string templateButtonTag;

		/// <summary>
		/// ExtractShareImageField reads a named group from matches of this pattern, so the pattern
		/// must define that group.
		/// </summary>
		private static Regex shareImageRegex = new Regex (IPC.D (186949));

		public HVF ()
		{
		}

		/// <summary>
		/// Constructor the Android runtime uses to wrap an existing Java instance.
		/// </summary>
		protected HVF (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[FEF (2131427462)]
		protected DWScrollView ScrollView { get; set; }

		[FEF (2131427716)]
		private LinearLayout LinAdditionalButtons { get; set; }

		[FEF (2131427714)]
		private LinearLayout LinAdditionalButtonsContainer { get; set; }

		/// <summary>
		/// Because this is async void, failures of the awaited task are caught and logged here,
		/// leaving edx false so OnResume will not bind.
		/// </summary>
		protected override async void UF ()
		{
			base.UF ();
			edx = false;
			edw = false;

			// A null task means LoadTemplate failed; edx is still set so OnResume calls XG, which
			// tries LoadTemplate again.
			var cReadyTask = ZK ();
			if (cReadyTask == null)
			{
				edx = true;
				edw = false;
			}
			else
			{
				try
				{
					await cReadyTask;
					edx = true;

					// If the screen paused while binding ran, edw stays false and the next
					// OnResume calls XG.
					if (IsResumed)
					{
						edw = true;
						XG ();
					}
				}
				catch (Exception e)
				{
					edx = false;
					IIL.Z (IPC.D (584366), e.ToString ());
				}
			}

			AndroidExtensions.NotDestroyed (LinAdditionalButtonsContainer,
				container => container.SetBackgroundColor (DZF.D (ApplicationItem.R.D [IPC.D (112051)], 0.8f)));
			// Disposing the looked-up view at the end of the using block releases only its managed
			// wrapper; the view stays in the layout.
			using (var myButtonView = RS<View> (2131427715))
				AndroidExtensions.NotDestroyed (myButtonView, 
					vw => vw.SetBackgroundColor (DZF.D (ApplicationItem.Style.SubscriptColor, 0.5f)));
		}

		/// <summary>
		/// Binds only when loading finished and UF did not bind itself, either because ZK returned
		/// null or the screen was not resumed then.
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();

			if (edx) {
				if (!edw) {
					XG ();
				}
			}
		}

        /// <summary>
        /// Reports an open event after the base step; BF reports the matching close event.
        /// </summary>
        public override void PF ()
        {
            base.PF ();
			TrackOpen ();
		}

		public override void BF ()
		{
			base.BF ();
			TrackClose ();
		}

		/// <summary>
		/// Handlers are detached before the base call; checkoutButton is skipped when the template
		/// supplied the button tag.
		/// </summary>
		public override void OnDestroyView ()
		{
			if (!hasTemplateButton) {
				AndroidExtensions.NotDestroyed (checkoutButton, src => 
				{
					src.Click -= OnCheckoutClick;
				});
			}
			AndroidExtensions.NotDestroyed (shareButton, src => src.Click -= OnShareClick);
			AndroidExtensions.NotDestroyed (navigateButton, src => src.Click -= OnNavigateClick);
			AndroidExtensions.NotDestroyed (contactButton, src => src.Click -= OnContactClick);
			base.OnDestroyView ();
		}

		private void OnCheckoutClick (object sender, EventArgs e)
		{
			PK ();
		}

		private void OnShareClick (object sender, EventArgs e)
		{
			EL ();
		}

		private void OnNavigateClick (object sender, EventArgs e)
		{
			BK ();
		}

		private void OnContactClick (object sender, EventArgs e)
		{
			EK ();
		}

		/// <summary>
		/// Hides the whole bar when it holds no buttons and shows it otherwise; returns at once
		/// when jkm is true for the container.
		/// </summary>
		private void UpdateAdditionalButtonsVisibility ()
		{
			if (AndroidExtensions.jkm (LinAdditionalButtonsContainer))
				return;
            if (LinAdditionalButtons.ChildCount == 0)
            {
                LinAdditionalButtonsContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
            }
		}

		/// <summary>
		/// Builds a layout from D with MP.D and passes it, or null when nothing is built, to C;
		/// LoadTemplate's callback stores it in edy. A null C is logged and nothing is built.
		/// </summary>
		private void BuildLayout (PCL D, Action<YCL> C)
		{
			KTL.D (IPC.D (184056), D);

			if (C == null) {
				IIL.D (IPC.D (104737));
				return;
			}

			A.OE.C (false);

			// Old children are removed first so a rebuilt template does not sit beside the
			// previous one.
			if (!AndroidExtensions.jkm (ScrollView))
				ScrollView.RemoveAllViews ();

			// Build the GUI
			var layout = MP.D (D, RS, ScrollView, ApplicationItem.Style, this);

			// Nothing to display, return immediatly
			if (layout == null) {
				C (null);
				return;
			}

			// Without a scroll view, the built root is handed to base.RS instead.
			if (ScrollView == null) {
				base.RS (layout.VisualRoot);
			}

			C (layout);
		}

		/// <summary>
		/// The scroll view check runs inside the queued callback, since the view can be gone by the
		/// time it runs.
		/// </summary>
		private void ScrollToTop ()
		{
			A.OE.D (() =>
			{
				if (!AndroidExtensions.jkm (ScrollView))
					ScrollView.FullScroll (FocusSearchDirection.Up);
			});
		}

		/// <summary>
		/// Gives each visible button an equal weight capped at 0.5: one button gets min(0.5, 1) =
		/// 0.5, three get 1/3, about 0.33 each.
		/// </summary>
		private void ResizeAdditionalButtons ()
		{
			AndroidExtensions.NotDestroyed (LinAdditionalButtons, src => {
				if (src.Visibility != ViewStates.Visible)
					return;

				if (src.ChildCount == 0)
					return;

				var weight = Math.Min (0.5f, 1f / src.ChildCount);
				AndroidExtensions.ForEachChild<DWButton> (src, it => AndroidExtensions.D (it, weight));
			});
		}

		/// <summary>
		/// Overrides MF with an empty body, so the base implementation does not run for this
		/// screen.
		/// </summary>
		protected override void MF ()
		{
		}

		/// <summary>
		/// Returns items only when CK is true and kef gives a result; the wrapper is built once
		/// under yv from UnGroupedResult, or from an empty list when that is null. Otherwise
		/// returns null.
		/// </summary>
		public virtual System.Collections.IList KG {
			get {
				if (CK ()) {
					lock (yv) {
						var kgm = Pelvedor.Widgets.DataList.DLExtensions.kef (ApplicationItem);
						if (kgm != null) {
							if (listItems == null) {
								if (kgm.UnGroupedResult != null) {
									listItems = new ReadOnlyCollection<CMSListContent>(kgm.UnGroupedResult);
								} else {
									listItems = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
								}
							}

							var items = listItems;
							if (items != null) {
								return items;
							}
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Exposes RS as object; callers cast it to CMSListContent and handle a failed cast.
		/// </summary>
		public virtual object RG {
			get { return RS; }
		}

		/// <summary>
		/// When the share template, share image field and subject setting are all empty, writes a
		/// default template: the format filled with jpo's field name, or the BEL.D fallback when
		/// jpo finds none. The PBL is then built once and kept in shareTemplate.
		/// </summary>
		protected virtual PBL MB {
			get {
				lock (yv) {
					if (string.IsNullOrEmpty (this [IPC.D (156836)]) && string.IsNullOrEmpty (this [IPC.D (156949)]) && string.IsNullOrEmpty (HE)) {
						var titleField = jpo ();
						if (titleField != null) {
							this [IPC.D (156836)] = string.Format (IPC.D (85203), (object) titleField.Name);
						} else {
							this [IPC.D (156836)] = BEL.D [IPC.D (170403)];
						}
					}

					if (shareTemplate == null) {
						shareTemplate = new PBL (this [IPC.D (156836)]);
					}
					return shareTemplate;
				}
			}
		}

		/// <summary>
		/// When no share image field is stored, searches the share template text for an image
		/// accessor; ExtractShareImageField stores it and rewrites the template. Reading MB here
		/// can itself write the default template.
		/// </summary>
		protected virtual string VE {
			get {
				if (string.IsNullOrEmpty (this [IPC.D (156949)])) {
					var template = MB;
					var templateText = template.Z (template);
					var imageField = ExtractShareImageField (templateText);
					if (!string.IsNullOrEmpty (imageField)) {
						this [IPC.D (156949)] = imageField;
					}
				}

				return this [IPC.D (156949)];
			}

			set { this [IPC.D (156949)] = value; }
		}

		/// <summary>
		/// On a match, returns the named group's field name and rewrites the share template without
		/// the match; returns an empty string when nothing matches.
		/// </summary>
		private string ExtractShareImageField (string D)
		{
			var match = shareImageRegex.Match (D);
			if (match.Success) {
				var fieldName = match.Groups [IPC.D (103410)].Value;
				// check if all expression was accessor
				if (D.Length == match.Groups [0].Length) {
					this [IPC.D (156836)] = BEL.D [IPC.D (170403)];
				} else {
					this [IPC.D (156836)] = D.Remove (match.Groups [0].Index, match.Groups [0].Length).Replace (IPC.D (184213), IPC.D (141900));
				}

				// Cleared so MB builds a new PBL from the rewritten text.
				shareTemplate = null;
				return fieldName;
			}

			return string.Empty;
		}

		/// <summary>
		/// Names the field used as share subject; EL uses the first CG.LL.PF field when this is
		/// empty.
		/// </summary>
		protected virtual string HE {
			get { return this [IPC.D (184218)]; }

			set { this [IPC.D (184218)] = value; }
		}

		/// <summary>
		/// Adds to the base check that MB yields a template; reading MB can write the default share
		/// template.
		/// </summary>
		internal override bool QF {
			get {
				if (base.QF) {
					return MB != null;
				}

				return false;
			}
		}

		/// <summary>
		/// Stored as text and read back through ALL.C; UpdateNavigationButton needs this true to
		/// allow navigation.
		/// </summary>
		internal virtual bool ME {
			get { return ALL.C (this [IPC.D (157153)]); }
			set { this [IPC.D (157153)] = value.ToString (); }
		}

		/// <summary>
		/// Passes the stored setting to TEL.D with a fallback of whether FindCheckoutField found a
		/// field; FRF.joa must also be true. GK turns checkout off when this is false.
		/// </summary>
		internal virtual bool XE {
			get {
				return ALL.C (TEL.D (this [IPC.D (125825)], (!string.IsNullOrEmpty (FindCheckoutField ())).ToString ())) && FRF.joa ();
			}

			set { this [IPC.D (125825)] = value.ToString (); }
		}

		internal virtual bool IE {
			get { return ALL.C (this [IPC.D (184245)]); }
			set { this [IPC.D (184245)] = value.ToString (); }
		}

		internal virtual string YE {
			get { return TEL.D (this [IPC.D (184346)], IPC.D (184411)); }
		}

		/// <summary>
		/// Fallback is a field of type CG.LL.CF or CG.LL.ZF, the same types EL searches when
		/// choosing a share image.
		/// </summary>
		internal virtual string NE {
			get { return TEL.D (this [IPC.D (184434)], CMSListExtensions.D ((FDL)RS, it => it.DataTypeId == CG.LL.CF || it.DataTypeId == CG.LL.ZF, 3)); }
		}

		/// <summary>
		/// Fallback is FindCheckoutField's result; PK copies this field's value into the checkout
		/// item.
		/// </summary>
		internal virtual string TE {
			get { return TEL.D (this [IPC.D (184487)], FindCheckoutField ()); }
		}

		/// <summary>
		/// When no name is stored and an item is available, probes two candidate fields in order
		/// and otherwise takes a third name; the choice is stored either way, so the probe runs
		/// once.
		/// </summary>
		internal virtual string QE {
			get {
				var fieldName = this [IPC.D (184540)];
				if (string.IsNullOrEmpty (fieldName)) {
					CMSListContent item = RS ?? ((FDL)RS).First ();
					if (item != null) {
						if (item.GetValue (IPC.D (184571)) != null) {
							fieldName = IPC.D (184571);
						} else if (item.GetValue (IPC.D (156182)) != null) {
							fieldName = IPC.D (156182);
						} else {
							fieldName = IPC.D (184335);
						}
						this [IPC.D (184540)] = fieldName;
					}
				}

				return fieldName;
			}
		}

		/// <summary>
		/// Unlike QE, a name is stored only when one of the three candidate fields has a value; the
		/// result then goes through TEL.D with a contact-type field as fallback.
		/// </summary>
		internal virtual string WE {
			get {
				var fieldName = this [IPC.D (184582)];
				if (string.IsNullOrEmpty (fieldName)) {
					CMSListContent item = RS ?? ((FDL)RS).First ();
					if (item != null) {
						if (item.GetValue (IPC.D (184623)) != null) {
							fieldName = IPC.D (184623);
							this [IPC.D (184582)] = fieldName;
						} else if (item.GetValue (IPC.D (184644)) != null) {
							fieldName = IPC.D (184644);
							this [IPC.D (184582)] = fieldName;
						} else if (item.GetValue (IPC.D (184663)) != null) {
							fieldName = IPC.D (184663);
							this [IPC.D (184582)] = fieldName;
						}
					}
				}

				return TEL.D (fieldName, CMSListExtensions.D ((FDL)RS, it => IsContactDataType (it), 3)); 
			}
		}

		/// <summary>
		/// Stores a name only when one of two candidate fields has a value, with no fallback, so EK
		/// can get an empty name and skip the address.
		/// </summary>
		internal virtual string AE {
			get {
				var fieldName = this [IPC.D (184672)];
				if (string.IsNullOrEmpty (fieldName)) {
					CMSListContent item = RS ?? ((FDL)RS).First ();
					if (item != null) {
						if (item.GetValue (IPC.D (184709)) != null) {
							fieldName = IPC.D (184709);
							this [IPC.D (184672)] = fieldName;
						} else if (item.GetValue (IPC.D (184726)) != null) {
							fieldName = IPC.D (184726);
							this [IPC.D (184672)] = fieldName;
						}
					}
				}

				return fieldName;
			}
		}

		internal virtual string DK {
			get { return TEL.D (this [IPC.D (184741)], IPC.D (116225)); }
		}
		/// <summary>
		/// Fallback is a CG.LL.PF field; EK looks one up itself when this is empty.
		/// </summary>
		internal virtual string FK {
			get { return TEL.D (this [IPC.D (184780)], CMSListExtensions.D ((FDL)RS, it => it.DataTypeId == CG.LL.PF, 3)); }
		}
		internal virtual string LK {
			get { return TEL.D (this [IPC.D (184809)], IPC.D (184411)); }
		}

		/// <summary>
		/// On a successful load, clears reloadPending and pairs the base scope with edy in an ICL;
		/// otherwise logs and returns the base scope unchanged.
		/// </summary>
		internal override Scope LL ()
		{
			lock (yv) {
				if (LoadTemplate ()) {
					reloadPending = false;
					return new ICL (base.LL (), edy);
				}
			}

			IIL.C (IPC.D (184854));
			return base.LL ();
		}

		/// <summary>
		/// Matches a field of type CG.LL.DF, or whose name or display name contains the IPC.D
		/// keyword ignoring case; null when RS gives no structure.
		/// </summary>
		private string FindCheckoutField ()
		{
			FDL structure = RS;
			if (structure == null)
				return null;
			
			return CMSListExtensions.D (structure, it =>
				it.DataTypeId == CG.LL.DF
				|| it.Name.IndexOf (IPC.D (125751), StringComparison.OrdinalIgnoreCase) >= 0
				|| it.DisplayName.IndexOf (IPC.D (125751), StringComparison.OrdinalIgnoreCase) >= 0, 3);
		}

		/// <summary>
		/// Works out the template text, rebuilds the layout only when that text changed or no
		/// layout exists, and reports whether edy can be used. Without D, the text comes from four
		/// settings chained through TEL.D, goes through ConvertTemplate for one widget id, and on
		/// tablets is replaced by the tablet settings when they give text.
		/// </summary>
		private bool LoadTemplate (string D = null)
		{
			lock (yv) {
				if (string.IsNullOrEmpty (D)) {
					D = TEL.D (TEL.D (TEL.D (this [IPC.D (106453)], this [IPC.D (184913)]), this [IPC.D (104286)]), this [IPC.D (184936)]);

					if (string.Equals (ApplicationItem.WidgetId, IPC.D (24799), StringComparison.OrdinalIgnoreCase)) {
						D = ConvertTemplate (D, AVL.IsTablet);
					}

					if (AVL.IsTablet) {
						var tabletTemplate = TEL.D (TEL.D (TEL.D (this [IPC.D (184949)], this [IPC.D (184980)]), this [IPC.D (185017)]), this [IPC.D (185044)]);
						if (!string.IsNullOrEmpty (tabletTemplate)) {
							D = tabletTemplate;
						}
					}
				}

				// A second XG with unchanged settings returns true here without touching the
				// views.
				if (edy != null && H == D) {
					return true;
				}
				// H is recorded before the build, but a failed build leaves edy null, so the same
				// text is built again next time.
				H = D;

				// With empty text, a default design is generated: one block per visible,
				// non-foreign field, ordered by Order then Name, joined with new lines into an
				// IPC.D format.
				if (string.IsNullOrEmpty (D)) {
					FDL structure = RS;
					if (structure != null) {
						// compute default design
						var fieldTemplates = structure.DataFields
							.Where (it => it.IsVisible && !it.IsForeign)
							.OrderBy (it => it.Order).ThenBy (it => it.Name).Select (it => BuildFieldTemplate (it)).ToList ();
						D = string.Format (IPC.D (185071), string.Join (Environment.NewLine, fieldTemplates));
						
						if (string.IsNullOrEmpty (D)) {
							IIL.C (IPC.D (185174));
							return false;
						}
					}
				}

                if (D != null)
				{
                    // The tag is cut from the match position with the length of a second IPC.D
                    // string; hasTemplateButton is only ever set here.
                    var idx = D.IndexOf (IPC.D (185318), StringComparison.OrdinalIgnoreCase);
					if (idx >= 0)
					{
						templateButtonTag = D.Substring (idx, IPC.D (185341).Length);
						hasTemplateButton = true;
					}	
				}

				// A null structure means the text could not be parsed; the error is logged and the
				// load fails.
				var layoutStructure = YCL.Z (D);

				if (layoutStructure == null) {
					IIL.C (IPC.D (105825));
					return false;
				}

				// The callback stores the result in edy, so a null layout leaves edy null and the
				// method returns false.
				BuildLayout (layoutStructure, it => edy = it);

				if (edy != null) {
					if (reloadPending) {
						PL ();
					}

					return true;
				}

				IIL.C (IPC.D (185364));

				return false;
			}
		}

		/// <summary>
		/// Applies one plain replacement, then swaps each regex match for a formatted element
		/// holding the matched group, the alignment mode read from settings and a derived
		/// alignment. When C is true the result is written to a tablet setting that LoadTemplate
		/// reads right after.
		/// </summary>
		private string ConvertTemplate (string D, bool C)
		{
			Regex regex;
			string result;

            regex = new Regex (IPC.D (185419));
			var alignmentMode = (GCL.ZCL) ALL.jvp (TEL.D (this [IPC.D (185468)], IPC.D (85235)));

			result = D.Replace (IPC.D (185499), IPC.D (185524));
			result = regex.Replace (result, match =>
			{
				// Right only for ZCL.C; every other mode, listed or not, stays Left.
				DWAlignment alignment = DWAlignment.Left;

				switch (alignmentMode) {
				case GCL.ZCL.C:
					alignment = DWAlignment.Right;
					break;
				case GCL.ZCL.D:
				case GCL.ZCL.Z:
				case GCL.ZCL.G:
					alignment = DWAlignment.Left;
					break;
				}

				return string.Format (IPC.D (584483),
					match.Groups [IPC.D (584586)].Value, alignmentMode, alignment);
			});

			if (C)
				this [IPC.D (184980)] = result;

			return result;
		}

		/// <summary>
		/// Emits a header line, the display name with underscores as spaces (e.g. "Order_Date"
		/// gives "Order Date"), an element picked by data type and a closing line.
		/// </summary>
		private string BuildFieldTemplate (JWF D)
		{
			StringBuilder builder = new StringBuilder ();
			builder.AppendLine (IPC.D (185601));

			builder.AppendFormat (IPC.D (185777), D.DisplayName.Replace ('_', ' '));
			if (D.DataTypeId == CG.LL.CF || D.DataTypeId == CG.LL.ZF || D.DataTypeId == CG.LL.PL) {
				builder.AppendFormat (IPC.D (185947), D.Name);
			} else if (D.DataTypeId == CG.LL.BF || D.DataTypeId == CG.LL.PF || D.DataTypeId == CG.LL.KF) {
				builder.AppendFormat (IPC.D (186215), D.Name);
			} else { 
				builder.AppendFormat (IPC.D (186371), D.Name);
			}
			builder.AppendLine (IPC.D (186561));

			return builder.ToString ();
		}

		/// <summary>
		/// True when the parent's widget id equals an IPC.D value, ignoring case, or its controller
		/// type derives from WEF; KG returns items only then.
		/// </summary>
		protected virtual bool CK ()
		{
			return ApplicationItem.Parent != null && !string.IsNullOrEmpty (ApplicationItem.Parent.WidgetId) &&
                ApplicationItem.Parent.WidgetId.Equals (IPC.D (23047), StringComparison.OrdinalIgnoreCase) || 
                (ApplicationItem.Parent != null && ApplicationItem.Parent.ControllerType != null && 
                    typeof(WEF).IsAssignableFrom (ApplicationItem.Parent.ControllerType));
		}

		/// <summary>
		/// Loads the template, defaults SelectedItem, gives the layout Script and binds the item
		/// under yv, then returns a task running BindControls on the thread pool. Returns null on a
		/// failed load, which UF treats as ready.
		/// </summary>
		protected virtual Task ZK ()
		{
			if (!LoadTemplate ()) {
				IIL.C (IPC.D (186586));
				return null;
			}

			if (SelectedItem == null)
				SelectedItem = RS;

			lock (yv) {
				edy.C = Script;
				edy.C (RS, false);
				return Task.Run (() => BindControls ());
			}
		}

		private bool IsContactDataType (JWF D)
		{
			var dataTypes = new Guid [] { CG.LL.G, CG.LL.Z, CG.LL.J };
			return dataTypes.Contains (D.DataTypeId);
		}

		/// <summary>
		/// Passes true to RS only when XE holds and TE names a field.
		/// </summary>
		protected virtual void GK ()
		{
			if (!XE || string.IsNullOrEmpty (TE)) {
				RS (false);
				return;
			}

			RS (true);
		}

		/// <summary>
		/// Decided on the calling thread, which is the BindControls task, then posted to SS through
		/// A.OE.C. Needs ME, both coordinate field names, a registered NBF and two values ALL.jvw
		/// turns into numbers.
		/// </summary>
		private void UpdateNavigationButton ()
		{
			FDL structure = RS;
			if (structure == null)
				return;

			var latitudeField = TEL.D (this [IPC.D (155099)], CMSListExtensions.D (structure, it => it.DataTypeId == CG.LL.T, 3));
			var longitudeField = TEL.D (this [IPC.D (155126)], CMSListExtensions.D (structure, it => it.DataTypeId == CG.LL.Q, 3));
			var canNavigate = false;
			if (ME && !string.IsNullOrEmpty (latitudeField) && !string.IsNullOrEmpty (longitudeField) && Pelvedor.IoC.ServiceLocator.Default.IsTypeRegistered(typeof(NBF))) {
				var item = RG as CMSListContent;
				if (item != null) {
					var longitude = ALL.jvw (item.GetValue (longitudeField));
					var latitude = ALL.jvw (item.GetValue (latitudeField));

					if (longitude.HasValue && latitude.HasValue) {
						canNavigate = true;
					}
				}
			}

			A.OE.C (() => SS (canNavigate));
		}

		/// <summary>
		/// Reloads the template, with C replacing the stored settings when given, then queues a
		/// bind of RG, or an empty CMSListContent when RG is null, and scrolls up when D is true.
		/// Does nothing when loading fails.
		/// </summary>
		protected virtual void XG (bool D = true, string C = null)
		{
			lock (yv) {
				if (LoadTemplate (C)) {
					A.OE.C (() => edy.C (RG ?? new CMSListContent (), false), this);
					if (D)
						ScrollToTop ();
				}
			}
		}

		/// <summary>
		/// Builds a checkout item from the values of the OE, YE, NE and TE fields and passes it to
		/// FRF.PK; KL is called with any target returned. Does nothing unless FRF.joa is true and
		/// RS is set.
		/// </summary>
		protected virtual void PK ()
		{
			if (FRF.joa ()) {
				if (RS != null) {
					var checkoutItem = new CMSListContent (
						                RS) {
						Name = ALL.jvq (RS.GetValue (OE)),
						Description = ALL.jvq (RS.GetValue (YE)),
						ImageId = ALL.jvq (RS.GetValue (NE))
					};

					checkoutItem [IPC.D (164430)] = ALL.jvq (RS.GetValue (TE));
					var target = FRF.PK (checkoutItem);
					if (target != null) {
						KL (target, true);
					}
				}
			}
		}

		/// <summary>
		/// When AVL.Y is true, shows an alert instead of navigating. An unregistered NBF raises
		/// UnregisteredTypeException, and the catch hides the navigate control through SS(false).
		/// </summary>
		protected virtual void BK ()
		{
			if (AVL.Y) {
				var dialogService = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUIService> ();
				dialogService.ShowAlertMessage (string.Empty, BEL.D [IPC.D (186711)], new string [] { BEL.D [IPC.D (186847)] }, null, false);
				return;
			}

			try {
				var navigationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<NBF> ();

				FDL structure = RS;
				if (structure == null)
					return;

				var latitudeField = TEL.D (this [IPC.D (155099)], CMSListExtensions.D (structure, it => it.DataTypeId == CG.LL.T, 3));
				var longitudeField = TEL.D (this [IPC.D (155126)], CMSListExtensions.D (structure, it => it.DataTypeId == CG.LL.Q, 3));

				if (!string.IsNullOrEmpty (latitudeField) && !string.IsNullOrEmpty (longitudeField)) {
					var item = RG as CMSListContent;
					if (item != null) {
						var longitude = ALL.jvw (item.GetValue (longitudeField));
						var latitude = ALL.jvw (item.GetValue (latitudeField));
						
						if (longitude.HasValue && latitude.HasValue) {
							navigationService.H (latitude.Value, longitude.Value);
						}
					}
				}

			}
			catch (UnregisteredTypeException) {
				A.OE.C (() => SS (false));
			}
		}

		/// <summary>
		/// Collects phone, email, address, company, name and notes from RS through the field-name
		/// properties and passes a FOL with only the non-empty values to the APF service. A missing
		/// phone is logged but the contact is still sent.
		/// </summary>
		protected virtual void EK ()
		{
			string phone = null;
			string email = null;
			string address = null;
			string company = null;
			string name = null;
			string notes = null;

			var phoneField = QE;
			if (!string.IsNullOrEmpty (phoneField)) {
				phone = ALL.jvq (RS.GetValue (phoneField));
			} 
			
			if (string.IsNullOrEmpty (phone)) {
				IIL.C (IPC.D (186862));
			}
			
			var emailField = WE;
			var addressField = AE;
			var companyField = DK;
			
			if (!string.IsNullOrEmpty (emailField)) {
				email = ALL.jvq (RS.GetValue (emailField));
			}

			if (!string.IsNullOrEmpty (addressField)) {
				address = ALL.jvq (RS.GetValue (addressField));
			}
			
			if (!string.IsNullOrEmpty (companyField)) {
				company = ALL.jvq (RS.GetValue (companyField));
			}
			
			// With FK empty, the name comes from the first CG.LL.PF field read through
			// DataManager; otherwise from FK's field.
			if (string.IsNullOrEmpty (FK)) {
                var nameField = ((FDL)RS).DataFields.FirstOrDefault (it => it.DataTypeId == CG.LL.PF);
				if (nameField != null)
                    name = ALL.jvq (Pelvedor.DataManager.GetValue<CMSListContent> (RS, nameField));
			}
			else {
                name = ALL.jvq (RS.GetValue (FK));
			}
			
			var notesField = LK;
			if (!string.IsNullOrEmpty (notesField)) {
				notes = ALL.jvq (RS.GetValue (notesField));
			}
			
			var contactService = Pelvedor.IoC.ServiceLocator.Default.Resolve<APF> ();
			if (contactService != null) {
				var contact = new FOL ();
				
				if (!string.IsNullOrEmpty (phone))
					contact.D (IPC.D (126453), phone);
				
				if (!string.IsNullOrEmpty (email))
					contact.D (IPC.D (126476), email);
				
				if (!string.IsNullOrEmpty (address))
					contact.D (IPC.D (126550), address);
				
				if (!string.IsNullOrEmpty (company))
					contact.D (IPC.D (126596), company);
				
				if (!string.IsNullOrEmpty (name))
					contact.D (IPC.D (126636), name);
				
				if (!string.IsNullOrEmpty (notes))
					contact.D (IPC.D (147418), CKL.J (notes));
				
				contactService.D (contact);	
			}
			
		}

		/// <summary>
		/// Picks the title field: first one whose name or display name matches one of four keywords
		/// ignoring case and has a non-blank value in some KG item; failing that, the first CG.LL.D
		/// field under the same value test. A null KG skips the value test.
		/// </summary>
		protected JWF jpo ()
		{
			FDL structure = RS;
			if (structure == null)
				return null;

			var items = this.KG as ReadOnlyCollection<CMSListContent>;

            var keywords = new string[] { IPC.D (170470), IPC.D (86569), IPC.D (170479), IPC.D (84902) };
            var titleField = structure.DataFields.FirstOrDefault (it =>
            {
                var fieldName = it.Name.ToLower ();
                var displayName = it.DisplayName.ToLower ();

                return (keywords.Contains (fieldName, StringComparer.OrdinalIgnoreCase)
                        || keywords.Contains (displayName, StringComparer.OrdinalIgnoreCase))
                       && (items == null || items.Any (item => !string.IsNullOrWhiteSpace (ALL.jvq (Pelvedor.DataManager.GetValue<CMSListContent> (item, it)))));
            });

			if (titleField == null) {
                titleField = structure.DataFields.FirstOrDefault (it => it.DataTypeId == CG.LL.D
                    && (items == null || items.Any (item => !string.IsNullOrWhiteSpace (ALL.jvq (Pelvedor.DataManager.GetValue<CMSListContent> (item, it))))));
			}

			return titleField;
		}

		/// <summary>
		/// Returns a sibling view for D when an ancestor with a WEF controller exists and RS gives
		/// a structure; null when D is not a CMSListContent or either is missing.
		/// </summary>
		public virtual JAF SG (object D)
		{
			KTL.D (IPC.D (179018), D);
			var item = D as CMSListContent;
			if (item == null) {
				IIL.C (IPC.D (179047));
				return null;
			}

			var detailItem = Pelvedor.DataManager.FindParentOfControllerType (ApplicationItem, typeof(WEF), false);
			FDL structure = RS;
			if (detailItem != null && structure != null) {
				return Pelvedor.DataManager.CreateCmsSiblingView (detailItem, RS, item, (Type) null);
			}

			return null;
		}

		/// <summary>
		/// Switching to a different D carries over the two coordinate field settings, drops the
		/// cached share template and rebinds through XG; the same D changes nothing.
		/// </summary>
		public void DC (JAF D)
		{
			KTL.D (IPC.D (186925), D);

			if (ApplicationItem != D) {
				shareTemplate = null;
				D [IPC.D (155099)] = ApplicationItem [IPC.D (155099)];
				D [IPC.D (155126)] = ApplicationItem [IPC.D (155126)];
				ApplicationItem = D;

				XG ();
			}
		}

		private void TrackClose ()
		{
			if (RS != null) {
				YVL.C (YVL.PVL.D, YVL.BVL.R, AVL.D.R, RS.Id.ToString (), RS.Id.ToString ());
			}
		}

		private void TrackOpen ()
		{
			if (RS != null) {
				YVL.C (YVL.PVL.D, YVL.BVL.G, AVL.D.R, RS.Id.ToString (), RS.Id.ToString ());
			}
		}

		/// <summary>
		/// Gathers image, text and subject and calls Share. Image: with VE empty, the first CF or
		/// ZF field's value; when VE starts with an IPC.D prefix, VE itself; otherwise the value of
		/// the field VE names.
		/// </summary>
		internal override void EL ()
		{
			if (RS == null || (FDL)RS == null)
				return;
			var service = Pelvedor.IoC.ServiceLocator.Default.Resolve<IShareService> ();

			if (service == null)
				return;

			string text = null;
			string imageId = null;
			string subject = null;

			if (string.IsNullOrEmpty (VE)) {
				var imageField = ((FDL)RS).DataFields.FirstOrDefault (it => it.DataTypeId == CG.LL.CF || it.DataTypeId == CG.LL.ZF);
				if (imageField != null) {
					imageId = ALL.jvq (Pelvedor.DataManager.GetValue<CMSListContent> (RS, imageField));
				}
			} else if (VE.StartsWith (IPC.D (109566))) {
				imageId = VE;
			}
			else {
				imageId = ALL.jvq (RS.GetValue (VE));
			}

			// MB is read for its side effect of creating shareTemplate, which then builds the text
			// from RS.
			if (MB != null) {
				text = shareTemplate.BuildText (RS);
			}
			if (text != null) {
				// Two markers become line breaks before CKL.D processes the text.
				text = CKL.D (text.Replace (IPC.D (135376), Environment.NewLine).Replace (IPC.D (186940), Environment.NewLine));
			}

			if (string.IsNullOrEmpty (HE)) {
				var subjectField = ((FDL)RS).DataFields.FirstOrDefault (it => it.DataTypeId == CG.LL.PF);
				if (subjectField != null) {
					subject = ALL.jvq (Pelvedor.DataManager.GetValue<CMSListContent> (RS, subjectField));
				}
			} else {
				subject = ALL.jvq (RS.GetValue (HE));
			}

			service.Share (text, imageId, subject);

		}
		
		/// <summary>
		/// Runs on the thread-pool task from ZK: binds each VM view in edy.C, logging failures so
		/// the updates below still run. GK, US and JS are queued through A.OE.C, while
		/// UpdateNavigationButton runs here and posts its own result.
		/// </summary>
		private void BindControls ()
		{
			try
			{
				if (edy.C != null)
				{
					var bindables = edy.C.Where (it => it.Value.View is VM).Select (it => it.Value.View as VM);
					foreach (var bindable in bindables) {
						bindable.Bind ();
					}
				}
			}
			catch (Exception e)
			{
				IIL.Z (e);
			}

			FDL structure = RS;
			if (structure == null)
				return;

			A.OE.C (() =>
			{
				GK ();
				US ();
			});

			this.UpdateNavigationButton ();

			var hasContactField = !string.IsNullOrEmpty (CMSListExtensions.D (structure, it => IsContactDataType (it), 3));

			A.OE.C (() => JS (hasContactField && IE));
		}
	}
}
