/*
 * Shows one content record as a detail screen built from a layout script. The script comes from
 * the item settings: tablet settings override phone ones, the score widget gets its score markup
 * rewritten, and an empty script is generated from the visible columns. InitializeVisuals starts
 * InitializeContent, which parses the script into the ContentLayout held in Proxy, fills it, and
 * runs SetupBindings on a background task; SetupBindings binds the views and then decides on the
 * UI thread which checkout, share, navigate and contact buttons appear in the banner row. Content
 * is displayed once the content task has finished and the fragment is resumed, whichever comes
 * last, as tracked by _isContentAvailable and _isViewCreated. Field names for sharing, checkout,
 * navigation and contact cards come from item settings first and otherwise fall back to column
 * data types or fields present on the content, and several getters write the chosen fallback back
 * into the settings.
 */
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
using Android.Graphics;
using static Pelvedor.Environment;

namespace Pelvedor
{
	using Pelvedor.IoC;
	using Pelvedor.Scripting;
	using Pelvedor.Services;
	using Pelvedor.Widgets.DataList;

	[FragmentContainer(2131427447)]
	[WidgetRegistration("LijstDetail", 0, "LijstDetail")]
	[WidgetRegistration("Screen", 0, "screen")]
	[FragmentView(2130903162)]
	internal partial class DetailFragment : ScopeFragment, IDecoratorModel, IContentControl
	{
		#region Constants

		/// <summary>
		/// Format string with a single {0} slot that wraps a piece of layout markup in a vertical
		/// container element.
		/// </summary>
		internal const string SingleContentContainerFormat = "<container direction=\"vertical\">  {0}  </container>";

		/// <summary>
		/// Parameter names for the layout template, sharing, navigation and checkout settings of
		/// the application item.
		/// </summary>
		internal const string TemplateParameter = "template";
        internal const string ShareTemplateParameter = "ShareTemplate";

        internal const string ShareImageFieldNameParameter = "ShareImageField";

		internal const string IsNavigateToLocationEnabled = "IsNavigateToLocationEnabled";
		internal const string IsCheckoutEnabled = "IsCheckoutEnabled";
		internal const string LatitudeFieldNameParameter = "LatitudeField";
		internal const string LongitudeFieldNameParameter = "LongitudeField";

		#endregion

		#region Fields

		/// <summary>
		/// Banner buttons created on demand by the Setup*Button methods; each is null while hidden,
		/// and OnDestroyView unhooks and releases them.
		/// </summary>
		private DWButton _checkoutButton;
		private DWButton _shareButton;
		private DWButton _navigateButton;
		private DWButton _contactButton;

		/// <summary>
		/// _isContentAvailable is set once the InitializeContent task ends without error or when
		/// there was no task; _isViewCreated records that InitializeVisuals already displayed that
		/// content, so OnResume does not repeat it.
		/// </summary>
		protected bool _isContentAvailable;
		protected bool _isViewCreated;

		/// <summary>
		/// Proxy is the layout built from the current script and is reused while the script is
		/// unchanged; _lastScriptData holds the script it was last built from.
		/// </summary>
		protected ContentLayout Proxy;
		protected string _lastScriptData;

		#region Async content events

		/// <summary>
		/// Lazily built read-only snapshot of the parent data list's ungrouped rows, filled by
		/// UnGroupedResult and then kept.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> _unGroupedResult;
		/// <summary>
		/// Parsed share template; it is cleared whenever the template text or the application item
		/// changes, so the next ShareTemplate read parses it again.
		/// </summary>
		private TextTemplate _shareTemplate;
		/// <summary>
		/// Cleared by InitializeScope; while set, a successful layout build in
		/// TryGenerateControlFromContentLayout calls RebuildScope.
		/// </summary>
		private bool _refreshScopeRequested;
		/// <summary>
		/// Set when the layout script declares its own share button. SetupShareButton then hooks
		/// that control through _layoutShareButtonId instead of creating one, and OnDestroyView
		/// leaves it alone.
		/// </summary>
		private bool _hasLayoutShareButton;
		private string _layoutShareButtonId;

		#endregion

		#endregion

		public DetailFragment()
		{

		}

		/// <summary>
		/// Constructor used by the Android runtime when it wraps an existing Java instance.
		/// </summary>
		protected DetailFragment(IntPtr ptr, JniHandleOwnership transfer) : base(ptr, transfer)
		{
		}

		#region Properties

		/// <summary>
		/// Compiled once for all instances; ExtractShareImageField uses it to find an image-field
		/// reference inside the share template text.
		/// </summary>
		private static readonly Regex ShareTemplateRegex = new Regex(StringTable.Get(192395));

		#region Views/Layout

		/// <summary>
		/// Host for the generated content views; it is emptied before each new layout is created.
		/// </summary>
		[ViewBinding(2131427476)]
		protected DWScrollView ScrollView { get; set; }

		/// <summary>
		/// Row holding the banner buttons; its child count drives the container's visibility and
		/// the button weights.
		/// </summary>
		[ViewBinding(2131427731)]
        private LinearLayout LinAdditionalButtons { get; set; }

		/// <summary>
		/// Container around the button row, tinted in InitializeVisuals and hidden by
		/// FinishLayoutInitialization when the row is empty.
		/// </summary>
		[ViewBinding(2131427729)]
		private LinearLayout LinAdditionalButtonsContainer { get; set; }

		#endregion

		#endregion

		#region Initializing UI

		/// <summary>
		/// Resets both flags, then awaits the content task. If the fragment is already resumed when
		/// the task ends, the content is displayed here; otherwise OnResume displays it later. A
		/// null task means no layout could be built, yet content still counts as available, so
		/// OnResume retries through OnContentSelected. An exception is logged and leaves content
		/// unavailable, and OnResume then shows nothing.
		/// </summary>
		protected override async void InitializeVisuals()
		{
			base.InitializeVisuals();

			this._isContentAvailable = false;
			this._isViewCreated = false;

			var contentTask = this.InitializeContent();
			if (contentTask != null)
			{
				try
				{
					await contentTask;
					this._isContentAvailable = true;
					if (this.IsResumed)
					{
						this._isViewCreated = true;
						this.OnContentSelected(true, null);
					}
				}
				catch (Exception exception)
				{
					this._isContentAvailable = false;
					Log.Exception(StringTable.Get(590255), exception.ToString());
				}
			}
			else
			{
				this._isContentAvailable = true;
				this._isViewCreated = false;
			}

			// These tints run only after the content wait has finished or failed. The container
			// gets a design color looked up by name at 80% alpha, and the divider gets the
			// subscript color at 50%.
			this.LinAdditionalButtonsContainer.NotDestroyed(container =>
				container.SetBackgroundColor(ColorHelper.WithAlpha(this.ApplicationItem.Design.Colors[StringTable.Get(110500)], 0.8f)));

			using (var divider = this.FindView<View>(2131427730))
			{
				divider.NotDestroyed(view =>
					view.SetBackgroundColor(ColorHelper.WithAlpha(this.ApplicationItem.Design.SubscriptColor, 0.5f)));
			}
		}

