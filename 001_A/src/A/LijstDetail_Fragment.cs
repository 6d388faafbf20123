/*
 * Shows one item of a data list as a detail screen. A script is taken from the settings, adapted
 * for one widget, replaced on tablets, or generated from the visible fields. It becomes a
 * controller whose views fill ScrollView, the item is bound to it, and checkout, share, map and
 * contact buttons are added to a bottom panel according to the settings and the item's fields.
 * OnWidgetStart runs DisplayScript, whose background BindControls task binds the views and then
 * decides the buttons; OnResume re-displays when that work finished before the fragment resumed.
 * Settings are read and lazily written through the screen's string indexer, so some property reads
 * store defaults that later reads reuse.
 */
using Environment = System.Environment;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.Widgets.DataList;
using MitaDex;

namespace A
{
	[RWJ (2130903162)]
	[FLJ ("LijstDetail", 0, "LijstDetail")]
	[FLJ ("Screen", 0, "screen")]
	[IWJ (2131427447)]
	internal class LijstDetail_Fragment : PN, MJJ, LE
	{
		/// <summary>
		/// The {0} placeholder receives the markup that is wrapped in a vertical container.
		/// </summary>
		internal const string HTML_TEMPLATE = "<container direction=\"vertical\">  {0}  </container>";
		internal const string TEMPLATE_PROPERTY = "template";
		internal const string SHARE_TEMPLATE_PROPERTY = "ShareTemplate";
		internal const string SHARE_IMAGE_FIELD_PROPERTY = "ShareImageField";
		internal const string NAV_TO_LOC_ENABLED_PROPERTY = "IsNavigateToLocationEnabled";
		internal const string CHECKOUT_ENABLED_PROPERTY = "IsCheckoutEnabled";
		internal const string LATITUDE_FIELD_PROPERTY = "LatitudeField";
		internal const string LONGITUDE_FIELD_PROPERTY = "LongitudeField";

		/// <summary>
		/// Static and shared by every instance; ExtractCodeField reads a named group from its
		/// match.
		/// </summary>
		static Regex codeFieldPattern = new Regex (BWU.J (192300));

		/// <summary>
		/// These buttons are created in code and added to LinAdditionalButtons, and each is null
		/// while hidden. The Show* methods and OnDestroyView detach their click handlers before
		/// passing them to AndroidExtensions.Y.
		/// </summary>
		DWButton checkoutButton;
		DWButton shareButton;
		DWButton mapButton;
		DWButton contactButton;

		/// <summary>
		/// The script was displayed while the fragment was already resumed
		/// </summary>
		protected bool displayRefreshed;

		/// <summary>
		/// The initialization has finished
		/// </summary>
		protected bool initialized;

		/// <summary>
		/// The controller that holds the views built from the script
		/// </summary>
		protected CDT ScriptController;

		/// <summary>
		/// The script the controller was built from
		/// </summary>
		protected string CurrentScript;

		/// <summary>
		/// Snapshot of the parent list's ungrouped items, taken on the first read of DPT. Nothing
		/// in this class resets it, so it stays fixed for the fragment's life.
		/// </summary>
		ReadOnlyCollection<CMSListContent> unGroupedResult;
		/// <summary>
		/// Cached BWT built from the template property. It is set to null by ExtractCodeField and
		/// SCT so that the next read of Template rebuilds it from the current text.
		/// </summary>
		BWT template;
		/// <summary>
		/// Read by LoadScript, which calls DCT after a successful build only while this is true.
		/// CreateScriptScope clears it.
		/// </summary>
		bool refreshScopeOnLoad;
		/// <summary>
		/// Set by LoadScript when the script text contains the share-button marker, and never set
		/// back to false here. While true, UpdateShareButton looks the button up in the script's
		/// views instead of creating one.
		/// </summary>
		bool hasScriptShareButton;
		/// <summary>
		/// Taken from the script text, starting at the marker and as long as the constant BWU.J
		/// (190692), then looked up through ScriptController.ZJ.
		/// </summary>
		string scriptShareButtonId;
		DWScrollView scrollView;
		LinearLayout linAdditionalButtons;
		LinearLayout linAdditionalButtonsContainer;

		public LijstDetail_Fragment ()
		{
		}

		protected LijstDetail_Fragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Gets or sets the script view host.
		/// </summary>
		/// <value>The script view host.</value>
		[BWJ (2131427476)]
		protected DWScrollView ScrollView {
			get {
				return scrollView;
			}
			set {
				scrollView = value;
			}
		}

		/// <summary>
		/// Container with the additional buttons
		/// </summary>
		[BWJ (2131427731)]
		LinearLayout LinAdditionalButtons {
			get {
				return linAdditionalButtons;
			}
			set {
				linAdditionalButtons = value;
			}
		}

		/// <summary>
		/// Outer container of the additional buttons
		/// </summary>
		[BWJ (2131427729)]
		LinearLayout LinAdditionalButtonsContainer {
			get {
				return linAdditionalButtonsContainer;
			}
			set {
				linAdditionalButtonsContainer = value;
			}
		}

		/// <summary>
		/// Loads the script asynchronously
		/// </summary>
		protected override async void OnWidgetStart ()
		{
			// The flags are reset first so that OnResume, which can run while the await below is
			// pending, does not refresh with state left over from an earlier start.
			base.OnWidgetStart ();
			initialized = false;
			displayRefreshed = false;
			Task displayTask = DisplayScript ();
			// A null task means LoadScript failed. The start is still marked finished, so OnResume
			// calls Refresh, which tries LoadScript again.
			if (displayTask == null) {
				initialized = true;
				displayRefreshed = false;
			} else {
				try {
					await displayTask;
					initialized = true;
					// If the fragment is not resumed yet, displayRefreshed stays false and
					// OnResume performs the refresh later. Exactly one of the two paths refreshes.
					if (IsResumed) {
						displayRefreshed = true;
						Refresh (true, null);
					}
				} catch (Exception e) {
					// On failure initialized stays false, so OnResume does not try to refresh a
					// screen whose binding threw.
					initialized = false;
					PET.GJ (BWU.J (590551), new object[] { e.ToString () });
				}
			}
			// Styling runs after the display attempt, whatever its outcome.
			LinAdditionalButtonsContainer.NotDestroyed (StyleButtonsContainer);
			// The separator wrapper is only needed for styling, so the using block disposes it
			// right away.
			using (View separator = FindViewById<View>(2131427730)) {
				separator.NotDestroyed (StyleSeparator);
			}
		}

