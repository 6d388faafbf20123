/*
 * Provides a search text field with a hint, a cancel button shown only while there is text, and
 * events for text changes and the keyboard's search action. Initialize builds the field and the
 * right-aligned cancel button from the style. Every text change goes through CallUpdate, which
 * raises Update only when the text differs from the last value sent and then refreshes the hint
 * and the cancel button. The cancel button empties the text, then either refocuses the field or
 * hides the keyboard, depending on FocusOnClear.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using MitaDex;
using Android.Widget;
using Android.Views.InputMethods;
using Pelvedor.Helpers;
using Android.Runtime;

namespace Pelvedor
{
    class DWSearchBar : RelativeLayout
    {
        protected DWTextField inputView;
        protected DWButton CancelButton;
        protected DWImageButton advancedSearch;
        string defaultSearchText;
        Drawable _originalBackground;
        /// <summary>
        /// Last text passed to Update; it starts null, so the first change, even to empty text, is
        /// reported.
        /// </summary>
        string lastUpdateValue = null;

        public event Action<string> Update;
        public event Action HitSearch;

        internal bool FocusOnClear { get; set; }
        internal DWTextField InputView { get { return inputView; } }

        internal string DefaultSearchText
        {
            get
            {
                // Resolved on first read from the current item's SearchHint, or the literal
                // fallback, passed through System.L.S and cached; the setter also updates the
                // field's hint.
                if (defaultSearchText == null)
                    return defaultSearchText = System.L.S[AppData.CurrentItem["SearchHint"] ?? "Search..."];

                return defaultSearchText;
            }

            set
            {
                defaultSearchText = value;
                if (inputView != null)
                    inputView.Hint = value;
            }
        }

        public Style Style { get; protected set; }

        public DWSearchBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DWSearchBar(Context ctx) : this(ctx, (Style)null) { }

        public DWSearchBar(Context ctx, IAttributeSet attrs) : this(ctx, attrs, null) { }

        public DWSearchBar(Context ctx, Style style) : base(ctx)
        {
            Initialize(style);
        }

        public DWSearchBar(Context ctx, IAttributeSet attrs, Style style) : base(ctx, attrs)
        {
            Initialize(style);
        }

        void CancelHandler(object sender, EventArgs args)
        {
            // Whether UIManager.Execute applies the empty text now or later, the TextChanged it
            // raises and the CallUpdate below together send Update at most once for this change,
            // because CallUpdate skips text equal to lastUpdateValue.
            SetInputText = string.Empty;

            if (FocusOnClear)
                inputView.RequestFocus();
            else
                ClearFocusFromView();

            CallUpdate();
        }

        void Initialize(Style style)
        {
            // A null style falls back to the one fetched for the context, and the chosen style is
            // kept in Style.
            var cfg = this.Style = style = style ?? Pelvedor.Style.FetchByContext(Context);
            var backgroundImage = cfg.Images["SearchBarBackground"];

            // Setup CANCEL button
            CancelButton = new DWButton(Context, DWButtonType.CancelButton, Style, CacheMode.Lru);
            CancelButton.SetBackgroundDrawable(UIHelpers.CreateButtonStateList(CancelButton, style, DWButtonType.CancelButton, cfg.Colors["ControlBackgroundColor"]));
            CancelButton.OnClick += CancelHandler;
            // Hidden until the field has text; UpdateHintAndCancelButton toggles it.
            CancelButton.Visibility = ViewStates.Gone;

            // Build
            inputView = new DWTextField(Context, style);
            inputView.Ellipsize = TextUtils.TruncateAt.End;
            inputView.SetMaxLines(1);
            inputView.Hint = AppData.CurrentItem["SearchHint"] ?? System.L.S["Search..."];
            inputView.InputType = InputTypes.TextVariationFilter;
            // With the Search action and its label, the keyboard's action key raises EditorAction,
            // which OnSearchBarAction handles.
            inputView.ImeOptions = ImeAction.Search;
            inputView.SetImeActionLabel(System.L.S["Search"], ImeAction.Search);

            inputView.TextChanged += SearchTextChanged;
            inputView.EditorAction += OnSearchBarAction;
            inputView.FocusChange += UpdateHintAndCancelButton;
            inputView.SetPadding(Theme.ConvertDimension(string.IsNullOrEmpty(backgroundImage) ? 9 : 40), 0, AndroidExtensions.Ios(20), 0);

            inputView.SetBackgroundDrawable(backgroundImage, (img) => {
                return ImageUtils.MakeStretchable(img as BitmapDrawable, -1, AndroidExtensions.Ios(44));
            }, CacheMode.Persistent);

            inputView.SetTextColor(cfg.Colors["TextEntryColor"]);
            inputView.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 15);
            inputView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, Theme.ConvertDimension(44));
            AddView(inputView);

            // The cancel button is a 30-dip square pinned to the right edge and centred vertically
            // over the full-width text field.
            var param = new RelativeLayout.LayoutParams(Pelvedor.AndroidExtensions.Dip(30), Pelvedor.AndroidExtensions.Dip(30));
            param.SetMargins(0, 0, AndroidExtensions.Ios(9), 0);

            param.AddRule(LayoutRules.AlignParentRight);
            param.AddRule(LayoutRules.CenterVertical);
            CancelButton.LayoutParameters = param;

            AddView(CancelButton, param);
        }

        void UpdateHintAndCancelButton(object sender = null, EventArgs args = null)
        {
            inputView.NotDestroyed(input =>
            {
                // The hint is blanked while text is present and restored from SearchHint or the
                // localised default when empty; the cancel button is shown only with text.
                var hasText = !input.Text.IsNullOrEmpty();
                input.Hint = hasText ? string.Empty : AppData.CurrentItem?["SearchHint"] ?? L.S["Search..."];
                CancelButton.SetVisible(hasText);
            });
        }

        void CallUpdate()
        {
            // OrEmpty makes null and empty text compare equal, so clearing an already empty field
            // raises no Update.
            var text = inputView.Text.OrEmpty();

            if (lastUpdateValue != text) {
                lastUpdateValue = text;
                DoUpdate(text);
            }

            UpdateHintAndCancelButton();
        }

        public string SetInputText
        {
            // Write-only; the text is set through UIManager.Execute, and the resulting TextChanged
            // drives CallUpdate just as typed text does.
            set
            {
                UIManager.Execute(() =>
                {
                    inputView.Text = value ?? string.Empty;
                    UpdateHintAndCancelButton();
                });
            }
        }

        void ClearButtonClicked(object sender, EventArgs e)
        {
            inputView.SetNormalText(string.Empty);
            CallUpdate();
        }

        void OnSearchBarAction (object sender, TextView.EditorActionEventArgs e)
        {
            // HitSearch is raised before the keyboard is hidden and focus is cleared.
            if (HitSearch != null)
                HitSearch();

            ClearFocusFromView();
        }

        void ClearFocusFromView()
        {
            InputMethodManager imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            // The keyboard is hidden using the field's window token before focus is dropped.
            imm.HideSoftInputFromWindow(inputView.WindowToken, HideSoftInputFlags.None);

            inputView.ClearFocus();
        }

        void SearchTextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CallUpdate();
        }

        protected virtual void DoUpdate(string text)
        {
            if (Update != null)
                Update(text);
        }

        protected override void Dispose(bool disposing)
        {
            // Subscribers are unwired and the field's handlers detached before the base dispose,
            // so later text or focus events no longer reach this bar.
            if (disposing){
                Update.Unwire();
                HitSearch.Unwire();

                Update = null;
                HitSearch = null;

                inputView.NotDestroyed (i =>
                {
                    i.TextChanged -= SearchTextChanged;
                    i.EditorAction -= OnSearchBarAction;
                    i.FocusChange -= UpdateHintAndCancelButton;
                });

                _originalBackground.Release(inputView);
                _originalBackground = null;
            }

            base.Dispose(disposing);
        }
    }
}