		/// <summary>
		/// Completes the deferred display when content finished loading before the fragment
		/// resumed. _isViewCreated is not set here, so every later resume repopulates the layout
		/// and scrolls it to the top again.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			if (this._isContentAvailable)
			{
				if (!this._isViewCreated)
				{
					this.OnContentSelected(true, null);
				}
			}
        }

		/// <summary>
		/// Tracks an open event for the current content each time the fragment becomes visible, and
		/// a close event each time it is hidden.
		/// </summary>
		public override void OnShown()
		{
			base.OnShown();
			this.TrackShown();
		}

		public override void OnHidden()
		{
			base.OnHidden();
			this.TrackHidden();
		}

		/// <summary>
		/// Unhooks the click handlers and releases each banner button before the base class tears
		/// the view down. A share button that came from the generated layout is skipped, because it
		/// belongs to Proxy and was not created here.
		/// </summary>
		public override void OnDestroyView()
		{
			if (!this._hasLayoutShareButton)
			{
				this._shareButton.NotDestroyed(this.UnBindDetailShareButtonControlState);
			}
			this._checkoutButton.NotDestroyed(this.UnBindCheckOutControlState);
			this._navigateButton.NotDestroyed(this.UnBindDetailButtonControlState);
			this._contactButton.NotDestroyed(this.UnBindContactControlState);
			base.OnDestroyView();
		}

		#endregion

		#region Control events

		/// <summary>
		/// The click handlers only forward to the overridable action methods, so subclasses can
		/// change behaviour without touching the event wiring.
		/// </summary>
		private void On_ShareButton_ButtonClick(object sender, System.EventArgs e)
		{
			this.OpenShareMenu();
		}

		private void On_CheckoutButton_ButtonClick(object sender, System.EventArgs e)
		{
			this.OnCheckoutButtonClicked();
		}

		private void On_NavigateButton_ButtonClick(object sender, System.EventArgs e)
		{
			this.OnNavigateButtonClicked();
		}

		private void On_ContactButton_ButtonClick(object sender, System.EventArgs e)
		{
			this.OnContactButtonClicked();
		}

		#endregion

		#region Layout

		/// <summary>
		/// Shows the banner bar with additional buttons only when it holds buttons.
		/// </summary>
		private void FinishLayoutInitialization()
		{
            // Once the container view has been destroyed, there is nothing left to adjust.
            if (LinAdditionalButtonsContainer.IsDestroyed())
            {
				return;
			}

			if (this.LinAdditionalButtons.ChildCount == 0)
			{
                LinAdditionalButtonsContainer.Visibility = ViewStates.Gone;
			}
			else
			{
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
			}
		}

		/// <summary>
		/// Builds the content views of a parsed layout, then hands the result to the callback.
		/// </summary>
		/// <param name="command">Parsed content layout definition</param>
		/// <param name="finishCommand">Callback for the created content layout</param>
		private void InitializeFromContentCommand(ContentRequestResponse command, Action<ContentLayout> finishCommand)
		{
			DebugLog.Data(StringTable.Get(189502), command);

			// Without a callback there is nowhere to deliver the layout, so the command is logged
			// and dropped before any views are touched.
			if (finishCommand == null)
			{
				Log.Error(StringTable.Get(103337));
				return;
			}

			// Clears the busy indicator and the old views first, then lets ContentViewFactory
			// build views into ScrollView using the item design and this fragment.
			UiDispatcher.SetBusy(false);
			if (!ScrollView.IsDestroyed())
			{
				this.ScrollView.RemoveAllViews();
			}
			var scopeControl = ContentViewFactory.Create(command, this.Activity, this.ScrollView, this.ApplicationItem.Design, this);

			// A null factory result is still reported, so FinishContentInitialize sets Proxy to
			// null and TryGenerateControlFromContentLayout reports failure.
			if (scopeControl == null)
			{
				finishCommand(null);
				return;
			}

			// When there is no scroll view, the root of the new layout is passed to Setup.
			if (this.ScrollView == null)
			{
				var view = this.Setup(scopeControl.VisualRoot);
			}
			finishCommand(scopeControl);
		}

		/// <summary>
		/// Posted to the UI queue, and skipped if the scroll view has been destroyed by the time it
		/// runs.
		/// </summary>
		private void ScrollToTop()
		{
			UiDispatcher.Post(() =>
			{
				if (!this.ScrollView.IsDestroyed())
				{
					this.ScrollView.FullScroll(FocusSearchDirection.Up);
				}
			});
		}

		/// <summary>
		/// Gives every button in the visible row the same weight, capped at 0.5. For example, 1
		/// button gives min(0.5, 1) = 0.5, 2 buttons give 0.5 each, and 4 buttons give 0.25 each.
		/// </summary>
		private void UpdateButtonWeights()
		{
			this.LinAdditionalButtons.NotDestroyed(layout =>
			{
				if (layout.Visibility == ViewStates.Visible && layout.ChildCount > 0)
				{
					var weight = Math.Min(0.5f, 1f / layout.ChildCount);
					AndroidExtensions.ForEachChild<DWButton>(layout, button => AndroidExtensions.SetWeight(button, weight));
				}
			});
		}

		/// <summary>
		/// Has three paths. A share button declared in the layout is looked up and hooked.
		/// Otherwise, an existing generated button is removed once the fragment is no longer
		/// initialized. Otherwise, when the fragment is initialized, a new button is created and
		/// appended. Each path ends by re-evaluating the row's weights.
		/// </summary>
		private void SetupShareButton()
		{
			if (this._hasLayoutShareButton)
			{
				// The control id comes from TryGenerateControlFromContentLayout; if no control is
				// found, the share action stays unbound, but the bar is still updated.
				this._shareButton = this.Proxy.FindControl<DWButton>(this._layoutShareButtonId);
				if (this._shareButton != null)
				{
					this._shareButton.ButtonClick += this.On_ShareButton_ButtonClick;
				}
				this.FinishLayoutInitialization();
				this.UpdateButtonWeights();
				return;
			}

			if (this._shareButton != null && !this.IsInitialized)
			{
				AndroidExtensions.RemoveFromParent(this._shareButton);
				AndroidExtensions.Release(this._shareButton);
				this._shareButton = null;
				this.FinishLayoutInitialization();
				this.UpdateButtonWeights();
				return;
			}

			if (this.IsInitialized)
			{
				this._shareButton = new DWButton(this.Activity, DWButtonType.Button, this.ApplicationItem.Design, CacheMode.Lru);
				this._shareButton.Text = UIResources.Resources[StringTable.Get(104414)];
				this._shareButton.TextSize = 14f;
				AndroidExtensions.ApplyStyle(this._shareButton, this.ApplicationItem.Design, "");
				this._shareButton.ButtonClick += this.On_ShareButton_ButtonClick;

				// A zero width combined with a weight lets the row divide its width among the
				// buttons. The height is 40 passed through ToPixels, and the margins are 5 on each
				// side.
				var layoutParams = new LinearLayout.LayoutParams(0, AndroidExtensions.ToPixels(40));
				layoutParams.SetMargins(5, 5, 5, 5);
				layoutParams.Weight = 1f;
				this._shareButton.LayoutParameters = layoutParams;

				// If the row is gone, the button is created but not attached, and only a warning
				// is logged.
				if (!this.LinAdditionalButtons.IsDestroyed())
				{
					this.LinAdditionalButtons.AddView(this._shareButton);
					this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				}
				else
				{
					Log.Warning(StringTable.Get(189535));
				}
				this.UpdateButtonWeights();
			}
		}