		#region Activity life cycle

		/// <summary>
		/// Displays the script once more if the initialization finished before the fragment was resumed.
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();
			// This covers the case where the display task finished before the fragment was
			// resumed. If OnWidgetStart already refreshed, displayRefreshed is true and nothing
			// happens here.
			if (initialized && !displayRefreshed) {
				displayRefreshed = true;
				Refresh (true, null);
			}
		}

		public override void OnShow ()
		{
			base.OnShow ();
			TrackItemViewed ();
		}

		public override void OnHide ()
		{
			base.OnHide ();
			TrackItemOpened ();
		}

		/// <summary>
		/// Destroys the view.
		/// </summary>
		public override void OnDestroyView ()
		{
			// Unsubscribe the click handlers
			if (!hasScriptShareButton) {
				// Only the share button this class created is handled here. A share button
				// supplied by the script is not touched.
				shareButton.NotDestroyed<DWButton> (button => {
					button.QI -= ShareButton_Click;
					AndroidExtensions.Y (button);
				});
			}
			checkoutButton.NotDestroyed<DWButton> (button => {
				button.QI -= CheckoutButton_Click;
				AndroidExtensions.Y (button);
			});
			mapButton.NotDestroyed<DWButton> (button => {
				button.QI -= MapButton_Click;
				AndroidExtensions.Y (button);
			});
			contactButton.NotDestroyed<DWButton> (button => {
				button.QI -= ContactButton_Click;
				AndroidExtensions.Y (button);
			});
			base.OnDestroyView ();
		}

		#endregion

		#region Setup the user interface

		void ShareButton_Click (object sender, EventArgs e)
		{
			PCT ();
		}

		void CheckoutButton_Click (object sender, EventArgs e)
		{
			OnCheckoutButtonClick ();
		}

		void MapButton_Click (object sender, EventArgs e)
		{
			OnMapButtonClick ();
		}

		void ContactButton_Click (object sender, EventArgs e)
		{
			OnContactButtonClick ();
		}

		/// <summary>
		/// Shows the button container only if it holds at least one button
		/// </summary>
		void UpdateButtonsContainerVisibility ()
		{
			// Returns without change when AndroidExtensions.abd holds for the container. Otherwise
			// the container is hidden when the panel has no children and shown when it has any.
			if (AndroidExtensions.abd (LinAdditionalButtonsContainer))
				return;
			if (LinAdditionalButtons.ChildCount == 0) {
				LinAdditionalButtonsContainer.Visibility = ViewStates.Gone;
				return;
			}
			LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
		}

		void DisplayXml (KCT xmlElement, Action<CDT> callback)
		{
			LST.G (BWU.J (189407), xmlElement);
			// Without a callback the controller could not be handed back, so nothing is built and
			// the current views are left in place.
			if (callback == null) {
				PET.V (BWU.J (103616), new object[0]);
				return;
			}
			YW.LJ (false);
			// The old views are cleared before the new controller is built, so two script layouts
			// never stack in the scroll view.
			if (!AndroidExtensions.abd (ScrollView))
				ScrollView.RemoveAllViews ();
			CDT controller = BA.TJ (xmlElement, CurrentActivity, ScrollView, ApplicationItem.DP, this);
			// Passing null to the callback lets LoadScript's callback clear ScriptController, so a
			// failed build does not leave the previous controller in use.
			if (controller == null) {
				callback (null);
				return;
			}
			// When there is no scroll view to host it, the controller's root view is passed to
			// base.YKT instead.
			if (ScrollView == null)
				base.YKT (controller.VisualRoot);
			callback (controller);
		}

		void ScrollToTop ()
		{
			// The scroll is posted to run later, so ScrollView is checked again when the action
			// runs, because the view may be gone by then.
			UIManager.Post (() => {
				if (!AndroidExtensions.abd (ScrollView))
					ScrollView.FullScroll (FocusSearchDirection.Up);
			});
		}

		void ApplyButtonWeights ()
		{
			LinAdditionalButtons.NotDestroyed<LinearLayout> (buttonPanel => {
				if (buttonPanel.Visibility == ViewStates.Visible && buttonPanel.ChildCount > 0) {
					// The weight is the smaller of 0.5 and 1 divided by the number of buttons. For
					// example, 1 or 2 buttons get 0.5 each, 3 get about 0.33 and 4 get 0.25. This
					// replaces the weight of 1 set when each button is created.
					float weight = Math.Min (0.5f, 1f / buttonPanel.ChildCount);
					buttonPanel.ForEachChild<DWButton> (button => AndroidExtensions.H (button, weight));
				}
			});
		}

		void UpdateShareButton ()
		{
			// The script's own button is looked up by scriptShareButtonId. When the lookup finds
			// nothing, no handler is attached, but the panel is still updated.
			if (hasScriptShareButton) {
				// the script places its own share button
				shareButton = ScriptController.ZJ<DWButton> (scriptShareButtonId);
				if (shareButton != null)
					shareButton.QI += ShareButton_Click;
				UpdateButtonsContainerVisibility ();
				ApplyButtonWeights ();
				return;
			}
			// While VUT is false, an existing button is detached from its parent, passed to
			// AndroidExtensions.Y and dropped, and the panel layout is updated.
			if (shareButton != null && !VUT) {
				AndroidExtensions.RemoveFromParent<DWButton> (shareButton);
				AndroidExtensions.Y (shareButton);
				shareButton = null;
				UpdateButtonsContainerVisibility ();
				ApplyButtonWeights ();
				return;
			}
			if (VUT) {
				shareButton = new DWButton (CurrentActivity, DWButtonType.Button, ApplicationItem.DP, CacheMode.Lru);
				shareButton.Text = IZT.U[BWU.J (104693)];
				shareButton.TextSize = 14f;
				AndroidExtensions.H (shareButton, ApplicationItem.DP, "");
				shareButton.QI += ShareButton_Click;
				// A width of 0 with a weight lets LinearLayout divide the row among the buttons.
				// SetMargins takes pixel values. The same layout is repeated in the other
				// Show*Button methods.
				var layoutParams = new LinearLayout.LayoutParams (0, AndroidExtensions.Ios (40));
				layoutParams.SetMargins (5, 5, 5, 5);
				layoutParams.Weight = 1f;
				shareButton.LayoutParameters = layoutParams;
				// When the panel fails the abd check, the button is still created but never added,
				// and only a log entry through PET.O records it.
				if (!AndroidExtensions.abd (LinAdditionalButtons)) {
					LinAdditionalButtons.AddView (shareButton);
					LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				} else {
					PET.O (BWU.J (189440), new object[0]);
				}
				ApplyButtonWeights ();
			}
		}

