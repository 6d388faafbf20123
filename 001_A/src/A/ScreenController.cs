/*
 * Shows a detail screen for one list item. The screen is built from a bind script, and a row of
 * optional action buttons sits under it. GetBindContext picks a script from the item's settings
 * (tablet settings win on tablets) or generates one from the list's visible fields. It parses the
 * script and builds a BindContext into the scroll view. OnViewLoaded runs BindAsync, which binds
 * controls on a background task; after that, either OnViewLoaded or OnResume calls Bind once to
 * bind the current item on the dispatcher. BindControls then decides on the dispatcher which of
 * the system, share, navigation and calendar buttons to show. IsBound and IsAttemptedToBind carry
 * that handshake between load and resume, and most lookups lock SyncRoot.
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

namespace A
{
	[ViewLayout(2130903169)]
	[Controller("Screen", 0, "screen")]
	[Controller("LijstDetail", 0, "LijstDetail")]
	[ContainerId(2131493001)]
	internal class ScreenController : DetailControllerBase, ISignControls, IBindableScriptingContext
	{
		#region Script Keys
		/// <summary>
		/// Composite format with a single {0} slot that wraps content in a vertical container
		/// element.
		/// </summary>
		internal const string ShareTemplateScript = "<container direction=\"vertical\">  {0}  </container>";
		internal const string ShareTemplate  = "template";
		internal const string ShareTemplateKey  = "ShareTemplate";
		internal const string ShareImageFieldKey = "ShareImageField";
		internal const string NavigateToLocationKey = "IsNavigateToLocationEnabled";
		internal const string IsCheckoutEnabledKey = "IsCheckoutEnabled";
		internal const string LatitudeFieldKey = "LatitudeField";
		internal const string LongitudeFieldKey = "LongitudeField";
		#endregion

		#region Fields
		/// <summary>
		/// Created by ToggleSystemButton(true) and set back to null when hidden, so null means the
		/// button is not in the row.
		/// </summary>
		private DWButton _systemButton;
		/// <summary>
		/// Either built by UpdateShareButton or found by name in the bound template when
		/// _hasTemplateShareButton is set. OnDestroyView only releases the built one.
		/// </summary>
		private DWButton _shareButton;
		private DWButton _navigationButton;
		private DWButton _calendarButton;
		/// <summary>
		/// Set once a Bind(true) has been started after loading, so OnResume does not start a
		/// second one.
		/// </summary>
		protected bool IsAttemptedToBind;
		/// <summary>
		/// True once BindAsync completed or returned no task. False while loading, or after
		/// BindAsync threw, which keeps OnResume from binding.
		/// </summary>
		protected bool IsBound;
		private DWScrollView _scrollView;
		private LinearLayout _linAdditionalButtons;
		private LinearLayout _linAdditionalButtonsContainer;
		/// <summary>
		/// Snapshot of the data list's ungrouped result, built on the first read of Items and kept
		/// afterwards.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> _items;
		/// <summary>
		/// Cache of the text template. ExtractImageScript and SetApplicationItem reset it to null
		/// so that the next EffectiveTextField read rebuilds it from the current setting.
		/// </summary>
		private ForeignProperty _effectiveTextField;
		/// <summary>
		/// When true, GetBindContext calls ReBindAll after building a new context;
		/// GetExpressionScope clears it.
		/// </summary>
		private bool _isAllLoaded;
		/// <summary>
		/// Set by GetBindContext when the script contains the share marker. The share button then
		/// comes from the template instead of being created in code.
		/// </summary>
		private bool _hasTemplateShareButton;
		private string _templateShareButtonName;

		/// <summary>
		/// Shared pattern that ExtractImageScript uses to find an image segment inside the
		/// evaluated text template, reading one named group.
		/// </summary>
		private static Regex _templateExtractRegex = new Regex(StringTable.Get(283953));
		#endregion

		#region IBind Context
		/// <summary>
		/// Assigned only through OnBindContextCreated; stays null until a template has been built
		/// successfully.
		/// </summary>
		protected BindContext BindContext;
		/// <summary>
		/// The script text used for the current BindContext. GetBindContext compares it with the
		/// newly chosen script to decide whether to rebuild.
		/// </summary>
		protected string CurrentHash;
		#endregion

		public ScreenController()
		{
		}

		/// <summary>
		/// Constructor the Android runtime uses when it wraps an existing Java-side instance.
		/// </summary>
		protected ScreenController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		#region Properties

		/// <summary>
		/// Host for the bound content. When it is null, CreateBindContext sets the built visual
		/// root as the controller's content instead.
		/// </summary>
		[FindView(2131493030)]
		protected DWScrollView ScrollView
		{
			get => _scrollView;

			set => _scrollView = value;
		}

		[FindView(2131493291)]
		private LinearLayout LinAdditionalButtons
		{
			get => this._linAdditionalButtons;
			set => this._linAdditionalButtons = value;
		}
		
		[FindView(2131493289)]
		private LinearLayout LinAdditionalButtonsContainer
		{
			get => this._linAdditionalButtonsContainer;
			set => this._linAdditionalButtonsContainer = value;
		}

		#endregion
		
		#region ViewState
		/// <summary>
		/// The method is async void, so BindAsync failures must be caught here; nothing upstream
		/// can observe them.
		/// </summary>
		protected override async void OnViewLoaded()
		{
			base.OnViewLoaded();
			IsBound = false;
			IsAttemptedToBind = false;

			// A null task means no bind context could be built. In that case the screen counts as
			// bound but not yet attempted, and OnResume performs the Bind.
			var bindTask = BindAsync();
			if (bindTask != null)
			{
				try
				{
					await bindTask;
					IsBound = true;
					// If the controller resumed while the task ran, OnResume already skipped
					// binding because IsBound was false, so the bind happens here instead.
					if (IsResumed)
					{
						IsAttemptedToBind = true;
						Bind(true, null);
					}
				}
				catch (Exception e)
				{
					// Leaving IsBound false stops OnResume from calling Bind on a context whose
					// controls failed to bind.
					IsBound = false;
					Logger.Error(StringTable.Get(579254), e.ToString());
				}
			}
			else
			{
				IsBound = true;
				IsAttemptedToBind = false;
			}

			// Backgrounds are applied after the bind attempt, whether it succeeded or not.
			this.LinAdditionalButtonsContainer.NotDestroyed(ApplyButtonsBackground);

			// The using block disposes only the managed View wrapper returned by FindView; the
			// native view stays in the layout.
			using (var mainView = FindView<View>(2131493290))
			{
				mainView.NotDestroyed(ApplyMainBackground);
			}
		}

		/// <summary>
		/// Binds at most once after loading, and only when OnViewLoaded finished without error and
		/// had not already bound.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			if (IsBound)
			{
				if (!IsAttemptedToBind)
				{
					IsAttemptedToBind = true;
					Bind(true, null);
				}
			}
		}

		/// <summary>
		/// Records an enter event for the current item each time the screen appears.
		/// </summary>
		public override void OnAppear()
		{
			base.OnAppear();
			LogView();
		}

		public override void OnDisappear()
		{
			base.OnDisappear();
			LogViewFinish();
		}

		/// <summary>
		/// Detaches the click handlers and releases the buttons this controller created. A template
		/// share button belongs to the bound template, so it is left alone.
		/// </summary>
		public override void OnDestroyView()
		{
			if (!_hasTemplateShareButton)
				_shareButton.NotDestroyed(ReleaseShareButton);

			_systemButton.NotDestroyed(ReleaseSystemButton);
			_navigationButton.NotDestroyed(ReleaseNavigationButton);
			_calendarButton.NotDestroyed(ReleaseCalendarButton);

			base.OnDestroyView();
		}

		/// <summary>
		/// Left empty, so a refresh does not rebuild anything; content is rebuilt through Bind.
		/// </summary>
		protected override void OnRefresh()
		{
		}
		#endregion

		#region Controls

		private void HandleClickSystemButton(object sender, EventArgs e)
		{
			OnClickSystemButton();
		}

		private void HandleClickShareButton(object sender, EventArgs e)
		{
			ShareContent();
		}

		private void HandleClickNavigationButton(object sender, EventArgs e)
		{
			OnClickNavigationButton();
		}

		private void HandleClickCalendarButton(object sender, EventArgs e)
		{
			OnClickCalendarButton();
		}

		/// <summary> Hides the button container when no additional buttons are left. </summary>
		private void UpdateButtonsContainer()
		{
			// The container may already be torn down when a button is removed from a dispatched
			// callback.
			if (AndroidExtensions.IsDisposed(LinAdditionalButtonsContainer))
				return;

			if (LinAdditionalButtons.ChildCount == 0)
			{
				LinAdditionalButtonsContainer.Visibility = ViewStates.Gone;
				return;
			}

			LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Gives every button in the row the same width factor, capped at one half. With 1 or 2
		/// buttons each gets 0.5, with 3 each gets about 0.333, and with 4 each gets 0.25.
		/// </summary>
		private void AdjustButtonWidths()
		{
			LinAdditionalButtons.NotDestroyed(buttons =>
			{
				if (buttons.Visibility == ViewStates.Visible)
				{
					if (buttons.ChildCount > 0)
					{
						var widthFactor = Math.Min(0.5f, 1f / buttons.ChildCount);
						buttons.ForEachChild<DWButton>(button => AndroidExtensions.SetWidthFactor(button, widthFactor));
					}
				}
			});
		}

		/// <summary>
		/// Width 0 with weight 1 makes the LinearLayout split the row evenly between the buttons.
		/// The height is 40 dp converted to pixels, and the margins are 5 raw pixels.
		/// </summary>
		private LinearLayout.LayoutParams CreateButtonLayoutParams()
		{
			var param = new LinearLayout.LayoutParams(0, AndroidExtensions.DpToPixels(40));
			param.SetMargins(5, 5, 5, 5);
			param.Weight = 1f;
			return param;
		}

		/// <summary>
		/// The hide path removes, releases and nulls the button, then re-evaluates the container
		/// visibility and the widths. The show path builds a new button, appends it to the row and
		/// forces the container visible.
		/// </summary>
		private void ToggleSystemButton(bool show)
		{
			if (_systemButton != null && !show)
			{
				_systemButton.RemoveFromParent();
				AndroidExtensions.Release(_systemButton);
				_systemButton = null;
				UpdateButtonsContainer();
				AdjustButtonWidths();
				return;
			}

			if (show)
			{
				_systemButton = new DWButton(this.Context, ApplicationItem.App);
				_systemButton.ButtonType = DWButtonType.Button;
				_systemButton.Text = Localization.Texts[StringTable.Get(34320)];
				_systemButton.TextSize = 14f;
				AndroidExtensions.ApplyButtonStyle(_systemButton, ApplicationItem.App, "");
				_systemButton.Clicked += HandleClickSystemButton;
				_systemButton.LayoutParameters = CreateButtonLayoutParams();
				LinAdditionalButtons.AddView(_systemButton);
				// Set directly instead of through UpdateButtonsContainer, since the row has just
				// gained a child.
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				AdjustButtonWidths();
			}
		}

		/// <summary>
		/// Same hide and show pattern as ToggleSystemButton, applied to the navigation button.
		/// BindControls and OnClickNavigationButton reach it through the dispatcher.
		/// </summary>
		private void ToggleNavigationButton(bool show)
		{
			if (_navigationButton != null && !show)
			{
				_navigationButton.RemoveFromParent();
				AndroidExtensions.Release(_navigationButton);
				_navigationButton = null;
				UpdateButtonsContainer();
				AdjustButtonWidths();
				return;
			}

			if (show)
			{
				_navigationButton = new DWButton(this.Context, DWButtonType.Button, ApplicationItem.App, CacheMode.Lru);
				_navigationButton.Text = Localization.Texts[StringTable.Get(283814)];
				_navigationButton.TextSize = 14f;
				AndroidExtensions.ApplyButtonStyle(_navigationButton, ApplicationItem.App, "");
				_navigationButton.Clicked += HandleClickNavigationButton;
				_navigationButton.LayoutParameters = CreateButtonLayoutParams();
				LinAdditionalButtons.AddView(_navigationButton);
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				AdjustButtonWidths();
			}
		}

		/// <summary>
		/// Handles three cases in order: a share button taken from the template, removal of a built
		/// button once sharing is disabled, and creation of a new button when sharing is enabled.
		/// </summary>
		private void UpdateShareButton()
		{
			if (_hasTemplateShareButton)
			{
				// Resolved by the name that GetBindContext cut from the script. When the template
				// has no control by that name, only the container and widths are updated.
				_shareButton = BindContext.FindControl<DWButton>(_templateShareButtonName);
				if (_shareButton != null)
				{
					_shareButton.Clicked += HandleClickShareButton;
				}
				UpdateButtonsContainer();
				AdjustButtonWidths();
				return;
			}

			if (_shareButton != null && !IsShareButtonEnabled)
			{
				_shareButton.RemoveFromParent();
				AndroidExtensions.Release(_shareButton);
				_shareButton = null;
				UpdateButtonsContainer();
				AdjustButtonWidths();
				return;
			}

			if (IsShareButtonEnabled)
			{
				_shareButton = new DWButton(this.Context, DWButtonType.Button, ApplicationItem.App, CacheMode.Lru);
				_shareButton.Text = Localization.Texts[StringTable.Get(25037)];
				_shareButton.TextSize = 14f;
				AndroidExtensions.ApplyButtonStyle(_shareButton, ApplicationItem.App, "");
				_shareButton.Clicked += HandleClickShareButton;
				_shareButton.LayoutParameters = CreateButtonLayoutParams();

				// The row may already be disposed when this runs late. The new button is then not
				// attached and only a warning is logged.
				if (!AndroidExtensions.IsDisposed(LinAdditionalButtons))
				{
					LinAdditionalButtons.AddView(_shareButton);
					LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				}
				else
				{
					Logger.Warning(StringTable.Get(283825));
				}

				AdjustButtonWidths();
			}
		}

		/// <summary>
		/// Same hide and show pattern as the other buttons. The show decision is made in
		/// BindControls from the presence of a date field and the calendar setting.
		/// </summary>
		private void ToggleCalendarButton(bool show)
		{
			if (_calendarButton != null && !show)
			{
				_calendarButton.RemoveFromParent();
				AndroidExtensions.Release(_calendarButton);
				_calendarButton = null;
				UpdateButtonsContainer();
				AdjustButtonWidths();
				return;
			}

			if (show)
			{
				_calendarButton = new DWButton(this.Context, DWButtonType.Button, ApplicationItem.App, CacheMode.Lru);
				_calendarButton.Text = Localization.Texts[StringTable.Get(34043)];
				_calendarButton.TextSize = 14f;
				AndroidExtensions.ApplyButtonStyle(_calendarButton, ApplicationItem.App, "");
				_calendarButton.Clicked += HandleClickCalendarButton;
				_calendarButton.LayoutParameters = CreateButtonLayoutParams();
				LinAdditionalButtons.AddView(_calendarButton);
				LinAdditionalButtonsContainer.Visibility = ViewStates.Visible;
				AdjustButtonWidths();
			}
		}

		/// <summary>
		/// A parameterless wrapper, so the removal can be passed to Dispatcher.Run from the catch
		/// in OnClickNavigationButton.
		/// </summary>
		private void RemoveNavigationButton()
		{
			ToggleNavigationButton(false);
		}

		/// <summary>
		/// Each Release helper unsubscribes its handler before releasing, so the released button no
		/// longer holds a reference to this controller.
		/// </summary>
		private void ReleaseShareButton(DWButton button)
		{
			button.Clicked -= HandleClickShareButton;
			AndroidExtensions.Release(button);
		}

		private void ReleaseSystemButton(DWButton button)
		{
			button.Clicked -= HandleClickSystemButton;
			AndroidExtensions.Release(button);
		}

		private void ReleaseNavigationButton(DWButton button)
		{
			button.Clicked -= HandleClickNavigationButton;
			AndroidExtensions.Release(button);
		}

		private void ReleaseCalendarButton(DWButton button)
		{
			button.Clicked -= HandleClickCalendarButton;
			AndroidExtensions.Release(button);
		}

		/// <summary>
		/// Uses an app palette colour passed through ColorHelper.Fade with factor 0.8.
		/// </summary>
		private void ApplyButtonsBackground(LinearLayout layout)
		{
			layout.SetBackgroundColor(ColorHelper.Fade(ApplicationItem.App.Colors[StringTable.Get(25110)], 0.8f));
		}

		/// <summary>
		/// Uses the app's subscript colour passed through ColorHelper.Fade with factor 0.5.
		/// </summary>
		private void ApplyMainBackground(View view)
		{
			view.SetBackgroundColor(ColorHelper.Fade(ApplicationItem.App.SubscriptColor, 0.5f));
		}

		#endregion // Controls
		
		#region DataList

		/// <summary>
		/// Returns null when the parent is not a list widget or no data list exists. Otherwise it
		/// returns the cached read-only wrapper, which is an empty collection when the list has no
		/// ungrouped result.
		/// </summary>
		public virtual IList Items
		{
			get
			{
				if (!this.IsListWidget())
					return null;
				
				lock (this.SyncRoot)
				{
					var dataList = DLExtensions.GetDataList(this.ApplicationItem);
					
					if (dataList != null)
					{
						if (_items == null)
						{
							if (dataList.UnGroupedResult != null)
							{
								// ReadOnlyCollection wraps the given list without copying it, so
								// this view follows the list object that existed when it was
								// cached.
								_items = new ReadOnlyCollection<CMSListContent>(dataList.UnGroupedResult);
							}
							else
							{
								_items = new ReadOnlyCollection<CMSListContent>(new List<CMSListContent>());
							}
						}
					
						var res = _items;
						
						if (res != null)
							return res;
					}
				}
				
				return null;
			}
		}

		/// <summary>
		/// The item bound into the template. BindItem substitutes an empty CMSListContent when this
		/// is null.
		/// </summary>
		public virtual object BindingItem { get { return base.CurrentItem; } }

		#endregion
		
		#region Properties

		/// <summary>
		/// A default text template is written only when the text, image and link settings are all
		/// empty: a format built from the title field name, or a localized fallback when there is
		/// none. The ForeignProperty is built from the stored setting and cached.
		/// </summary>
		protected virtual ForeignProperty EffectiveTextField
		{
			get
			{
				lock (this.SyncRoot)
				{
					if (string.IsNullOrEmpty(this[StringTable.Get(61348)]))
					{
						if (string.IsNullOrEmpty(this[StringTable.Get(280968)]))
						{
							if (string.IsNullOrEmpty(this.LinkField))
							{
								var fld = FindTitleField();
								if (fld != null)
								{
									this[StringTable.Get(61348)] = string.Format(StringTable.Get(16637), fld.Name);
								}
								else
								{
									this[StringTable.Get(61348)] = Localization.Texts[StringTable.Get(61440)];
								}
							}
						}
					}

					if (_effectiveTextField == null)
						_effectiveTextField = new ForeignProperty(this[StringTable.Get(61348)]);

					return _effectiveTextField;
				}
			}
		}

		/// <summary>
		/// When no image setting exists, evaluates the text template and tries to pull an image
		/// script out of it. A found script is stored, so later reads return it directly. The
		/// extraction also rewrites the text setting.
		/// </summary>
		protected virtual string ImageField
		{
			get
			{
				if (string.IsNullOrEmpty(this[StringTable.Get(280968)]))
				{
					var textField = EffectiveTextField;
					var textCode = textField.Eval(textField);
					var newScript = ExtractImageScript(textCode);

					if (!string.IsNullOrEmpty(newScript))
					{
						this[StringTable.Get(280968)] = newScript;
					}
				}

				return this[StringTable.Get(280968)];
			}

			set { this[StringTable.Get(280968)] = value; }
		}

		/// <summary>
		/// On a match, returns the named group and stores the remaining text as the new text
		/// setting. If the match covers the whole code, the localized fallback is stored instead.
		/// Resetting _effectiveTextField makes the next read use the new text. With no match, it
		/// returns an empty string and changes nothing.
		/// </summary>
		private string ExtractImageScript(string code)
		{
			var match = _templateExtractRegex.Match(code);
			if (match.Success)
			{
				var script = match.Groups[StringTable.Get(30010)].Value;
				this[StringTable.Get(61348)] = (code.Length == match.Groups[0].Length)
					? Localization.Texts[StringTable.Get(61440)]
					: code.Remove(match.Groups[0].Index, match.Groups[0].Length).Replace(StringTable.Get(280999), StringTable.Get(3159));

				_effectiveTextField = null;

				return script;
			}
			else
			{
				return string.Empty;
			}
		}

		protected virtual string LinkField
		{
			get { return this[StringTable.Get(281004)]; }
			set { this[StringTable.Get(281004)] = value; }
		}

		/// <summary>
		/// Reading EffectiveTextField here may write the default text setting as a side effect.
		/// </summary>
		internal override bool IsShareButtonEnabled
		{
			get { return base.IsShareButtonEnabled && EffectiveTextField != null; }
		}
		
		/// <summary>
		/// Stored as bool.ToString() text, which is "True" or "False", and read back through
		/// ValueConverter.ToBool.
		/// </summary>
		internal virtual bool IsNavigateButtonEnabled
		{
			get { return ValueConverter.ToBool(this[StringTable.Get(281031)]); }
			set { this[StringTable.Get(281031)] = value.ToString(); }
		}

		/// <summary>
		/// An explicit setting wins. Without one, the button is enabled when a system field can be
		/// found. Either way the integration must also be installed.
		/// </summary>
		internal virtual bool IsSystemButtonEnabled
		{
			get
			{
				return ValueConverter.ToBool(StringHelper.FirstNonEmpty(this[StringTable.Get(34285)], (!string.IsNullOrEmpty(FindSystemFieldName())).ToString()))
				       && SystemIntegration.HasSystemInstalled();
			}
			set { this[StringTable.Get(34285)] = value.ToString(); }
		}

		internal virtual bool IsCalendarButtonEnabled
		{
			get { return ValueConverter.ToBool(this[StringTable.Get(281086)]); }
			set { this[StringTable.Get(281086)] = value.ToString(); }
		}
		
		/// <summary>
		/// On the first read, uses one candidate key if any current list item has a value for it,
		/// otherwise a second key. The choice is written back so later reads skip the scan.
		/// </summary>
		internal virtual string NameField
		{
			get
			{
				var key = StringTable.Get(281123);
				var name = this[key];
				if (string.IsNullOrEmpty(name))
				{
					var items = this.CurrentList;
					if (items.Any(x => x.GetValue(StringTable.Get(88753)) != null))
					{
						name = StringTable.Get(88753);
						this[key] = name;
					}
					else
					{
						name = StringTable.Get(98071);
						this[key] = name;
					}
				}
				return name;
			}
		}
		
		/// <summary>
		/// Uses the configured field, or a fixed fallback name when the setting is empty.
		/// </summary>
		internal virtual string DescriptionField
		{
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(281176)], StringTable.Get(95162)); }
		}

		/// <summary>
		/// Uses the configured field, or the first photo or signature field FindFieldName reports
		/// for the current list.
		/// </summary>
		internal virtual string ImageIdField
		{
			get
			{
				return StringHelper.FirstNonEmpty(this[StringTable.Get(281241)],
					CMSListExtensions.FindFieldName(this.CurrentList, field => field.DataTypeId == DataTypeIds.Photo || field.DataTypeId == DataTypeIds.Signature, 3));
			}
		}

		internal virtual string SystemField
		{
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(281294)], FindSystemFieldName()); }
		}
		
		/// <summary>
		/// Probes the current item, or the first list item, for three candidate keys in order and
		/// caches the first that has a value. The last key is used when none match.
		/// </summary>
		internal virtual string EventTitleField
		{
			get
			{
				var key = StringTable.Get(281347);
				var titleFieldName = this[key];
				if (string.IsNullOrEmpty(titleFieldName))
				{
					var firstItem = this.CurrentItem;
					if (firstItem == null)
						firstItem = this.CurrentList.First();
					if (firstItem != null)
					{
						if (firstItem.GetValue(StringTable.Get(177542)) != null)
						{
							titleFieldName = StringTable.Get(177542);
							this[key] = titleFieldName;
						}
						else if (firstItem.GetValue(StringTable.Get(88753)) != null)
						{
							titleFieldName = StringTable.Get(88753);
							this[key] = titleFieldName;
						}
						else
						{
							titleFieldName = StringTable.Get(98071);
							this[key] = titleFieldName;
						}
					}
				}

				return titleFieldName;
			}
		}

		/// <summary>
		/// A candidate is cached only when the sample item has a value for it. Otherwise every read
		/// falls back to the first date, date-time or time field in the list.
		/// </summary>
		internal virtual string EventStartField
		{
			get
			{
				var key = StringTable.Get(281378);
				var startDateFieldName = this[key];
				if (string.IsNullOrEmpty(startDateFieldName))
				{
					var firstItem = this.CurrentItem;
					if (firstItem == null)
						firstItem = this.CurrentList.First();
					if (firstItem != null)
					{
						if (firstItem.GetValue(StringTable.Get(281419)) != null)
						{
							startDateFieldName = StringTable.Get(281419);
							this[key] = startDateFieldName;
						}
						else if (firstItem.GetValue(StringTable.Get(281440)) != null)
						{
							startDateFieldName = StringTable.Get(281440);
							this[key] = startDateFieldName;
						}
						else if (firstItem.GetValue(StringTable.Get(281459)) != null)
						{
							startDateFieldName = StringTable.Get(281459);
							this[key] = startDateFieldName;
						}
					}
				}

				var specifiedDateFieldName = startDateFieldName;

				var defaultDateFieldName = CMSListExtensions.FindFieldName(this.CurrentList, field => IsDateField(field), 3);
				return StringHelper.FirstNonEmpty(specifiedDateFieldName, defaultDateFieldName);
			}
		}
		
		/// <summary>
		/// There is no type-based fallback, so this can return an empty value.
		/// OnClickCalendarButton then sets no end date.
		/// </summary>
		internal virtual string EventEndField
		{
			get
			{
				var key = StringTable.Get(281468);
				var endDateFieldName = this[key];
				if (string.IsNullOrEmpty(endDateFieldName))
				{
					var firstItem = this.CurrentItem;
					if (firstItem == null)
						firstItem = this.CurrentList.First();
					if (firstItem != null)
					{
						if (firstItem.GetValue(StringTable.Get(281505)) != null)
						{
							endDateFieldName = StringTable.Get(281505);
							this[key] = endDateFieldName;
						}
						else if (firstItem.GetValue(StringTable.Get(281522)) != null)
						{
							endDateFieldName = StringTable.Get(281522);
							this[key] = endDateFieldName;
						}
					}
				}

				return endDateFieldName;
			}
		}

		internal virtual string EventLocationField
		{
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(281537)], StringTable.Get(28348)); }
		}

		/// <summary>
		/// Uses the configured URL field, or the first URL-typed field FindFieldName reports for
		/// the current list.
		/// </summary>
		internal virtual string EventUrlField
		{
			get
			{
				return StringHelper.FirstNonEmpty(this[StringTable.Get(281576)],
					CMSListExtensions.FindFieldName(this.CurrentList, field => field.DataTypeId == DataTypeIds.Url, 3));
			}
		}
		
		internal virtual string EventDescriptionField
		{
			get { return StringHelper.FirstNonEmpty(this[StringTable.Get(281605)], StringTable.Get(95162)); }
		}

		#endregion

		#region Binding

		/// <summary>
		/// Scripts evaluated on this screen see the bind context's values on top of the base scope.
		/// The nested lock in GetBindContext does not deadlock, because Monitor locks are
		/// re-entrant for the same thread.
		/// </summary>
		internal override Scope GetExpressionScope()
		{
			lock (this.SyncRoot)
			{
				if (GetBindContext())
				{
					_isAllLoaded = false;
					return new BindContextScope(base.GetExpressionScope(), BindContext);
				}
			}

			Logger.Warning(StringTable.Get(281650));
			return base.GetExpressionScope();
		}

		/// <summary>
		/// Returns null when no item is shown. Otherwise it finds a barcode field, or a field whose
		/// name or display name contains a keyword, ignoring case.
		/// </summary>
		private string FindSystemFieldName()
		{
			if (this.CurrentItem == null)
				return null;

			return CMSListExtensions.FindFieldName(this.CurrentList, field =>
				field.DataTypeId == DataTypeIds.Barcode
				|| field.Name.IndexOf(StringTable.Get(34138), StringComparison.OrdinalIgnoreCase) >= 0
				|| field.DisplayName.IndexOf(StringTable.Get(34138), StringComparison.OrdinalIgnoreCase) >= 0, 3);
		}

		/// <summary>
		/// Returns true when a usable BindContext exists afterwards. It keeps the current context
		/// when the chosen script matches CurrentHash, and otherwise parses and builds a new one. A
		/// script argument skips the settings lookup.
		/// </summary>
		private bool GetBindContext(string script = null)
		{
			lock (this.SyncRoot)
			{
				if (string.IsNullOrEmpty(script))
				{
					script = StringHelper.FirstNonEmpty(StringHelper.FirstNonEmpty(StringHelper.FirstNonEmpty(
						this[StringTable.Get(45771)], this[StringTable.Get(281709)]), this[StringTable.Get(43939)]), this[StringTable.Get(98818)]);
					// For one widget id, the phone script is rewritten by ConvertBindScript. On
					// tablets that call also stores the result under a tablet key, where the
					// tablet lookup below may pick it up.
					if (string.Equals(this.ApplicationItem.WidgetId, StringTable.Get(281732), StringComparison.OrdinalIgnoreCase))
					{
						script = ConvertBindScript(script, UIHelper.IsTablet);
					}

					if (UIHelper.IsTablet)
					{
						var tabScript = StringHelper.FirstNonEmpty(StringHelper.FirstNonEmpty(StringHelper.FirstNonEmpty(
							this[StringTable.Get(281805)], this[StringTable.Get(281836)]), this[StringTable.Get(281873)]), this[StringTable.Get(281900)]);
						if (!string.IsNullOrEmpty(tabScript))
						{
							script = tabScript;
						}
					}
				}

				if (BindContext != null)
				{
					// A null CurrentHash with an existing context also counts as a match, so the
					// context is kept.
					if (CurrentHash == null || CurrentHash == script)
					{
						return true;
					}
				}

				// Recorded before parsing. A later call with the same script and an existing
				// context returns at the check above.
				CurrentHash = script;

				if (string.IsNullOrEmpty(script))
				{
					var list = this.CurrentList;
					if (list != null)
					{
						// Generated script: one block per visible, non-foreign field, ordered by
						// Order and then Name, joined with newlines into a wrapper format.
						var fieldTemplates = list.Fields
							.Where(field => field.IsVisible && !field.IsForeign)
							.OrderBy(field => field.Order)
							.ThenBy(field => field.Name)
							.Select(BuildFieldTemplate)
							.ToList();

						script = string.Format(StringTable.Get(281927), string.Join(Environment.NewLine, fieldTemplates));

						if (string.IsNullOrEmpty(script))
						{
							Logger.Warning(StringTable.Get(282030));
							return false;
						}
					}
				}

				if (script != null)
				{
					var shareIndex = script.IndexOf(StringTable.Get(282174), StringComparison.OrdinalIgnoreCase);
					if (shareIndex >= 0)
					{
						// The share button name is read from the script at the marker's position,
						// with the length of a separate string table entry.
						_templateShareButtonName = script.Substring(shareIndex, StringTable.Get(282197).Length);
						_hasTemplateShareButton = true;
					}
				}

				var bindTemplate = BindContext.Parse(script);
				if (bindTemplate == null)
				{
					Logger.Warning(StringTable.Get(45164));
					return false;
				}

				// OnBindContextCreated runs synchronously inside this call, so the check below
				// already sees the new context, or null if the build failed.
				CreateBindContext(bindTemplate, OnBindContextCreated);

				if (BindContext != null)
				{
					if (_isAllLoaded)
						this.ReBindAll();

					return true;
				}

				Logger.Warning(StringTable.Get(282220));
				return false;
			}
		}

		/// <summary>
		/// Rewrites a script in two passes: a literal replacement, then a regex pass. The regex
		/// pass turns each match into an element carrying the configured label position and an
		/// alignment derived from it.
		/// </summary>
		private string ConvertBindScript(string script, bool isTablet)
		{
			var newRegex = new Regex(StringTable.Get(282275));
			var labelPosition = (BindHelper.LabelPosition)ValueConverter.ToLabelPosition(
				StringHelper.FirstNonEmpty(this[StringTable.Get(282324)], StringTable.Get(13822)));

			MatchEvaluator transformSetToBindAttributes = match =>
			{
				var alignment = DWAlignment.Left;
				switch (labelPosition)
				{
					case BindHelper.LabelPosition.Left:
						// Labels on the left push values to the right. Top, right and hidden
						// labels keep left alignment, which is also the default for any other
						// value.
						alignment = DWAlignment.Right;
						break;
					case BindHelper.LabelPosition.Top:
					case BindHelper.LabelPosition.Right:
					case BindHelper.LabelPosition.Hidden:
						alignment = DWAlignment.Left;
						break;
				}

				return string.Format(StringTable.Get(579371), match.Groups[StringTable.Get(579474)].Value, labelPosition, alignment);
			};

			var newScript = script;
			newScript = newScript.Replace(StringTable.Get(282355), StringTable.Get(282380));
			newScript = newRegex.Replace(newScript, transformSetToBindAttributes);
			if (isTablet)
			{
				this[StringTable.Get(281836)] = newScript;
			}
			return newScript;
		}

		/// <summary>
		/// Builds one field block: an opening line, a label from the display name with underscores
		/// turned into spaces ("Start_Date" becomes "Start Date"), a value element, and a closing
		/// line. Media fields, contact and link fields, and all other fields each use their own
		/// value element format.
		/// </summary>
		private string BuildFieldTemplate(CMSListField field)
		{
			var builder = new StringBuilder();
			builder.AppendLine(StringTable.Get(282457));
			builder.AppendFormat(StringTable.Get(282633), field.DisplayName.Replace('_', ' '));

			var dataTypeId = field.DataTypeId;
			if (dataTypeId == DataTypeIds.Photo || dataTypeId == DataTypeIds.Signature || dataTypeId == DataTypeIds.Video)
			{
				builder.AppendFormat(StringTable.Get(282803), field.Name);
			}
			else if (dataTypeId == DataTypeIds.Email || dataTypeId == DataTypeIds.Url || dataTypeId == DataTypeIds.Phone)
			{
				builder.AppendFormat(StringTable.Get(283071), field.Name);
			}
			else
			{
				builder.AppendFormat(StringTable.Get(283227), field.Name);
			}

			builder.AppendLine(StringTable.Get(283417));
			return builder.ToString();
		}

		/// <summary>
		/// True when the parent item exists and either its widget id matches the list widget id
		/// (ignoring case) or its controller type derives from DataListController.
		/// </summary>
		protected virtual bool IsListWidget()
		{
			// Assume the item is a list widget if the item's parent is a list widget.
			if (!(this.ApplicationItem.Parent != null && (!string.IsNullOrEmpty(this.ApplicationItem.Parent.WidgetId) && this.ApplicationItem.Parent.WidgetId.Equals(StringTable.Get(119359), StringComparison.OrdinalIgnoreCase))) && !(this.ApplicationItem.Parent != null && (this.ApplicationItem.Parent.ControllerType != null && typeof(DataListController).IsAssignableFrom(this.ApplicationItem.Parent.ControllerType))))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The context setup and the path binding run synchronously under the lock, and only
		/// BindControls goes to the thread pool. The lock is released once the task is returned,
		/// not when it completes.
		/// </summary>
		protected virtual Task BindAsync()
		{
			if (!GetBindContext())
			{
				Logger.Warning(StringTable.Get(283442));
				return null;
			}

			if (SelectedItem == null)
			{
				SelectedItem = this.CurrentItem;
			}

			lock (this.SyncRoot)
			{
				BindContext.MetaData = Script;
				BindContext.BindPath(this.CurrentItem, false);

				// The returned task runs BindControls, which ends by dispatching the button
				// updates.
				return Task.Run(new Action(BindControls));
			}
		}

		private bool IsDateField(CMSListField field)
		{
			return new[] { DataTypeIds.Date, DataTypeIds.DateTime, DataTypeIds.Time }.Contains(field.DataTypeId);
		}

		/// <summary>
		/// Hides the button when it is disabled or no system field can be resolved; otherwise shows
		/// it.
		/// </summary>
		protected virtual void UpdateSystemButton()
		{
			if (!IsSystemButtonEnabled || string.IsNullOrEmpty(this.SystemField))
			{
				ToggleSystemButton(false);
				return;
			}

			ToggleSystemButton(true);
		}

		/// <summary>
		/// Runs on the background task from BindControls; only the toggle is marshalled to the
		/// dispatcher. The button shows only when it is enabled, both coordinate fields resolve, a
		/// navigation service is registered, and the item's values parse as doubles.
		/// </summary>
		private void UpdateNavigationButton()
		{
			var list = this.CurrentList;
			if (list == null)
				return;

			var latitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(217442)],
				CMSListExtensions.FindFieldName(list, field => field.DataTypeId == DataTypeIds.Latitude, 3));
			var longitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(217469)],
				CMSListExtensions.FindFieldName(list, field => field.DataTypeId == DataTypeIds.Longitude, 3));

			var showButton = false;
			if (IsNavigateButtonEnabled)
			{
				if (!string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField))
				{
					if (ServiceLocator.Current.IsRegistered(typeof(INavigationService)))
					{
						var item = BindingItem as CMSListContent;
						if (item != null)
						{
							var longitude = ValueConverter.ToNullableDouble(item.GetValue(longitudeField));
							var latitude = ValueConverter.ToNullableDouble(item.GetValue(latitudeField));
							if (longitude.HasValue && latitude.HasValue)
							{
								showButton = true;
							}
						}
					}
				}
			}

			Dispatcher.Run(() => ToggleNavigationButton(showButton));
		}

		/// <summary>
		/// The item binding is dispatched under the lock. With refresh set, a scroll back to the
		/// top is also queued.
		/// </summary>
		protected virtual void Bind(bool refresh = true, string script = null)
		{
			lock (this.SyncRoot)
			{
				if (GetBindContext(script))
				{
					Dispatcher.Run(BindItem, this);
					if (refresh)
					{
						ScrollToTop();
					}
				}
			}
		}

		/// <summary>
		/// Clears the scroll view before building, so the old content is replaced. A null callback
		/// logs and builds nothing. A failed build passes null to the callback, which clears
		/// BindContext.
		/// </summary>
		private void CreateBindContext(BindTemplate template, Action<BindContext> onCreated)
		{
			Guard.NotNull(StringTable.Get(283781), template);
			if (onCreated == null)
			{
				Logger.Debug(StringTable.Get(46046));
				return;
			}

			Dispatcher.SetBusy(false);
			if (!AndroidExtensions.IsDisposed(ScrollView))
			{
				ScrollView.RemoveAllViews();
			}

			var bindContext = BindContextBuilder.Build(template, this.Context, ScrollView, ApplicationItem.App, this);
			if (bindContext == null)
			{
				onCreated(null);
				return;
			}

			if (ScrollView == null)
			{
				base.SetContent(bindContext.VisualRoot);
			}

			onCreated(bindContext);
		}

		private void OnBindContextCreated(BindContext bindContext)
		{
			this.BindContext = bindContext;
		}

		/// <summary>
		/// Runs on the thread pool. Failures while binding the IBindable views are only logged, so
		/// the button updates below still run.
		/// </summary>
		private void BindControls()
		{
			try
			{
				if (BindContext.BindableControls != null)
				{
					// Call Bind on all Controls that implements IBindable
					foreach (var bindable in BindContext.BindableControls
						.Where(x => x.Value.View is IBindable)
						.Select(x => x.Value.View as IBindable))
					{
						bindable.Bind();
					}
				}
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			var list = this.CurrentList;
			if (list == null)
				return;

			// The share and system buttons are changed on the dispatcher. UpdateNavigationButton
			// is called directly because it dispatches its own toggle.
			Dispatcher.Run(UpdateButtons);
			UpdateNavigationButton();

			var hasDateField = !string.IsNullOrEmpty(CMSListExtensions.FindFieldName(list, field => IsDateField(field), 3));
			// The date-field lookup runs on this thread; the calendar setting is read when the
			// dispatched lambda runs.
			Dispatcher.Run(() => ToggleCalendarButton(hasDateField && IsCalendarButtonEnabled));
		}

		private void UpdateButtons()
		{
			UpdateSystemButton();
			UpdateShareButton();
		}

		private void BindItem()
		{
			// Takes a local copy so the whole call uses one context even if Bind replaces the
			// field meanwhile.
			var bindContext = BindContext;
			var item = BindingItem;
			if (item == null)
			{
				item = new CMSListContent();
			}
			bindContext.BindPath(item, false);
		}

		private void ScrollToTop()
		{
			Dispatcher.Post(ScrollUp);
		}

		/// <summary>
		/// Checks that the scroll view is not disposed before scrolling it to the top.
		/// </summary>
		private void ScrollUp()
		{
			if (!AndroidExtensions.IsDisposed(ScrollView))
			{
				ScrollView.FullScroll(FocusSearchDirection.Up);
			}
		}

		#endregion

		#region Actions

		/// <summary>
		/// Only acts when the integration is installed and an item is shown. It builds a copy of
		/// the item with name, description, image id and system values read through the resolved
		/// fields, then navigates to the item CreateItem returns.
		/// </summary>
		protected virtual void OnClickSystemButton()
		{
			if (SystemIntegration.HasSystemInstalled())
			{
				if (this.CurrentItem != null)
				{
					var item = SystemIntegration.CreateItem(new CMSListContent(this.CurrentItem)
					{
						Name = ValueConverter.ToText(this.CurrentItem.GetValue(NameField)),
						Description = ValueConverter.ToText(this.CurrentItem.GetValue(DescriptionField)),
						ImageId = ValueConverter.ToText(this.CurrentItem.GetValue(ImageIdField)),
						[StringTable.Get(236009)] = ValueConverter.ToText(this.CurrentItem.GetValue(SystemField))
					});

					if (item != null)
					{
						Navigate(item, true);
					}
				}
			}
		}

		protected virtual void OnClickNavigationButton()
		{
			// In preview, shows an alert instead of launching navigation.
			if (UIHelper.IsPreview)
			{
				ServiceLocator.Current.Resolve<IAlertService>().Show(string.Empty, Localization.Texts[StringTable.Get(283567)],
					new[] { Localization.Texts[StringTable.Get(283703)] }, null, false);
				return;
			}

			try
			{
				var navigationService = ServiceLocator.Current.Resolve<INavigationService>();
				var list = this.CurrentList;
				if (list == null)
					return;

				// Resolves the coordinate fields the same way UpdateNavigationButton does, so the
				// click matches the visibility rule.
				var latitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(217442)],
					CMSListExtensions.FindFieldName(list, field => field.DataTypeId == DataTypeIds.Latitude, 3));
				var longitudeField = StringHelper.FirstNonEmpty(this[StringTable.Get(217469)],
					CMSListExtensions.FindFieldName(list, field => field.DataTypeId == DataTypeIds.Longitude, 3));

				if (!string.IsNullOrEmpty(latitudeField) && !string.IsNullOrEmpty(longitudeField))
				{
					var item = BindingItem as CMSListContent;
					if (item != null)
					{
						var longitude = ValueConverter.ToNullableDouble(item.GetValue(longitudeField));
						var latitude = ValueConverter.ToNullableDouble(item.GetValue(latitudeField));
						if (longitude.HasValue && latitude.HasValue)
						{
							navigationService.NavigateToLocation(latitude.Value, longitude.Value);
						}
					}
				}
			}
			catch (UnregisteredTypeException)
			{
				// Without a registered navigation service, the button is removed from the row on
				// the dispatcher.
				Dispatcher.Run(RemoveNavigationButton);
			}
		}

		/// <summary>
		/// Collects the title, start, end, location, URL and description from the resolved fields.
		/// A missing title only logs a warning. Each value is set on the event only when it is
		/// non-empty, and the description is HTML-decoded.
		/// </summary>
		protected virtual void OnClickCalendarButton()
		{
			string title = null;
			string startDate = null;
			string endDate = null;
			string location = null;
			string url = null;
			string description = null;

			var titleField = EventTitleField;
			if (!string.IsNullOrEmpty(titleField))
			{
				title = ValueConverter.ToText(this.CurrentItem.GetValue(titleField));
			}

			if (string.IsNullOrEmpty(title))
			{
				Logger.Warning(StringTable.Get(283718));
			}

			var startField = EventStartField;
			var endField = EventEndField;
			if (!string.IsNullOrEmpty(startField))
			{
				startDate = ValueConverter.ToText(this.CurrentItem.GetValue(startField));
			}
			if (!string.IsNullOrEmpty(endField))
			{
				endDate = ValueConverter.ToText(this.CurrentItem.GetValue(endField));
			}

			var locationField = EventLocationField;
			if (!string.IsNullOrEmpty(locationField))
			{
				location = ValueConverter.ToText(this.CurrentItem.GetValue(locationField));
			}

			if (string.IsNullOrEmpty(EventUrlField))
			{
				// Used only when EventUrlField, including its own FindFieldName fallback, is still
				// empty; it takes the first URL-typed field from the list's field set.
				var urlField = this.CurrentList.Fields.FirstOrDefault(field => field.DataTypeId == DataTypeIds.Url);
				if (urlField != null)
				{
					url = ValueConverter.ToText(ItemExtensions.GetFieldValue(this.CurrentItem, urlField));
				}
			}
			else
			{
				url = ValueConverter.ToText(this.CurrentItem.GetValue(EventUrlField));
			}

			var descriptionField = EventDescriptionField;
			if (!string.IsNullOrEmpty(descriptionField))
			{
				description = ValueConverter.ToText(this.CurrentItem.GetValue(descriptionField));
			}

			var calendarService = ServiceLocator.Current.Resolve<ICalendarService>();
			if (calendarService != null)
			{
				var calendarEvent = new CalendarEvent();
				if (!string.IsNullOrEmpty(title))
					calendarEvent.Set(StringTable.Get(202435), title);
				if (!string.IsNullOrEmpty(startDate))
					calendarEvent.Set(StringTable.Get(202676), startDate);
				if (!string.IsNullOrEmpty(endDate))
					calendarEvent.Set(StringTable.Get(202726), endDate);
				if (!string.IsNullOrEmpty(location))
					calendarEvent.Set(StringTable.Get(202766), location);
				if (!string.IsNullOrEmpty(url))
					calendarEvent.Set(StringTable.Get(202652), url);
				if (!string.IsNullOrEmpty(description))
					calendarEvent.Set(StringTable.Get(202629), HtmlHelper.Decode(description));

				calendarService.AddEvent(calendarEvent);
			}
		}

		/// <summary>
		/// Picks the first field whose name or display name is one of four title names (ignoring
		/// case) and, when items are known, has a non-blank value in at least one item. Otherwise
		/// it picks the first text field meeting the same value test. Returns null when there is no
		/// list.
		/// </summary>
		protected CMSListField FindTitleField()
		{
			var list = this.CurrentList;
			if (list == null)
				return null;

			// Null when the parent is not a list widget. The value test is then skipped and any
			// name or type match is accepted.
			var items = Items as ReadOnlyCollection<CMSListContent>;
			var titleNames = new[] { StringTable.Get(61507), StringTable.Get(18023), StringTable.Get(61516), StringTable.Get(16336) };

			var field = list.Fields.FirstOrDefault(fld =>
			{
				var name = fld.Name.ToLower();
				var displayName = fld.DisplayName.ToLower();
				if (titleNames.Contains(name, StringComparer.OrdinalIgnoreCase) || titleNames.Contains(displayName, StringComparer.OrdinalIgnoreCase))
				{
					if (items != null)
					{
						return items.Any(content => !string.IsNullOrWhiteSpace(ValueConverter.ToText(ItemExtensions.GetFieldValue(content, fld))));
					}
					return true;
				}
				return false;
			});

			if (field == null)
			{
				field = list.Fields.FirstOrDefault(fld =>
					fld.DataTypeId == DataTypeIds.Text
					&& (items == null || items.Any(content => !string.IsNullOrWhiteSpace(ValueConverter.ToText(ItemExtensions.GetFieldValue(content, fld))))));
			}

			return field;
		}

		/// <summary>
		/// Needs a CMSListContent argument, a DataListController ancestor item and a current list;
		/// otherwise it returns null.
		/// </summary>
		public virtual XWidget GetDetailItem(object item)
		{
			Guard.NotNull(StringTable.Get(63761), item);
			var content = item as CMSListContent;
			if (content == null)
			{
				Logger.Warning(StringTable.Get(63790));
				return null;
			}

			var listItem = ItemExtensions.FindAncestor(ApplicationItem, typeof(DataListController), false);
			var list = this.CurrentList;
			if (listItem != null && list != null)
			{
				return ItemExtensions.CreateDetailItem(listItem, this.CurrentList, content, null);
			}
			return null;
		}

		/// <summary>
		/// When switching items, the coordinate field settings are copied onto the new item first
		/// and the cached text template is dropped. Then Bind runs again. The same item does
		/// nothing.
		/// </summary>
		public void SetApplicationItem(XWidget item)
		{
			Guard.NotNull(StringTable.Get(283938), item);
			if (ApplicationItem != item)
			{
				_effectiveTextField = null;
				item[StringTable.Get(217442)] = ApplicationItem[StringTable.Get(217442)];
				item[StringTable.Get(217469)] = ApplicationItem[StringTable.Get(217469)];
				ApplicationItem = item;
				Bind(true, null);
			}
		}

		/// <summary>
		/// Records a leave event, passing the item id as both identifier arguments.
		/// </summary>
		private void LogViewFinish()
		{
			if (this.CurrentItem != null)
			{
				Analytics.Track(Analytics.Source.Screen, Analytics.EventType.Leave, UIHelper.RootItem.App,
					this.CurrentItem.Id.ToString(), this.CurrentItem.Id.ToString(), null, null);
			}
		}

		private void LogView()
		{
			if (this.CurrentItem != null)
			{
				Analytics.Track(Analytics.Source.Screen, Analytics.EventType.Enter, UIHelper.RootItem.App,
					this.CurrentItem.Id.ToString(), this.CurrentItem.Id.ToString(), null, null);
			}
		}

		/// <summary>
		/// Shares text, an image and a link taken from the current item. The image comes from
		/// ImageField: the first photo or signature field when it is empty, the value itself when
		/// it starts with a prefix, otherwise that field's value.
		/// </summary>
		internal override void ShareContent()
		{
			if (this.CurrentItem == null || this.CurrentList == null)
				return;

			var shareService = ServiceLocator.Current.Resolve<IShareService>();
			if (shareService == null)
				return;

			string text = null;
			string image = null;
			string link = null;

			// ImageField is read before EffectiveTextField because it may rewrite the text setting
			// and reset the cached template.
			if (string.IsNullOrEmpty(ImageField))
			{
				var imageField = this.CurrentList.Fields.FirstOrDefault(field => field.DataTypeId == DataTypeIds.Photo || field.DataTypeId == DataTypeIds.Signature);
				if (imageField != null)
				{
					image = ValueConverter.ToText(ItemExtensions.GetFieldValue(this.CurrentItem, imageField));
				}
			}
			else if (ImageField.StartsWith(StringTable.Get(31227)))
			{
				image = ImageField;
			}
			else
			{
				image = ValueConverter.ToText(this.CurrentItem.GetValue(ImageField));
			}

			if (EffectiveTextField != null)
			{
				// The property read above rebuilds the cache if it was reset, so the field is
				// non-null here.
				text = _effectiveTextField.Eval(this.CurrentItem);
			}

			if (text != null)
			{
				// Two markers are turned into newlines before the HTML is converted to plain text.
				text = HtmlHelper.ToPlainText(text.Replace(StringTable.Get(2757), Environment.NewLine).Replace(StringTable.Get(137866), Environment.NewLine));
			}

			// Uses the configured link field's value, or the first URL-typed field when no link
			// field is set.
			if (string.IsNullOrEmpty(this.LinkField))
			{
				var linkField = this.CurrentList.Fields.FirstOrDefault(field => field.DataTypeId == DataTypeIds.Url);
				if (linkField != null)
				{
					link = ValueConverter.ToText(ItemExtensions.GetFieldValue(this.CurrentItem, linkField));
				}
			}
			else
			{
				link = ValueConverter.ToText(this.CurrentItem.GetValue(this.LinkField));
			}

			shareService.Share(text, image, link);
		}

		#endregion
	}
}