		/// <summary>
		/// With visible false, an existing button is detached, released and cleared, and bar
		/// visibility is re-evaluated. With visible true, a new button is created and appended. It
		/// touches views, so SetupBindings reaches it through UiDispatcher.Run.
		/// </summary>
		private void SetupCheckoutButton(bool visible)
		{
			if (this._checkoutButton != null && !visible)
			{
				AndroidExtensions.RemoveFromParent(this._checkoutButton);
				AndroidExtensions.Release(this._checkoutButton);
				this._checkoutButton = null;
				this.FinishLayoutInitialization();
				this.UpdateButtonWeights();
				return;
			}

			if (visible)
			{
				this._checkoutButton = new DWButton(this.Activity, this.ApplicationItem.Design);
				this._checkoutButton.ButtonType = DWButtonType.Button;
				this._checkoutButton.Text = UIResources.Resources[StringTable.Get(124309)];
				this._checkoutButton.TextSize = 14f;
				AndroidExtensions.ApplyStyle(this._checkoutButton, this.ApplicationItem.Design, "");
				this._checkoutButton.ButtonClick += this.On_CheckoutButton_ButtonClick;

				var layoutParams = new LinearLayout.LayoutParams(0, AndroidExtensions.ToPixels(40));
				layoutParams.SetMargins(5, 5, 5, 5);
				layoutParams.Weight = 1f;
				this._checkoutButton.LayoutParameters = layoutParams;

				this.LinAdditionalButtons.AddView(this._checkoutButton);
				this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				this.UpdateButtonWeights();
			}
		}

		/// <summary>
		/// Follows the same remove-or-create pattern as SetupCheckoutButton. UpdateNavigateButton
		/// and OnNavigateButtonClicked call it through UiDispatcher.Run.
		/// </summary>
		private void SetupNavigateButton(bool visible)
		{
			if (this._navigateButton != null && !visible)
			{
				AndroidExtensions.RemoveFromParent(this._navigateButton);
				AndroidExtensions.Release(this._navigateButton);
				this._navigateButton = null;
				this.FinishLayoutInitialization();
				this.UpdateButtonWeights();
				return;
			}

			if (visible)
			{
				this._navigateButton = new DWButton(this.Activity, DWButtonType.Button, this.ApplicationItem.Design, CacheMode.Lru);
				this._navigateButton.Text = UIResources.Resources[StringTable.Get(189648)];
				this._navigateButton.TextSize = 14f;
				AndroidExtensions.ApplyStyle(this._navigateButton, this.ApplicationItem.Design, "");
				this._navigateButton.ButtonClick += this.On_NavigateButton_ButtonClick;

				var layoutParams = new LinearLayout.LayoutParams(0, AndroidExtensions.ToPixels(40));
				layoutParams.SetMargins(5, 5, 5, 5);
				layoutParams.Weight = 1f;
				this._navigateButton.LayoutParameters = layoutParams;

				this.LinAdditionalButtons.AddView(this._navigateButton);
				this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				this.UpdateButtonWeights();
			}
		}

		/// <summary>
		/// Follows the same remove-or-create pattern for the contact-card button; SetupBindings
		/// decides visibility from the phone column and the vCard setting.
		/// </summary>
		private void SetupContactButton(bool visible)
		{
			if (this._contactButton != null && !visible)
			{
				AndroidExtensions.RemoveFromParent(this._contactButton);
				AndroidExtensions.Release(this._contactButton);
				this._contactButton = null;
				this.FinishLayoutInitialization();
				this.UpdateButtonWeights();
				return;
			}

			if (visible)
			{
				this._contactButton = new DWButton(this.Activity, DWButtonType.Button, this.ApplicationItem.Design, CacheMode.Lru);
				this._contactButton.Text = UIResources.Resources[StringTable.Get(124105)];
				this._contactButton.TextSize = 14f;
				AndroidExtensions.ApplyStyle(this._contactButton, this.ApplicationItem.Design, "");
				this._contactButton.ButtonClick += this.On_ContactButton_ButtonClick;

				var layoutParams = new LinearLayout.LayoutParams(0, AndroidExtensions.ToPixels(40));
				layoutParams.SetMargins(5, 5, 5, 5);
				layoutParams.Weight = 1f;
				this._contactButton.LayoutParameters = layoutParams;

				this.LinAdditionalButtons.AddView(this._contactButton);
				this.LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				this.UpdateButtonWeights();
			}
		}

		/// <summary>
		/// Left empty; view bindings are made in SetupBindings once the layout exists.
		/// </summary>
		protected override void InitializeBindings()
		{
		}

		#endregion

		#region Content