		void ShowCheckoutButton (bool show)
		{
			// Hiding removes the button and sets the field to null, so a later call with show set
			// to true builds a fresh button.
			if (checkoutButton != null && !show) {
				AndroidExtensions.RemoveFromParent<DWButton> (checkoutButton);
				AndroidExtensions.Y (checkoutButton);
				checkoutButton = null;
				UpdateButtonsContainerVisibility ();
				ApplyButtonWeights ();
				return;
			}
			if (show) {
				checkoutButton = new DWButton (CurrentActivity, ApplicationItem.DP);
				checkoutButton.ButtonType = DWButtonType.Button;
				checkoutButton.Text = IZT.U[BWU.J (124588)];
				checkoutButton.TextSize = 14f;
				AndroidExtensions.H (checkoutButton, ApplicationItem.DP, "");
				checkoutButton.QI += CheckoutButton_Click;
				var layoutParams = new LinearLayout.LayoutParams (0, AndroidExtensions.Ios (40));
				layoutParams.SetMargins (5, 5, 5, 5);
				layoutParams.Weight = 1f;
				checkoutButton.LayoutParameters = layoutParams;
				LinAdditionalButtons.AddView (checkoutButton);
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				ApplyButtonWeights ();
			}
		}

		void ShowMapButton (bool show)
		{
			if (mapButton != null && !show) {
				AndroidExtensions.RemoveFromParent<DWButton> (mapButton);
				AndroidExtensions.Y (mapButton);
				mapButton = null;
				UpdateButtonsContainerVisibility ();
				ApplyButtonWeights ();
				return;
			}
			if (show) {
				mapButton = new DWButton (CurrentActivity, DWButtonType.Button, ApplicationItem.DP, CacheMode.Lru);
				mapButton.Text = IZT.U[BWU.J (189553)];
				mapButton.TextSize = 14f;
				AndroidExtensions.H (mapButton, ApplicationItem.DP, "");
				mapButton.QI += MapButton_Click;
				var layoutParams = new LinearLayout.LayoutParams (0, AndroidExtensions.Ios (40));
				layoutParams.SetMargins (5, 5, 5, 5);
				layoutParams.Weight = 1f;
				mapButton.LayoutParameters = layoutParams;
				LinAdditionalButtons.AddView (mapButton);
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				ApplyButtonWeights ();
			}
		}

		void ShowContactButton (bool show)
		{
			if (contactButton != null && !show) {
				AndroidExtensions.RemoveFromParent<DWButton> (contactButton);
				AndroidExtensions.Y (contactButton);
				contactButton = null;
				UpdateButtonsContainerVisibility ();
				ApplyButtonWeights ();
				return;
			}
			if (show) {
				contactButton = new DWButton (CurrentActivity, DWButtonType.Button, ApplicationItem.DP, CacheMode.Lru);
				contactButton.Text = IZT.U[BWU.J (124384)];
				contactButton.TextSize = 14f;
				AndroidExtensions.H (contactButton, ApplicationItem.DP, "");
				contactButton.QI += ContactButton_Click;
				var layoutParams = new LinearLayout.LayoutParams (0, AndroidExtensions.Ios (40));
				layoutParams.SetMargins (5, 5, 5, 5);
				layoutParams.Weight = 1f;
				contactButton.LayoutParameters = layoutParams;
				LinAdditionalButtons.AddView (contactButton);
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				ApplyButtonWeights ();
			}
		}

		protected override void XUT ()
		{
		}

		#endregion

		#region Properties of the screen

		/// <summary>
		/// The items of the parent list, if this screen is the detail of a list
		/// </summary>
		public virtual System.Collections.IList DPT {
			// Returns null when this screen is not a list detail or no list controller is found.
			// Otherwise, under the XC lock, it returns the cached snapshot; when the list had no
			// ungrouped result, an empty collection is cached instead of null.
			get {
				if (!IsListDetail ())
					return null;
				lock (XC) {
					ERT listController = DLExtensions.avw (ApplicationItem);
					if (listController == null)
						return null;
					if (unGroupedResult == null) {
						if (listController.UnGroupedResult != null)
							unGroupedResult = new ReadOnlyCollection<CMSListContent> (listController.UnGroupedResult);
						else
							unGroupedResult = new ReadOnlyCollection<CMSListContent> (new List<CMSListContent> ());
					}
					return unGroupedResult;
				}
			}
		}

		/// <summary>
		/// The item the screen is bound to
		/// </summary>
		public virtual object APT {
			get { return CurrentItem; }
		}

		/// <summary>
		/// Current template. If none is set, it is built from the title field.
		/// </summary>
		protected virtual BWT Template {
			get {
				// A default template is written only when the template property, the share image
				// property and ShareTitleField are all empty. The default is the title field's
				// name formatted with BWU.J (84679), or a localized text when no title field is
				// found.
				lock (XC) {
					if (string.IsNullOrEmpty (this[BWU.J (159848)])
					    && string.IsNullOrEmpty (this[BWU.J (159961)])
					    && string.IsNullOrEmpty (ShareTitleField)) {
						Pelvedor.DataModel.AMDataField titleField = FindTitleField ();
						if (titleField != null)
							this[BWU.J (159848)] = string.Format (BWU.J (84679), titleField.Name);
						else
							this[BWU.J (159848)] = IZT.U[BWU.J (173415)];
					}
					// The template is built once from the stored text and reused until template is
					// set to null.
					if (template == null)
						template = new BWT (this[BWU.J (159848)]);
					return template;
				}
			}
		}

		/// <summary>
		/// Field with the image to share. If not set, it is taken from a code field in the template.
		/// </summary>
		protected virtual string ShareImageField {
			get {
				// When the share image field is not set, the template is rendered by ZJ with the
				// template object itself as the argument, and the result is searched for a code
				// field. If nothing is found, the property stays empty and every read repeats this
				// search.
				if (string.IsNullOrEmpty (this[BWU.J (159961)])) {
					BWT currentTemplate = Template;
					string html = currentTemplate.ZJ ((object)currentTemplate);
					string codeField = ExtractCodeField (html);
					if (!string.IsNullOrEmpty (codeField))
						this[BWU.J (159961)] = codeField;
				}
				return this[BWU.J (159961)];
			}
			set {
				this[BWU.J (159961)] = value;
			}
		}

		string ExtractCodeField (string html)
		{
			// On a match this method also rewrites the template property and clears the cached
			// template, so reading ShareImageField can change what Template returns.
			Match codeFieldMatch = codeFieldPattern.Match (html);
			if (codeFieldMatch.Success) {
				string codeField = codeFieldMatch.Groups[BWU.J (102289)].Value;
				// The match length equals the text length only when the match covers the whole
				// text. In that case nothing would remain, so the localized fallback text becomes
				// the template.
				if (html.Length == codeFieldMatch.Groups[0].Length) {
					this[BWU.J (159848)] = IZT.U[BWU.J (173415)];
				} else {
					// The matched span is cut out. For example, in a 30-character text with a
					// match at index 10 of length 12, the 18 characters around it remain, and then
					// the BWU.J (189564) replacement is applied.
					this[BWU.J (159848)] = html.Remove (codeFieldMatch.Groups[0].Index, codeFieldMatch.Groups[0].Length)
						.Replace (BWU.J (189564), BWU.J (140838));
				}
				template = null;
				return codeField;
			}
			return string.Empty;
		}

		protected virtual string ShareTitleField {
			get {
				return this[BWU.J (189569)];
			}
			set {
				this[BWU.J (189569)] = value;
			}
		}

		internal override bool IsSharingEnabled {
			get {
				// Reading Template here can write the default template into the settings. In this
				// class Template never returns null, so the result then equals
				// base.IsSharingEnabled.
				if (base.IsSharingEnabled)
					return Template != null;
				return false;
			}
		}

		internal virtual bool IsNavigateToLocationEnabled {
			get {
				// The flag is stored as bool.ToString text by the setter and read back through
				// Global.DBBool.
				return Global.DBBool ((object)this[BWU.J (160165)]);
			}
			set {
				this[BWU.J (160165)] = value.ToString ();
			}
		}

		internal virtual bool IsCheckoutEnabled {
			get {
				// The stored flag goes to A.PHT.G together with whether a price field exists, and
				// A.IHJ.aex () must also hold for the result to be true.
				if (Global.DBBool ((object)A.PHT.G (this[BWU.J (124553)], (!string.IsNullOrEmpty (FindPriceField ())).ToString ())))
					return A.IHJ.aex ();
				return false;
			}
			set {
				this[BWU.J (124553)] = value.ToString ();
			}
		}

		internal virtual bool IsContactEnabled {
			get {
				return Global.DBBool ((object)this[BWU.J (189596)]);
			}
			set {
				this[BWU.J (189596)] = value.ToString ();
			}
		}

		internal virtual string DescriptionField {
			get {
				return A.PHT.G (this[BWU.J (189697)], BWU.J (189762));
			}
		}

		internal virtual string ImageField {
			get {
				return A.PHT.G (this[BWU.J (189785)], CMSListExtensions.J (CurrentData, field => field.DataTypeId == A.JD.TT.UJ || field.DataTypeId == A.JD.TT.CJ, 3));
			}
		}

		internal virtual string PriceField {
			get {
				return A.PHT.G (this[BWU.J (189838)], FindPriceField ());
			}
		}

		internal virtual string ContactPhoneField {
			get {
				string field = this[BWU.J (189891)];
				// With no stored setting, the first of two candidate keys that has a non-null
				// value in the item is chosen, otherwise a third key. The choice is stored so
				// later reads skip the lookup. Enumerable.First throws when CurrentItem is null
				// and CurrentData has no items.
				if (string.IsNullOrEmpty (field)) {
					CMSListContent item = CurrentItem;
					if (item == null)
						item = Enumerable.First<CMSListContent> (CurrentData);
					if (item != null) {
						if (item.GetValue (BWU.J (189922)) != null) {
							field = BWU.J (189922);
						} else if (item.GetValue (BWU.J (159161)) != null) {
							field = BWU.J (159161);
						} else {
							field = BWU.J (189686);
						}
						this[BWU.J (189891)] = field;
					}
				}
				return field;
			}
		}

		internal virtual string ContactEmailField {
			get {
				string field = this[BWU.J (189933)];
				// Unlike the phone lookup, a choice is stored only when one of the three keys has
				// a value. The result then goes to A.PHT.G together with the first field whose
				// data type counts as a contact type.
				if (string.IsNullOrEmpty (field)) {
					CMSListContent item = CurrentItem;
					if (item == null)
						item = Enumerable.First<CMSListContent> (CurrentData);
					if (item != null) {
						if (item.GetValue (BWU.J (189974)) != null) {
							field = BWU.J (189974);
							this[BWU.J (189933)] = field;
						} else if (item.GetValue (BWU.J (189995)) != null) {
							field = BWU.J (189995);
							this[BWU.J (189933)] = field;
						} else if (item.GetValue (BWU.J (190014)) != null) {
							field = BWU.J (190014);
							this[BWU.J (189933)] = field;
						}
					}
				}
				return A.PHT.G (field, CMSListExtensions.J (CurrentData, IsContactField, 3));
			}
		}