		/// <summary>
		/// Only a detail placed under a data list has ungrouped rows. The first call that finds a
		/// list result snapshots its rows, or an empty list if the result has none. Later calls
		/// return that snapshot even if the list result changes. Returns null when the fragment is
		/// not under a data list or no result is found.
		/// </summary>
		public virtual IList UnGroupedResult
		{
			get
			{
				if (this.IsChildOfDataList())
				{
					lock (this.SyncLock)
					{
						DataListResult result = DLExtensions.GetDataListResult(this.ApplicationItem);
						if (result != null)
						{
							if (this._unGroupedResult == null)
							{
								if (result.UnGroupedResult != null)
								{
									this._unGroupedResult = new ReadOnlyCollection<CMSListContent>(result.UnGroupedResult);
								}
								else
								{
									this._unGroupedResult = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
								}
							}
							var items = this._unGroupedResult;
							if (items != null)
							{
								return items;
							}
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The data that populates the layout and that the navigate logic reads coordinates from.
		/// </summary>
		public virtual object CurrentData
		{
			get { return this.Content; }
		}

		/// <summary>
		/// When no template text, no image field and no title field are configured, a default
		/// template is written into the item settings. It is either a format built on the column
		/// from GetContentColumn or a localized fallback text. The parsed template is then cached
		/// until something clears _shareTemplate.
		/// </summary>
		protected virtual TextTemplate ShareTemplate
		{
			get
			{
				lock (this.SyncLock)
				{
					if (string.IsNullOrEmpty(this[StringTable.Get(159943)]))
					{
						if (string.IsNullOrEmpty(this[StringTable.Get(160056)]))
						{
							if (string.IsNullOrEmpty(this.ShareTitleFieldName))
							{
								var column = GetContentColumn();
								if (column != null)
								{
									this[StringTable.Get(159943)] = string.Format(StringTable.Get(84241), column.Name);
								}
								else
								{
									this[StringTable.Get(159943)] = UIResources.Resources[StringTable.Get(173510)];
								}
							}
						}
					}

					if (this._shareTemplate == null)
					{
						this._shareTemplate = new TextTemplate(this[StringTable.Get(159943)]);
					}

					return this._shareTemplate;
				}
			}
		}

		/// <summary>
		/// Get or set the name of the field holding the image to share.
		/// </summary>
		protected virtual string ShareImageFieldName
		{
			// When no image field is set, an image field is extracted from the template text and
			// stored. Because the stored value is then non-empty, extraction runs at most once per
			// item.
			get
			{
				if (string.IsNullOrEmpty(this[StringTable.Get(160056)]))
				{
					// Read only for its side effect, which writes a default template into the
					// settings before extraction looks at the text.
					var template = this.ShareTemplate;
					var text = this[StringTable.Get(159943)] ?? string.Empty;
					var fieldName = this.ExtractShareImageField(text);
					if (!string.IsNullOrEmpty(fieldName))
					{
						this[StringTable.Get(160056)] = fieldName;
					}
				}
				return this[StringTable.Get(160056)];
			}
			set
			{
				this[StringTable.Get(160056)] = value;
			}
		}

		/// <summary>
		/// On a match, the named group gives the field name and the whole match is cut out of the
		/// template text. If the match was the entire text, the text becomes a localized fallback
		/// instead. Either way the cached template is cleared, so the next ShareTemplate read
		/// parses the new text. Without a match it returns an empty string and leaves the text
		/// untouched.
		/// </summary>
		private string ExtractShareImageField(string template)
		{
			var match = ShareTemplateRegex.Match(template);
			if (match.Success)
			{
				var fieldName = match.Groups[StringTable.Get(102010)].Value;
				// Equal lengths mean the match spans the whole text, since a match can never be
				// longer than its input.
				if (template.Length == match.Groups[0].Length)
				{
					this[StringTable.Get(159943)] = UIResources.Resources[StringTable.Get(173510)];
				}
				else
				{
					this[StringTable.Get(159943)] = template.Remove(match.Groups[0].Index, match.Groups[0].Length)
						.Replace(StringTable.Get(189659), StringTable.Get(140559));
				}
				this._shareTemplate = null;
				return fieldName;
			}
			return string.Empty;
		}

		/// <summary>
		/// Get or set the name of the field holding the title to share.
		/// </summary>
		protected virtual string ShareTitleFieldName
		{
			get
			{
				return this[StringTable.Get(189664)];
			}
			set
			{
				this[StringTable.Get(189664)] = value;
			}
		}

		/// <summary>
		/// Also reads ShareTemplate, which may write a default share template into the settings as
		/// a side effect.
		/// </summary>
		internal override bool IsInitialized
		{
			get
			{
				if (base.IsInitialized)
				{
					return this.ShareTemplate != null;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the navigation to location condition.
		/// </summary>
		internal virtual bool IsNavigateToLocationVisibilityCondition
		{
			get
			{
				return TypeConvert.ToBoolean(this[StringTable.Get(160260)]);
			}
			set
			{
				this[StringTable.Get(160260)] = value.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the condition to show the checkout button.
		/// </summary>
		internal virtual bool IsCheckoutVisibilityCondition
		{
            // An explicit setting wins. When it is empty, the presence of a checkout link column
            // decides, as the text true or false. In both cases the checkout service must also be
            // available.
            get
			{
				if (TypeConvert.ToBoolean(StringHelper.FirstNonEmpty(this[StringTable.Get(124274)], (!string.IsNullOrEmpty(this.FindCheckoutLinkColumnName())).ToString())))
				{
					return CheckoutService.IsAvailable();
				}
				return false;
			}
			set
			{
				this[StringTable.Get(124274)] = value.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the v card exist condition.
		/// </summary>
		internal virtual bool IsVCardExistCondition
		{
			get
			{
				return TypeConvert.ToBoolean(this[StringTable.Get(189691)]);
			}
			set
			{
				this[StringTable.Get(189691)] = value.ToString();
			}
		}

		internal virtual string DescriptionFieldName
		{
			// Uses the configured name, or a fixed default field name.
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(189792)], StringTable.Get(189857)); }
		}

		internal virtual string ImageFieldName
		{
			get
			{
				// Falls back to the first Image or Photo column of the content list.
				return StringHelper.FirstNonEmpty(this[StringTable.Get(189880)],
					CMSListExtensions.FirstColumnName(this.ContentList, column => column.DataTypeId == DataTypes.Image || column.DataTypeId == DataTypes.Photo, 3));
			}
		}

		internal virtual string CheckoutLinkFieldName
		{
			// Falls back to the first URL-like column found by FindCheckoutLinkColumnName.
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(189933)], this.FindCheckoutLinkColumnName()); }
		}

		internal virtual string ContactNameFieldName
		{
			get
			{
				// With no setting, probes the current content, or else the first list row, for two
				// candidate fields in order. It stores the first one present, or a third default
				// name, so later reads skip the probe. Without content nothing is stored and the
				// result stays empty.
				string fieldName = this[StringTable.Get(189986)];
				if (string.IsNullOrEmpty(fieldName))
				{
					var content = this.Content ?? this.ContentList.First();
					if (content != null)
					{
						if (content.GetValue(StringTable.Get(190017)) != null)
						{
							fieldName = StringTable.Get(190017);
							this[StringTable.Get(189986)] = fieldName;
						}
						else if (content.GetValue(StringTable.Get(159256)) != null)
						{
							fieldName = StringTable.Get(159256);
							this[StringTable.Get(189986)] = fieldName;
						}
						else
						{
							fieldName = StringTable.Get(189781);
							this[StringTable.Get(189986)] = fieldName;
						}
					}
				}
				return fieldName;
			}
		}

		internal virtual string ContactPhoneFieldName
		{
			get
			{
				// Probes three candidate fields and caches a match, as ContactNameFieldName does.
				// When none is present nothing is stored, and the first phone, mobile or fax
				// column is returned instead.
				string fieldName = this[StringTable.Get(190028)];
				if (string.IsNullOrEmpty(fieldName))
				{
					var content = this.Content ?? this.ContentList.First();
					if (content != null)
					{
						if (content.GetValue(StringTable.Get(190069)) != null)
						{
							fieldName = StringTable.Get(190069);
							this[StringTable.Get(190028)] = fieldName;
						}
						else if (content.GetValue(StringTable.Get(190090)) != null)
						{
							fieldName = StringTable.Get(190090);
							this[StringTable.Get(190028)] = fieldName;
						}
						else if (content.GetValue(StringTable.Get(190109)) != null)
						{
							fieldName = StringTable.Get(190109);
							this[StringTable.Get(190028)] = fieldName;
						}
					}
				}
				return StringHelper.FirstNonEmpty(fieldName, CMSListExtensions.FirstColumnName(this.ContentList, this.IsPhoneColumn, 3));
			}
		}

		internal virtual string ContactEmailFieldName
		{
			get
			{
				// Probes two candidate fields and caches a match; there is no further fallback, so
				// the result can be null or empty.
				string fieldName = this[StringTable.Get(190118)];
				if (string.IsNullOrEmpty(fieldName))
				{
					var content = this.Content ?? this.ContentList.First();
					if (content != null)
					{
						if (content.GetValue(StringTable.Get(190155)) != null)
						{
							fieldName = StringTable.Get(190155);
							this[StringTable.Get(190118)] = fieldName;
						}
						else if (content.GetValue(StringTable.Get(190172)) != null)
						{
							fieldName = StringTable.Get(190172);
							this[StringTable.Get(190118)] = fieldName;
						}
					}
				}
				return fieldName;
			}
		}

		internal virtual string ContactAddressFieldName
		{
			// Uses the configured name, or a fixed default field name.
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(190187)], StringTable.Get(114326)); }
		}

		internal virtual string ContactTitleFieldName
		{
			get
			{
				// Falls back to the first Text column.
				return StringHelper.FirstNonEmpty(this[StringTable.Get(190226)],
					CMSListExtensions.FirstColumnName(this.ContentList, column => column.DataTypeId == DataTypes.Text, 3));
			}
		}

		internal virtual string ContactNoteFieldName
		{
			// Uses the configured name, or the same default field name as DescriptionFieldName.
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(190255)], StringTable.Get(189857)); }
		}