		internal virtual string ContactWebsiteField {
			get {
				string field = this[BWU.J (190023)];
				// Checks two candidate keys and has no further fallback, so when neither has a
				// value the unset setting is returned as it is.
				if (string.IsNullOrEmpty (field)) {
					CMSListContent item = CurrentItem;
					if (item == null)
						item = Enumerable.First<CMSListContent> (CurrentData);
					if (item != null) {
						if (item.GetValue (BWU.J (190060)) != null) {
							field = BWU.J (190060);
							this[BWU.J (190023)] = field;
						} else if (item.GetValue (BWU.J (190077)) != null) {
							field = BWU.J (190077);
							this[BWU.J (190023)] = field;
						}
					}
				}
				return field;
			}
		}

		internal virtual string ContactAddressField {
			get {
				return A.PHT.G (this[BWU.J (190092)], BWU.J (114605));
			}
		}

		internal virtual string ContactNameField {
			get {
				return A.PHT.G (this[BWU.J (190131)], CMSListExtensions.J (CurrentData, field => field.DataTypeId == A.JD.TT.PJ, 3));
			}
		}

		internal virtual string ContactNoteField {
			get {
				return A.PHT.G (this[BWU.J (190160)], BWU.J (189762));
			}
		}

		#endregion

		#region Data binding / work with the controller

		internal override Scope CreateScriptScope ()
		{
			// The scope wraps ScriptController only when a controller could be loaded under the
			// lock. Otherwise the failure is logged and the plain base scope is returned.
			lock (XC) {
				if (LoadScript (null)) {
					refreshScopeOnLoad = false;
					return new TDT (base.CreateScriptScope (), ScriptController);
				}
			}
			PET.O (BWU.J (190205), new object[0]);
			return base.CreateScriptScope ();
		}

		string FindPriceField ()
		{
			if (CurrentData == null)
				return null;
			// A field qualifies either by its data type or by a case-insensitive substring of its
			// name or display name. The result is null when there is no data.
			return CMSListExtensions.J (CurrentData, field =>
				field.DataTypeId == A.JD.TT.GJ
				|| field.Name.IndexOf (BWU.J (124479), StringComparison.OrdinalIgnoreCase) >= 0
				|| field.DisplayName.IndexOf (BWU.J (124479), StringComparison.OrdinalIgnoreCase) >= 0, 3);
		}

		/// <summary>
		/// Builds the controller from the script. Without a script, one is generated from the visible fields.
		/// </summary>
		bool LoadScript (string script = null)
		{
			lock (XC) {
				if (string.IsNullOrEmpty (script)) {
					// The script is the first of four settings handed through A.PHT.G in turn.
					script = A.PHT.G (A.PHT.G (A.PHT.G (this[BWU.J (105332)], this[BWU.J (190264)]), this[BWU.J (103165)]), this[BWU.J (190287)]);
					if (string.Equals (ApplicationItem.WidgetId, BWU.J (26065), StringComparison.OrdinalIgnoreCase))
						script = TransformScript (script, MRT.IsTablet);
					if (MRT.IsTablet) {
						string tabletScript = A.PHT.G (A.PHT.G (A.PHT.G (this[BWU.J (190300)], this[BWU.J (190331)]), this[BWU.J (190368)]), this[BWU.J (190395)]);
						if (!string.IsNullOrEmpty (tabletScript))
							script = tabletScript;
					}
				}
				// An existing controller is reused when the resolved script is unchanged or no
				// script was recorded yet, so repeated refreshes do not rebuild the views.
				if (ScriptController != null && (CurrentScript == null || CurrentScript == script))
					return true;
				// The script as resolved from the settings is recorded before any generation, so a
				// generated script is matched again by the same empty setting on the next call.
				CurrentScript = script;
				if (string.IsNullOrEmpty (script)) {
					CJT data = CurrentData;
					if (data != null) {
						// Only visible, non-foreign fields are used, ordered by Order and then by
						// Name. Each field becomes one block from BuildFieldTemplate, and the
						// blocks are joined with newlines into BWU.J (190422).
						List<string> fieldTemplates = data.PJ
							.Where (field => field.IsVisible && !field.IsForeign)
							.OrderBy (field => field.Order)
							.ThenBy (field => field.Name)
							.Select (field => BuildFieldTemplate (field))
							.ToList ();
						script = string.Format (BWU.J (190422), string.Join (Environment.NewLine, fieldTemplates));
						if (string.IsNullOrEmpty (script)) {
							PET.O (BWU.J (190525), new object[0]);
							return false;
						}
					}
				}
				// The marker is searched case-insensitively, and only its presence and position
				// are used. Once it is found, UpdateShareButton looks the button up in the
				// script's views.
				if (script != null) {
					int index = script.IndexOf (BWU.J (190669), StringComparison.OrdinalIgnoreCase);
					if (index >= 0) {
						scriptShareButtonId = script.Substring (index, BWU.J (190692).Length);
						hasScriptShareButton = true;
					}
				}
				// When there is no data and no script, this parse receives an empty script, and a
				// null result makes the method return false.
				KCT xmlElement = CDT.ZJ (script);
				if (xmlElement == null) {
					PET.O (BWU.J (104704), new object[0]);
					return false;
				}
				// DisplayXml calls the callback synchronously, so ScriptController holds the new
				// controller, or null, when it is tested just after.
				DisplayXml (xmlElement, controller => ScriptController = controller);
				if (ScriptController != null) {
					if (refreshScopeOnLoad)
						DCT ();
					return true;
				}
				PET.O (BWU.J (190715), new object[0]);
				return false;
			}
		}

		/// <summary>
		/// Adapts the alignment of the elements in the script to the configured setting
		/// </summary>
		string TransformScript (string script, bool storeResult)
		{
			var elementPattern = new Regex (BWU.J (190770));
			// The setting is read as an integer, with BWU.J (331) as the value given to A.PHT.G
			// for when it is unset, and cast to the HCT enum.
			var alignmentSetting = (NCT.HCT)Global.DBInt ((object)A.PHT.G (this[BWU.J (190819)], BWU.J (331)));
			string result = script.Replace (BWU.J (190850), BWU.J (190875));
			result = elementPattern.Replace (result, match => {
				// Only HCT.J selects right alignment. G, T, U and any other value keep the left
				// alignment set above.
				DWAlignment alignment = DWAlignment.Left;
				switch (alignmentSetting) {
				case A.NCT.HCT.J:
					alignment = DWAlignment.Right;
					break;
				case A.NCT.HCT.G:
				case A.NCT.HCT.T:
				case A.NCT.HCT.U:
					alignment = DWAlignment.Left;
					break;
				}
				// Each match is rewritten with its captured group, the setting's enum text and the
				// chosen alignment.
				return string.Format (BWU.J (590668), match.Groups[BWU.J (590771)].Value, alignmentSetting, alignment);
			});
			if (storeResult)
				this[BWU.J (190331)] = result;
			return result;
		}

		string BuildFieldTemplate (Pelvedor.DataModel.AMDataField field)
		{
			var builder = new StringBuilder ();
			builder.AppendLine (BWU.J (190952));
			// Underscores in the display name become spaces, so "Opening_Hours" shows as "Opening
			// Hours". The next branches choose one of three markup formats by data type group.
			builder.AppendFormat (BWU.J (191128), field.DisplayName.Replace ('_', ' '));
			Guid dataTypeId = field.DataTypeId;
			if (dataTypeId == A.JD.TT.UJ || dataTypeId == A.JD.TT.CJ || dataTypeId == A.JD.TT.PT) {
				builder.AppendFormat (BWU.J (191298), field.Name);
			} else if (dataTypeId == A.JD.TT.WJ || dataTypeId == A.JD.TT.PJ || dataTypeId == A.JD.TT.HJ) {
				builder.AppendFormat (BWU.J (191566), field.Name);
			} else {
				builder.AppendFormat (BWU.J (191722), field.Name);
			}
			builder.AppendLine (BWU.J (191912));
			return builder.ToString ();
		}

		protected virtual bool IsListDetail ()
		{
			// A parent whose widget id matches the constant counts as a list without checking its
			// controller type. Otherwise the parent's controller type must derive from
			// DLController.
			if (ApplicationItem.Parent != null
			    && !string.IsNullOrEmpty (ApplicationItem.Parent.WidgetId)
			    && ApplicationItem.Parent.WidgetId.Equals (BWU.J (24313), StringComparison.OrdinalIgnoreCase))
				return true;
			if (ApplicationItem.Parent != null && ApplicationItem.Parent.ControllerType != null)
				return typeof (Pelvedor.Widgets.DLController).IsAssignableFrom (ApplicationItem.Parent.ControllerType);
			return false;
		}

		/// <summary>
		/// Displays the script for the current item and binds the controls in the background
		/// </summary>
		protected virtual Task DisplayScript ()
		{
			// A null result tells OnWidgetStart that there is nothing to await.
			if (!LoadScript (null)) {
				PET.O (BWU.J (191937), new object[0]);
				return null;
			}
			if (SelectedItem == null)
				SelectedItem = CurrentItem;
			lock (XC) {
				// The data is bound synchronously under the lock, and only the view binding and
				// button decisions run on the thread pool through Task.Run. The returned task is
				// what OnWidgetStart awaits.
				ScriptController.Script = Script;
				ScriptController.BindData (CurrentItem, false);
				return Task.Run (() => BindControls ());
			}
		}

		void BindControls ()
		{
			// Errors from view binding are logged and not rethrown, so the task still completes
			// and the buttons below are updated.
			try {
				if (ScriptController.Controls != null) {
					IEnumerable<QR> bindableViews = ScriptController.Controls
						.Where (pair => pair.Value.View is QR)
						.Select (pair => pair.Value.View as QR);
					foreach (QR bindableView in bindableViews)
						bindableView.Bind ();
				}
			} catch (Exception e) {
				PET.GJ (e);
			}
			CJT data = CurrentData;
			if (data == null)
				return;
			// Checkout and share are updated together inside one YW.LJ call. UpdateMapButton is
			// called directly because it computes its state here and passes only the ShowMapButton
			// call to YW.LJ.
			YW.LJ (() => {
				UpdateCheckoutButton ();
				UpdateShareButton ();
			});
			UpdateMapButton ();
			// Whether a contact-type field exists is computed here, before the lambda is passed,
			// and the contact button needs that and IsContactEnabled.
			bool hasContactField = !string.IsNullOrEmpty (CMSListExtensions.J (data, IsContactField, 3));
			YW.LJ (() => ShowContactButton (hasContactField && IsContactEnabled));
		}

		bool IsContactField (Pelvedor.DataModel.AMDataField field)
		{
			var contactTypes = new Guid[] { A.JD.TT.U, A.JD.TT.T, A.JD.TT.D };
			return contactTypes.Contains (field.DataTypeId);
		}

		protected virtual void UpdateCheckoutButton ()
		{
			// Both the checkout setting and a resolved price field are required; without either,
			// an existing button is removed.
			if (!IsCheckoutEnabled || string.IsNullOrEmpty (PriceField)) {
				ShowCheckoutButton (false);
				return;
			}
			ShowCheckoutButton (true);
		}

		/// <summary>
		/// Shows the map button if the current item has a valid latitude and longitude
		/// </summary>
		void UpdateMapButton ()
		{
			CJT data = CurrentData;
			if (data == null)
				return;
			string latitudeField = A.PHT.G (this[BWU.J (158078)], CMSListExtensions.J (data, field => field.DataTypeId == Pelvedor.Environment.DataTypes.Latitude, 3));
			string longitudeField = A.PHT.G (this[BWU.J (158105)], CMSListExtensions.J (data, field => field.DataTypeId == Pelvedor.Environment.DataTypes.Longitude, 3));
			bool showMapButton = false;
			// All four conditions must hold: navigation is enabled, both field names are known,
			// and a map service is registered. Then both item values must give a number through
			// Global.DBDoubleNull; if either gives null, the button stays hidden.
			if (IsNavigateToLocationEnabled
			    && !string.IsNullOrEmpty (latitudeField)
			    && !string.IsNullOrEmpty (longitudeField)
			    && Pelvedor.IoC.ServiceLocator.Default.IsTypeRegistered (typeof (MWJ))) {
				var item = APT as CMSListContent;
				if (item != null) {
					double? longitude = Global.DBDoubleNull (item.GetValue (longitudeField));
					double? latitude = Global.DBDoubleNull (item.GetValue (latitudeField));
					if (longitude.HasValue && latitude.HasValue)
						showMapButton = true;
				}
			}
			YW.LJ (() => ShowMapButton (showMapButton));
		}