		/// <summary>
		/// When a layout can be built, wraps the base scope in a ContentScope carrying Proxy and
		/// clears any pending rebuild request, since the scope is being created now. Otherwise it
		/// logs and returns the plain base scope.
		/// </summary>
		internal override Scope InitializeScope()
		{
			lock (this.SyncLock)
			{
				if (this.TryGenerateControlFromContentLayout())
				{
                    this._refreshScopeRequested = false;
					return new ContentScope(base.InitializeScope(), this.Proxy);
				}
			}

            Log.Warning(StringTable.Get(190300));

            return base.InitializeScope();
		}

		/// <summary>
		/// Picks the first column that has the URL type or whose name or display name contains a
		/// marker text, compared case-insensitively. Returns null without a content list.
		/// </summary>
		private string FindCheckoutLinkColumnName()
		{
			if (this.ContentList == null)
			{
				return null;
			}

			return CMSListExtensions.FirstColumnName(this.ContentList, column =>
				column.DataTypeId == DataTypes.Url
				|| column.Name.IndexOf(StringTable.Get(124200), StringComparison.OrdinalIgnoreCase) >= 0
				|| column.DisplayName.IndexOf(StringTable.Get(124200), StringComparison.OrdinalIgnoreCase) >= 0, 3);
		}

        /// <summary>
        /// Builds Proxy from a layout script and reports whether a layout is available. Without an
        /// explicit script, the script is the first non-empty of four settings, rewritten for the
        /// score widget, and on tablets replaced by the first non-empty of four tablet settings if
        /// any exists. Success means Proxy is non-null after parsing and view creation; all of this
        /// runs under SyncLock.
        /// </summary>
        private bool TryGenerateControlFromContentLayout(string script = null)
		{
			lock (this.SyncLock)
			{
				if (string.IsNullOrEmpty(script))
				{
					script = StringHelper.FirstNonEmpty(
						StringHelper.FirstNonEmpty(
							StringHelper.FirstNonEmpty(this[StringTable.Get(105053)], this[StringTable.Get(190359)]),
							this[StringTable.Get(102886)]),
						this[StringTable.Get(190382)]);

					if (string.Equals(this.ApplicationItem.WidgetId, StringTable.Get(26065), StringComparison.OrdinalIgnoreCase))
					{
						script = this.ApplyScoreTemplate(script, AppState.IsTablet);
					}

					if (AppState.IsTablet)
					{
						var tabletScript = StringHelper.FirstNonEmpty(
							StringHelper.FirstNonEmpty(
								StringHelper.FirstNonEmpty(this[StringTable.Get(190395)], this[StringTable.Get(190426)]),
								this[StringTable.Get(190463)]),
							this[StringTable.Get(190490)]);
						if (!string.IsNullOrEmpty(tabletScript))
						{
							script = tabletScript;
						}
					}
				}

				// This is the reuse rule. With Proxy built, the same script a second time returns
				// true without touching any views, while a different script falls through and
				// rebuilds.
				if (this.Proxy != null && (this._lastScriptData == null || this._lastScriptData == script))
				{
					return true;
				}

				this._lastScriptData = script;

				if (string.IsNullOrEmpty(script))
				{
					var list = this.ContentList;
					if (list != null)
					{
						// Generates markup when no script is configured. Each visible, non-foreign
						// column, ordered by Order and then Name, becomes one block from
						// CreateColumnMarkup, and the blocks are joined with newlines inside a
						// container format.
						var controls = list.Columns
							.Where(column => column.IsVisible && !column.IsForeign)
							.OrderBy(column => column.Order)
							.ThenBy(column => column.Name)
							.Select(column => this.CreateColumnMarkup(column))
							.ToList();

						script = string.Format(StringTable.Get(190517), string.Join(Environment.NewLine, controls));
						if (string.IsNullOrEmpty(script))
						{
							Log.Warning(StringTable.Get(190620));
							return false;
						}
					}
				}

				if (script != null)
				{
					// A share button marker in the script switches sharing to the button declared
					// in the layout; the id is taken from the script at the marker's position.
					var shareButtonIndex = script.IndexOf(StringTable.Get(190764), StringComparison.OrdinalIgnoreCase);
					if (shareButtonIndex >= 0)
					{
						this._layoutShareButtonId = script.Substring(shareButtonIndex, StringTable.Get(190787).Length);
						this._hasLayoutShareButton = true;
					}
				}

				var commandItemScript = ContentLayout.Parse(script);
				if (commandItemScript == null)
				{
					Log.Warning(StringTable.Get(104425));
					return false;
				}

				// FinishContentInitialize stores the result in Proxy synchronously, so Proxy can
				// be checked right after this call.
				this.InitializeFromContentCommand(commandItemScript, this.FinishContentInitialize);

				if (this.Proxy != null)
				{
					if (this._refreshScopeRequested)
					{
						this.RebuildScope();
					}
					return true;
				}

				Log.Warning(StringTable.Get(190810));
				return false;
			}
        }