		protected virtual void Refresh (bool scrollToTop = true, string script = null)
		{
			lock (XC) {
				// A script passed in replaces the configured one. When the controller was reused
				// or rebuilt, the item is bound again, falling back to an empty CMSListContent
				// when there is no item, so the views are cleared.
				if (LoadScript (script)) {
					YW.LJ (() => ScriptController.BindData (APT ?? new CMSListContent (), false), this);
					if (scrollToTop)
						ScrollToTop ();
				}
			}
		}

		#endregion

		#region Actions

		/// <summary>
		/// Adds the current item to the checkout.
		/// </summary>
		protected virtual void OnCheckoutButtonClick ()
		{
			if (A.IHJ.aex ()) {
				if (CurrentItem != null) {
					// The checkout entry starts as a copy of the current item. Its name,
					// description, image and price are then filled from the configured fields, and
					// the screen returned by A.IHJ.YHT is passed to WCT.
					var checkoutItem = new CMSListContent (CurrentItem);
					checkoutItem.Name = Global.DBString (CurrentItem.GetValue (WHT));
					checkoutItem.Description = Global.DBString (CurrentItem.GetValue (DescriptionField));
					checkoutItem.ImageId = Global.DBString (CurrentItem.GetValue (ImageField));
					checkoutItem[BWU.J (167442)] = Global.DBString (CurrentItem.GetValue (PriceField));
					XGT checkoutScreen = A.IHJ.YHT (checkoutItem);
					if (checkoutScreen != null)
						WCT (checkoutScreen, true);
				}
			}
		}

		/// <summary>
		/// Navigates to the location of the current item.
		/// </summary>
		protected virtual void OnMapButtonClick ()
		{
			// When MRT.EJ holds, an alert with one button is shown and no navigation is attempted.
			if (MRT.EJ) {
				HWJ alertService = Pelvedor.IoC.ServiceLocator.Default.Resolve<HWJ> ();
				alertService.X (string.Empty, IZT.U[BWU.J (192062)], new string[] { IZT.U[BWU.J (192198)] }, null, false);
				return;
			}
			try {
				// Resolving the service comes first, so a missing registration throws
				// UnregisteredTypeException and hides the button even when the item has no
				// coordinates.
				MWJ mapService = Pelvedor.IoC.ServiceLocator.Default.Resolve<MWJ> ();
				CJT data = CurrentData;
				if (data == null)
					return;
				string latitudeField = A.PHT.G (this[BWU.J (158078)], CMSListExtensions.J (data, field => field.DataTypeId == Pelvedor.Environment.DataTypes.Latitude, 3));
				string longitudeField = A.PHT.G (this[BWU.J (158105)], CMSListExtensions.J (data, field => field.DataTypeId == Pelvedor.Environment.DataTypes.Longitude, 3));
				if (!string.IsNullOrEmpty (latitudeField) && !string.IsNullOrEmpty (longitudeField)) {
					var item = APT as CMSListContent;
					if (item != null) {
						double? longitude = Global.DBDoubleNull (item.GetValue (longitudeField));
						double? latitude = Global.DBDoubleNull (item.GetValue (latitudeField));
						if (longitude.HasValue && latitude.HasValue)
							mapService.NavigateToLocation (latitude.Value, longitude.Value);
					}
				}
			} catch (UnregisteredTypeException) {
				YW.LJ (() => ShowMapButton (false));
			}
		}

		/// <summary>
		/// Saves the details of the current item as a contact.
		/// </summary>
		protected virtual void OnContactButtonClick ()
		{
			string phone = null;
			string email = null;
			string website = null;
			string address = null;
			string name = null;
			string note = null;

			// A missing phone number is only logged; the contact is still built from the other
			// fields.
			string phoneField = ContactPhoneField;
			if (!string.IsNullOrEmpty (phoneField))
				phone = Global.DBString (CurrentItem.GetValue (phoneField));
			if (string.IsNullOrEmpty (phone))
				PET.O (BWU.J (192213), new object[0]);

			string emailField = ContactEmailField;
			string websiteField = ContactWebsiteField;
			if (!string.IsNullOrEmpty (emailField))
				email = Global.DBString (CurrentItem.GetValue (emailField));
			if (!string.IsNullOrEmpty (websiteField))
				website = Global.DBString (CurrentItem.GetValue (websiteField));

			string addressField = ContactAddressField;
			if (!string.IsNullOrEmpty (addressField))
				address = Global.DBString (CurrentItem.GetValue (addressField));

			// Without a configured name field, the name comes from the first field of data type
			// PJ.
			if (string.IsNullOrEmpty (ContactNameField)) {
				Pelvedor.DataModel.AMDataField titleField = CurrentData.PJ.FirstOrDefault (field => field.DataTypeId == A.JD.TT.PJ);
				if (titleField != null)
					name = Global.DBString (EIT.Q<CMSListContent> (CurrentItem, titleField));
			} else {
				name = Global.DBString (CurrentItem.GetValue (ContactNameField));
			}

			string noteField = ContactNoteField;
			if (!string.IsNullOrEmpty (noteField))
				note = Global.DBString (CurrentItem.GetValue (noteField));

			XPJ contactService = Pelvedor.IoC.ServiceLocator.Default.Resolve<XPJ> ();
			if (contactService != null) {
				var contact = new RET ();
				// Only non-empty values are added to the contact, and the note is passed through
				// A.QHT.I first. Nothing is saved when no XPJ service resolves.
				if (!string.IsNullOrEmpty (phone))
					contact.J (BWU.J (125181), phone);
				if (!string.IsNullOrEmpty (email))
					contact.J (BWU.J (125204), email);
				if (!string.IsNullOrEmpty (website))
					contact.J (BWU.J (125278), website);
				if (!string.IsNullOrEmpty (address))
					contact.J (BWU.J (125324), address);
				if (!string.IsNullOrEmpty (name))
					contact.J (BWU.J (125364), name);
				if (!string.IsNullOrEmpty (note))
					contact.J (BWU.J (149972), A.QHT.I (note));
				contactService.G (contact);
			}
		}

		/// <summary>
		/// Finds the field that serves as the title of the items
		/// </summary>
		protected Pelvedor.DataModel.AMDataField FindTitleField ()
		{
			CJT data = CurrentData;
			if (data == null)
				return null;
			var listItems = DPT as ReadOnlyCollection<CMSListContent>;
			var titleNames = new string[] { BWU.J (173482), BWU.J (86083), BWU.J (173491), BWU.J (84378) };
			// The first pass matches field or display names against four title names, ignoring
			// case. When the parent list items are known, a field also needs a non-blank value in
			// at least one item. The second pass accepts the first field of data type G that meets
			// the same value test, and the result is null when neither pass finds one.
			Pelvedor.DataModel.AMDataField titleField = data.PJ.FirstOrDefault (field => {
				string fieldName = field.Name.ToLower ();
				string displayName = field.DisplayName.ToLower ();
				if (titleNames.Contains (fieldName, StringComparer.OrdinalIgnoreCase) || titleNames.Contains (displayName, StringComparer.OrdinalIgnoreCase)) {
					if (listItems != null)
						return listItems.Any (item => !string.IsNullOrWhiteSpace (Global.DBString (EIT.Q<CMSListContent> (item, field))));
					return true;
				}
				return false;
			});
			if (titleField == null) {
				titleField = data.PJ.FirstOrDefault (field =>
					field.DataTypeId == A.JD.TT.G
					&& (listItems == null || listItems.Any (item => !string.IsNullOrWhiteSpace (Global.DBString (EIT.Q<CMSListContent> (item, field))))));
			}
			return titleField;
		}

		public virtual XGT PPT (object item)
		{
			LST.G (BWU.J (184830), item);
			var listItem = item as CMSListContent;
			// Only CMSListContent items can open a screen. The screen comes from EIT.X, using the
			// enclosing DLController screen and the current data, and is null when either is
			// missing.
			if (listItem == null) {
				PET.O (BWU.J (184859), new object[0]);
				return null;
			}
			XGT listScreen = EIT.Q (ApplicationItem, typeof (Pelvedor.Widgets.DLController), false);
			CJT data = CurrentData;
			if (listScreen != null && data != null)
				return EIT.X (listScreen, CurrentData, listItem, null);
			return null;
		}

		public void SCT (XGT screen)
		{
			LST.G (BWU.J (192276), screen);
			// Switching to another screen keeps the latitude and longitude field settings by
			// copying them onto it. Clearing template makes Template rebuild from the new screen's
			// settings, and the refresh reloads the script for it. Passing the current screen does
			// nothing.
			if (ApplicationItem != screen) {
				template = null;
				screen[BWU.J (158078)] = ApplicationItem[BWU.J (158078)];
				screen[BWU.J (158105)] = ApplicationItem[BWU.J (158105)];
				ApplicationItem = screen;
				Refresh (true, null);
			}
		}

		void TrackItemOpened ()
		{
			// Nothing is reported without a current item; the item id is sent in both id
			// positions.
			if (CurrentItem != null)
				WRT.DJ (WRT.EXT.G, WRT.YXT.C, MRT.WJ.DP, CurrentItem.Id.ToString (), CurrentItem.Id.ToString (), null, null);
		}

		void TrackItemViewed ()
		{
			if (CurrentItem != null)
				WRT.DJ (WRT.EXT.G, WRT.YXT.U, MRT.WJ.DP, CurrentItem.Id.ToString (), CurrentItem.Id.ToString (), null, null);
		}

		/// <summary>
		/// Shares the current item.
		/// </summary>
		internal override void Share ()
		{
			// Sharing needs an item, data and a resolved IShareService; otherwise it returns
			// silently.
			if (CurrentItem == null || CurrentData == null)
				return;
			IShareService shareService = Pelvedor.IoC.ServiceLocator.Default.Resolve<IShareService> ();
			if (shareService == null)
				return;
			string message = null;
			string url = null;
			string subject = null;

			// image
			if (string.IsNullOrEmpty (ShareImageField)) {
				Pelvedor.DataModel.AMDataField imageField = CurrentData.PJ.FirstOrDefault (field => field.DataTypeId == A.JD.TT.UJ || field.DataTypeId == A.JD.TT.CJ);
				if (imageField != null)
					url = Global.DBString (EIT.Q<CMSListContent> (CurrentItem, imageField));
			} else if (ShareImageField.StartsWith (BWU.J (108445))) {
				url = ShareImageField;
			} else {
				url = Global.DBString (CurrentItem.GetValue (ShareImageField));
			}

			// message
			if (Template != null)
				message = template.ZJ ((object)CurrentItem);
			if (message != null)
				message = Pelvedor.DataExtensions.RemoveHtmlTags (message.Replace (BWU.J (134251), Environment.NewLine).Replace (BWU.J (192291), Environment.NewLine));

			// subject
			if (string.IsNullOrEmpty (ShareTitleField)) {
				Pelvedor.DataModel.AMDataField titleField = CurrentData.PJ.FirstOrDefault (field => field.DataTypeId == A.JD.TT.PJ);
				if (titleField != null)
					subject = Global.DBString (EIT.Q<CMSListContent> (CurrentItem, titleField));
			} else {
				subject = Global.DBString (CurrentItem.GetValue (ShareTitleField));
			}
			shareService.Share (message, url, subject);
		}

		#endregion

		void StyleButtonsContainer (LinearLayout container)
		{
			// The background is derived through DCJ.T from a theme color with the factor 0.8; the
			// separator uses 0.5.
			container.SetBackgroundColor (DCJ.T (ApplicationItem.DP.H[BWU.J (110779)], 0.8f));
		}

		void StyleSeparator (View separator)
		{
			separator.SetBackgroundColor (DCJ.T (ApplicationItem.DP.SubscriptColor, 0.5f));
		}
	}
}