		/// <summary>
		/// Reads the score mode, falling back to a default value, and replaces one fixed fragment
		/// of the script. It then rewrites each regex match into a formatted element carrying the
		/// captured group, the mode and an alignment. On tablets the result is also stored under
		/// the second tablet setting, which the tablet lookup picks up unless the first tablet
		/// setting is set.
		/// </summary>
		private string ApplyScoreTemplate(string script, bool storeForTablet)
		{
			var extractor = new Regex(StringTable.Get(190865));
			var scoreMode = (SwitchItemMode.Score)TypeConvert.ToEnumValue(StringHelper.FirstNonEmpty(this[StringTable.Get(190914)], StringTable.Get(331)));

			var result = script;
			result = result.Replace(StringTable.Get(190945), StringTable.Get(190970));
			result = extractor.Replace(result, match =>
			{
				// Alignment mode yields Right; Bubble, Icon, Star and any other mode yield Left.
				var alignment = DWAlignment.Left;
				switch (scoreMode)
				{
					case SwitchItemMode.Score.Alignment:
						alignment = DWAlignment.Right;
						break;

					case SwitchItemMode.Score.Bubble:
					case SwitchItemMode.Score.Icon:
					case SwitchItemMode.Score.Star:
						alignment = DWAlignment.Left;
						break;
				}

				return string.Format(StringTable.Get(590372), match.Groups[StringTable.Get(590475)].Value, scoreMode, alignment);
			});

			if (storeForTablet)
			{
				this[StringTable.Get(190426)] = result;
			}
			return result;
		}

        /// <summary>
        /// Produces one markup block per column: an opening part, a caption from the display name,
        /// then a value element chosen by data type. Example: a display name of Opening_Hours gives
        /// the caption Opening Hours.
        /// </summary>
        private string CreateColumnMarkup(ContentColumn column)
        {
            var sb = new StringBuilder();
            sb.AppendLine(StringTable.Get(191047));
            sb.AppendFormat(StringTable.Get(191223), column.DisplayName.Replace('_', ' '));

            var dataTypeId = column.DataTypeId;
            // Image-like types (Image, Photo, Thumbnail) get the first element format and rich
            // text types (Html, Text, Markdown) the second; every other type gets the third.
            if (dataTypeId == DataTypes.Image || dataTypeId == DataTypes.Photo || dataTypeId == DataTypes.Thumbnail)
            {
                sb.AppendFormat(StringTable.Get(191393), column.Name);
            }
            else if (dataTypeId == DataTypes.Html || dataTypeId == DataTypes.Text || dataTypeId == DataTypes.Markdown)
            {
                sb.AppendFormat(StringTable.Get(191661), column.Name);
            }
            else
            {
                sb.AppendFormat(StringTable.Get(191817), column.Name);
            }

            sb.AppendLine(StringTable.Get(192007));
            return sb.ToString();
        }

		/// <summary>
		/// True when the parent item's widget id matches the data-list id case-insensitively, or
		/// otherwise when the parent's controller type is DataListFragment or derives from it.
		/// False when there is no parent.
		/// </summary>
		protected virtual bool IsChildOfDataList()
		{
			var parent = this.ApplicationItem.Parent;
			if (parent == null || string.IsNullOrEmpty(parent.WidgetId) || !parent.WidgetId.Equals(StringTable.Get(24313), StringComparison.OrdinalIgnoreCase))
			{
				if (parent != null && parent.ControllerType != null)
				{
					return typeof(DataListFragment).IsAssignableFrom(parent.ControllerType);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns null when no layout can be built, which InitializeVisuals treats as nothing to
		/// wait for. Otherwise it fills the layout on the calling thread and returns a task that
		/// runs SetupBindings on the thread pool.
		/// </summary>
		protected virtual Task InitializeContent()
		{
			if (!this.TryGenerateControlFromContentLayout())
			{
				Log.Warning(StringTable.Get(192032));
				return null;
			}

			// Ensure content to be associated with the detail view.
			if (this.SelectedItem == null)
			{
				this.SelectedItem = this.Content;
			}

			lock (this.SyncLock)
			{
				this.Proxy.Data = this.Script;

				this.Proxy.Populate(this.Content, false);

				return Task.Run(new Action(this.SetupBindings));
			}
		}

		/// <summary>
		/// Checks if a column holds a phone number.
		/// </summary>
		private bool IsPhoneColumn(ContentColumn column)
		{
			var phoneTypes = new[]
			{
			    DataTypes.Phone,
			    DataTypes.Mobile,
			    DataTypes.Fax
			};

			return phoneTypes.Contains(column.DataTypeId);
		}

		/// <summary>
		/// Shows checkout only when the visibility condition holds and a checkout link field name
		/// resolves.
		/// </summary>
		protected virtual void UpdateCheckoutButton()
		{
			if (!this.IsCheckoutVisibilityCondition || string.IsNullOrEmpty(this.CheckoutLinkFieldName))
			{
				this.SetupCheckoutButton(false);
				return;
			}
			this.SetupCheckoutButton(true);
		}

		/// <summary>
		/// Visibility needs the condition setting, both coordinate field names (configured, or the
		/// first Latitude and Longitude columns), a registered navigation service, and both values
		/// converting to numbers on the current content. If either value does not convert, the
		/// button stays hidden.
		/// </summary>
		private void UpdateNavigateButton()
		{
			var list = this.ContentList;
			if (list == null)
			{
				return;
			}

			var latitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(158173)],
				CMSListExtensions.FirstColumnName(list, column => column.DataTypeId == DataTypes.Latitude, 3));
			var longitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(158200)],
				CMSListExtensions.FirstColumnName(list, column => column.DataTypeId == DataTypes.Longitude, 3));

			var visible = false;
			if (this.IsNavigateToLocationVisibilityCondition
				&& !string.IsNullOrEmpty(latitudeField)
				&& !string.IsNullOrEmpty(longitudeField)
				&& ServiceLocator.Current.IsRegistered(typeof(INavigationService)))
			{
				var content = this.CurrentData as CMSListContent;
				if (content != null)
				{
					var longitude = TypeConvert.ToNullableDouble(content.GetValue(longitudeField));
					var latitude = TypeConvert.ToNullableDouble(content.GetValue(latitudeField));
					if (longitude.HasValue && latitude.HasValue)
					{
						visible = true;
					}
				}
			}

			// Dispatched to the UI thread because SetupBindings calls this from the background
			// task.
			UiDispatcher.Run(() => this.SetupNavigateButton(visible));
		}

		/// <summary>
		/// Builds or reuses the layout for the given script, where null means derive it from the
		/// settings, then populates it on the UI thread and optionally scrolls to the top. Nothing
		/// happens when no layout can be built.
		/// </summary>
		protected virtual void OnContentSelected(bool scrollToTop = true, string script = null)
		{
			lock (this.SyncLock)
			{
				if (this.TryGenerateControlFromContentLayout(script))
				{
					UiDispatcher.Run(this.PopulateControls, this);
					if (scrollToTop)
					{
						this.ScrollToTop();
					}
				}
			}
		}

		/// <summary>
		/// Callback from InitializeFromContentCommand; a null layout clears Proxy.
		/// </summary>
		private void FinishContentInitialize(ContentLayout scopeControl)
		{
			this.Proxy = scopeControl;
		}

		/// <summary>
		/// Without current data, the layout is filled from a new empty CMSListContent.
		/// </summary>
		private void PopulateControls()
		{
			var layout = this.Proxy;
			layout.Populate(this.CurrentData ?? new CMSListContent(), false);
		}

        #region Actions

		/// <summary>
		/// Copies the content into a new item whose name, description and image come from the
		/// resolved field names, with the checkout link stored under a fixed key. It then forwards
		/// to the item the checkout service creates. Does nothing when checkout is unavailable,
		/// content is missing, or no target item comes back.
		/// </summary>
		protected virtual void OnCheckoutButtonClicked()
		{
			if (CheckoutService.IsAvailable() && this.Content != null)
			{
				var item = new CMSListContent(this.Content)
				{
					Name = TypeConvert.ToText(this.Content.GetValue(this.NameFieldName)),
					Description = TypeConvert.ToText(this.Content.GetValue(this.DescriptionFieldName)),
					ImageId = TypeConvert.ToText(this.Content.GetValue(this.ImageFieldName))
				};
				item[StringTable.Get(167537)] = TypeConvert.ToText(this.Content.GetValue(this.CheckoutLinkFieldName));

				var target = CheckoutService.CreateApplicationItem(item);
				if (target != null)
				{
					this.ForwardTo(target, true);
				}
			}
		}

        /// <summary>
        /// When offline, shows a message dialog and stops. Otherwise it resolves the coordinate
        /// fields as UpdateNavigateButton does and starts navigation only when both values convert.
        /// </summary>
        protected virtual void OnNavigateButtonClicked()
        {
            if (AppState.IsOffline)
            {
                var dialogs = ServiceLocator.Current.Resolve<IDialogService>();
                dialogs.ShowMessage(string.Empty, UIResources.Resources[StringTable.Get(192157)], new[] { UIResources.Resources[StringTable.Get(192293)] }, null, false);
                return;
            }

            try
            {
                var navigation = ServiceLocator.Current.Resolve<INavigationService>();
                var list = this.ContentList;
                if (list == null)
                {
                    return;
                }

                var latitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(158173)],
                    CMSListExtensions.FirstColumnName(list, column => column.DataTypeId == DataTypes.Latitude, 3));
                var longitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(158200)],
                    CMSListExtensions.FirstColumnName(list, column => column.DataTypeId == DataTypes.Longitude, 3));

                if (!string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField))
                {
                    var content = this.CurrentData as CMSListContent;
                    if (content != null)
                    {
                        var longitude = TypeConvert.ToNullableDouble(content.GetValue(longitudeField));
                        var latitude = TypeConvert.ToNullableDouble(content.GetValue(latitudeField));
                        if (longitude.HasValue && latitude.HasValue)
                        {
                            navigation.NavigateToLocation(latitude.Value, longitude.Value);
                        }
                    }
                }
            }
            catch (UnregisteredTypeException)
            {
                UiDispatcher.Run(() => this.SetupNavigateButton(false));
            }
        }

        /// <summary>
        /// Collects name, phone, email, address, title and note from their resolved field names,
        /// skipping any whose field name is empty. It adds a card holding only the non-empty
        /// values, with the note converted to plain text. A missing name is only logged; the card
        /// is still added.
        /// </summary>
        protected virtual void OnContactButtonClicked()
        {
            string name = null;
            string phone = null;
            string email = null;
            string address = null;
            string title = null;
            string note = null;

            var nameField = this.ContactNameFieldName;
            if (!string.IsNullOrEmpty(nameField))
            {
                name = TypeConvert.ToText(this.Content.GetValue(nameField));
            }
            if (string.IsNullOrEmpty(name))
            {
                Log.Warning(StringTable.Get(192308));
            }

            var phoneField = this.ContactPhoneFieldName;
            var emailField = this.ContactEmailFieldName;
            if (!string.IsNullOrEmpty(phoneField))
            {
                phone = TypeConvert.ToText(this.Content.GetValue(phoneField));
            }
            if (!string.IsNullOrEmpty(emailField))
            {
                email = TypeConvert.ToText(this.Content.GetValue(emailField));
            }

            var addressField = this.ContactAddressFieldName;
            if (!string.IsNullOrEmpty(addressField))
            {
                address = TypeConvert.ToText(this.Content.GetValue(addressField));
            }

            // When no title field resolves, the first Text column is read directly.
            if (string.IsNullOrEmpty(this.ContactTitleFieldName))
            {
                var column = this.ContentList.Columns.FirstOrDefault(e => e.DataTypeId == DataTypes.Text);
                if (column != null)
                {
                    title = TypeConvert.ToText(ContentHelper.GetValue(this.Content, column));
                }
            }
            else
            {
                title = TypeConvert.ToText(this.Content.GetValue(this.ContactTitleFieldName));
            }

            var noteField = this.ContactNoteFieldName;
            if (!string.IsNullOrEmpty(noteField))
            {
                note = TypeConvert.ToText(this.Content.GetValue(noteField));
            }

            var contacts = ServiceLocator.Current.Resolve<IContactService>();
            if (contacts != null)
            {
                var card = new ContactCard();
                if (!string.IsNullOrEmpty(name))
                {
                    card.Add(StringTable.Get(124902), name);
                }
                if (!string.IsNullOrEmpty(phone))
                {
                    card.Add(StringTable.Get(124925), phone);
                }
                if (!string.IsNullOrEmpty(email))
                {
                    card.Add(StringTable.Get(124999), email);
                }
                if (!string.IsNullOrEmpty(address))
                {
                    card.Add(StringTable.Get(125045), address);
                }
                if (!string.IsNullOrEmpty(title))
                {
                    card.Add(StringTable.Get(125085), title);
                }
                if (!string.IsNullOrEmpty(note))
                {
                    card.Add(StringTable.Get(149693), TextHelper.ToPlainText(note));
                }
                contacts.AddContact(card);
            }
        }

        #endregion

        /// <summary>
        /// Get a column which its string value will be used as default share text.
        /// </summary>
        protected ContentColumn GetContentColumn()
        {
            var list = this.ContentList;
            if (list == null)
            {
                return null;
            }

            var items = this.UnGroupedResult as ReadOnlyCollection<CMSListContent>;
            string[] columnNames = new string[] {
                StringTable.Get(173577),
                StringTable.Get(85645),
                StringTable.Get(173586),
                StringTable.Get(83940)
            };

            var dataColumn = list.Columns.FirstOrDefault(
                e => (columnNames.Contains(e.Name.ToLower(), StringComparer.OrdinalIgnoreCase)
                      || columnNames.Contains(e.DisplayName.ToLower(), StringComparer.OrdinalIgnoreCase))
                     && (items == null || items.Any(item => !string.IsNullOrWhiteSpace(TypeConvert.ToText(ContentHelper.GetValue(item, e))))));

            if (dataColumn == null)
            {
                dataColumn = list.Columns.FirstOrDefault(
                    e => e.DataTypeId == DataTypes.ShortText
                         && (items == null || items.Any(item => !string.IsNullOrWhiteSpace(TypeConvert.ToText(ContentHelper.GetValue(item, e))))));
            }
            return dataColumn;
        }

        /// <summary>
        /// Returns a detail item for a row only when the row is CMSListContent,
        /// FindHostApplicationItem returns a host for DataListFragment, and a content list exists;
        /// otherwise it returns null.
        /// </summary>
        public virtual ApplicationItem CreateDetailItem(object item)
        {
            DebugLog.Data(StringTable.Get(184925), item);

            var content = item as CMSListContent;
            if (content == null)
            {
                Log.Warning(StringTable.Get(184954));
                return null;
            }

            var hostApplicationItem = ContentHelper.FindHostApplicationItem(this.ApplicationItem, typeof(DataListFragment), false);
            var list = this.ContentList;
            if (hostApplicationItem != null && list != null)
            {
                return ContentHelper.CreateDetailItem(hostApplicationItem, this.ContentList, content, null);
            }
            return null;
        }

        /// <summary>
        /// Switches to another item without recreating the fragment. The cached share template is
        /// dropped, the two coordinate field settings read by UpdateNavigateButton carry over to
        /// the new item, and the content is re-selected, which rebuilds the layout if the new
        /// script differs. Passing the same instance does nothing.
        /// </summary>
        public void UpdateApplicationItem(ApplicationItem item)
        {
            DebugLog.Data(StringTable.Get(192371), item);

            if (!ReferenceEquals(this.ApplicationItem, item))
            {
                this._shareTemplate = null;
                item[StringTable.Get(158173)] = this.ApplicationItem[StringTable.Get(158173)];
                item[StringTable.Get(158200)] = this.ApplicationItem[StringTable.Get(158200)];
                this.ApplicationItem = item;
                this.OnContentSelected(true, null);
            }
        }

        /// <summary>
        /// Close events mirror the open events of TrackShown; nothing is tracked without content.
        /// </summary>
        private void TrackHidden()
        {
            if (this.Content != null)
            {
                Tracking.Track(TrackingCategory.Detail, TrackingAction.Close, AppState.RootItem.Design,
                    this.Content.Id.ToString(), this.Content.Id.ToString(), null, null);
            }
        }

        private void TrackShown()
        {
            if (this.Content != null)
            {
                Tracking.Track(TrackingCategory.Detail, TrackingAction.Open, AppState.RootItem.Design,
                    this.Content.Id.ToString(), this.Content.Id.ToString(), null, null);
            }
        }

        /// <summary>
        /// Returns early without content, a content list or a share service. The image is the first
        /// Image or Photo column when no image field is set, the field name itself when it starts
        /// with a fixed prefix, and otherwise the field's value. The title comes from the
        /// configured title field or the first Text column.
        /// </summary>
        internal override void OpenShareMenu()
        {
			if (this.Content == null || this.ContentList == null)
			{
				return;
			}

			var services = ServiceLocator.Current.Resolve<IShareService>();
			if (services == null)
			{
				return;
			}

			string messageBody = null;
			string imageUrl = null;
			string title = null;

			if (string.IsNullOrEmpty(this.ShareImageFieldName))
			{
				var popup = this.ContentList.Columns.FirstOrDefault(e => e.DataTypeId == DataTypes.Image || e.DataTypeId == DataTypes.Photo);
				if (popup != null)
				{
					imageUrl = TypeConvert.ToText(ContentHelper.GetValue(this.Content, popup));
				}
			}
			else if (this.ShareImageFieldName.StartsWith(StringTable.Get(108166)))
			{
				imageUrl = this.ShareImageFieldName;
			}
			else
			{
				imageUrl = TypeConvert.ToText(this.Content.GetValue(this.ShareImageFieldName));
			}

			// ShareImageFieldName is read above first because extracting an image field rewrites
			// the template text; this ShareTemplate read then parses the updated text into
			// _shareTemplate.
			if (this.ShareTemplate != null)
			{
				messageBody = this._shareTemplate.Format(this.Content);
			}

			if (messageBody != null)
			{
				// Two markers in the formatted message become newlines before the text is cleaned.
				messageBody = TextHelper.Clean(messageBody.Replace(StringTable.Get(133972), System.Environment.NewLine).Replace(StringTable.Get(192386), System.Environment.NewLine));
			}

			if (string.IsNullOrEmpty(this.ShareTitleFieldName))
			{
				var nameTitleField = this.ContentList.Columns.FirstOrDefault(e => e.DataTypeId == DataTypes.Text);
				if (nameTitleField != null)
				{
					title = TypeConvert.ToText(ContentHelper.GetValue(this.Content, nameTitleField));
				}
			}
			else
			{
				title = TypeConvert.ToText(this.Content.GetValue(this.ShareTitleFieldName));
			}
			services.Share(messageBody, imageUrl, title);
		}

        #endregion

        #region UI Elements

        /// <summary>
        /// Each unbind helper detaches the click handler before releasing the button, so a released
        /// button no longer calls into this fragment.
        /// </summary>
        private void UnBindDetailShareButtonControlState(DWButton _shareButton)
        {
            _shareButton.ButtonClick -= this.On_ShareButton_ButtonClick;
            AndroidExtensions.Release(_shareButton);
        }

        private void UnBindCheckOutControlState(DWButton _checkoutButton)
        {
            _checkoutButton.ButtonClick -= this.On_CheckoutButton_ButtonClick;
            AndroidExtensions.Release(_checkoutButton);
        }

        private void UnBindDetailButtonControlState(DWButton _navigateButton)
        {
            _navigateButton.ButtonClick -= this.On_NavigateButton_ButtonClick;
            AndroidExtensions.Release(_navigateButton);
        }

        private void UnBindContactControlState(DWButton _contactButton)
        {
            _contactButton.ButtonClick -= this.On_ContactButton_ButtonClick;
            AndroidExtensions.Release(_contactButton);
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Runs as the background task from InitializeContent. View binding failures are logged
        /// rather than thrown, so the buttons are still set up afterwards. Checkout and share are
        /// updated together on the UI thread, while navigate and contact dispatch their own UI
        /// work.
        /// </summary>
        private void SetupBindings()
        {
            try
            {
                if (this.Proxy.ControlProxies != null)
                {
                    var bindables = this.Proxy.ControlProxies
                        .Where(pair => pair.Value.View is IBindable)
                        .Select(pair => pair.Value.View as IBindable);

                    foreach (var bindable in bindables)
                    {
                        bindable.Bind();
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Exception(exception);
            }

            var list = this.ContentList;
            if (list == null)
            {
                return;
            }

            UiDispatcher.Run(() =>
            {
                this.UpdateCheckoutButton();
                this.SetupShareButton();
            });

            this.UpdateNavigateButton();

            // Computed on the background thread; IsVCardExistCondition is read only when the
            // dispatched lambda runs.
            var hasPhoneColumn = !string.IsNullOrEmpty(CMSListExtensions.FirstColumnName(list, this.IsPhoneColumn, 3));
            UiDispatcher.Run(() => this.SetupContactButton(hasPhoneColumn && this.IsVCardExistCondition));
        }

        #endregion
    }
}
