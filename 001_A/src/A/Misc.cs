/*
 * Helpers for an Android UI layer. ActivityTransitions picks a pending activity animation, either
 * from a one-shot static override or from a property read off a GPL item, and passes it to
 * OverridePendingTransition. ImageLibraryHelper parses an item's source and key settings and
 * writes the derived values into the item's CustomProperties and KeyValue. The drawable classes
 * build vertical linear gradients and put them in state lists. StyleHelper uses both kinds of
 * state list, plus style colors, to build tab indicators and button backgrounds.
 * SwipableRefreshLayout is a pull-to-refresh container that declines to intercept horizontal drags
 * and drags that a nested ViewPager claims.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    /// <summary>
    /// Maps a TransitionType to enter/exit animation resource pairs for opening and closing
    /// activities; the only state is the static one-shot override.
    /// </summary>
    sealed class ActivityTransitions
    {
        /// <summary>
        /// Static and shared by every caller; a non-null value overrides the item-derived
        /// transition for exactly one GetTransition call.
        /// </summary>
        private static TransitionType? forceNext;
        public ActivityTransitions()
        {
        }
        internal static TransitionType? ForceNext
        {
            get
            {
                return ActivityTransitions.forceNext;
            }
            set
            {
                ActivityTransitions.forceNext = value;
            }
        }
        /// <summary>
        /// Resolution order is forced override first, then Default for a null item, then an integer
        /// read from the item by XM.agr cast to TransitionType. The activity argument is not
        /// consulted here.
        /// </summary>
        private static TransitionType GetTransition(Activity activity, GPL item)
        {
            // Consuming the override resets it, so it applies once: with ForceNext = Fade, the
            // next call returns Fade and clears ForceNext, and the call after that falls through
            // to the item again.
            TransitionType? forced = ActivityTransitions.ForceNext;
            if (forced.HasValue)
            {
                forced = ActivityTransitions.ForceNext;
                TransitionType result = forced.Value;
                forced = default(TransitionType?);
                ActivityTransitions.ForceNext = forced;
                return result;
            }
            // A close call that uses the default null item therefore gets Default, which applies
            // no override, unless a forced value is pending.
            if (item == null)
            {
                return TransitionType.Default;
            }
            // The cast does not validate the number; a value outside the enum reaches the default
            // case of the switches below and applies nothing.
            return (TransitionType)(XM.agr(OJK.N(226484), item));
        }
        /// <summary>
        /// Must be called right after the activity is started, because OverridePendingTransition
        /// affects only the transition that is pending at that moment.
        /// </summary>
        public static void ApplyOpenTransition(Activity activity, GPL item)
        {
            switch (ActivityTransitions.GetTransition(activity, item))
            {
                // Unknown values, together with Default and Slide, leave the platform's own
                // animation in place by not calling OverridePendingTransition.
                default:
                    return;
                case TransitionType.None:
                    // Passing 0 for both enter and exit means no animation, which is what None
                    // means, unlike Default.
                    activity.OverridePendingTransition(0, 0);
                    return;
                case TransitionType.Fade:
                    activity.OverridePendingTransition(2130968586, 2130968587);
                    return;
                case TransitionType.Zoom:
                    activity.OverridePendingTransition(2130968588, 2130968589);
                    return;
                case TransitionType.Flip:
                    activity.OverridePendingTransition(2130968590, 2130968591);
                    return;
                case TransitionType.Modal:
                    activity.OverridePendingTransition(2130968603, 2130968602);
                    return;
                case TransitionType.SlideRight:
                    activity.OverridePendingTransition(2130968593, 2130968598);
                    return;
                case TransitionType.SlideLeft:
                    activity.OverridePendingTransition(2130968594, 2130968597);
                    return;
                case TransitionType.Push:
                    activity.OverridePendingTransition(2130968592, 2130968602);
                    return;
                case TransitionType.Default:
                case TransitionType.Slide:
                    return;
            }
        }
        /// <summary>
        /// The mirror of ApplyOpenTransition for finishing an activity; several types use different
        /// resource pairs here than when opening.
        /// </summary>
        public static void ApplyCloseTransition(Activity activity, GPL item = null)
        {
            switch (ActivityTransitions.GetTransition(activity, item))
            {
                default:
                    return;
                case TransitionType.None:
                    activity.OverridePendingTransition(0, 0);
                    return;
                case TransitionType.Fade:
                    activity.OverridePendingTransition(2130968586, 2130968587);
                    return;
                case TransitionType.Zoom:
                    activity.OverridePendingTransition(2130968588, 2130968589);
                    return;
                case TransitionType.Flip:
                    activity.OverridePendingTransition(2130968590, 2130968591);
                    return;
                case TransitionType.Modal:
                    // Modal and Push close with no enter animation (0) and only an exit animation
                    // on the leaving activity.
                    activity.OverridePendingTransition(0, 2130968604);
                    return;
                case TransitionType.SlideRight:
                    activity.OverridePendingTransition(2130968593, 2130968597);
                    return;
                case TransitionType.SlideLeft:
                    activity.OverridePendingTransition(2130968593, 2130968598);
                    return;
                case TransitionType.Push:
                    activity.OverridePendingTransition(0, 2130968596);
                    return;
                case TransitionType.Default:
                case TransitionType.Slide:
                    return;
            }
        }
        /// <summary>
        /// Numeric values matter because GetTransition casts a raw integer read from the item; None
        /// and Default are negative so they sit apart from the item-supplied values 0 to 7.
        /// </summary>
        internal enum TransitionType
        {
            None = -2,
            Default = -1,
            SlideLeft = 0,
            SlideRight = 1,
            Push = 2,
            Fade = 3,
            Slide = 4,
            Flip = 5,
            Zoom = 6,
            Modal = 7
        }
    }

    static partial class ImageLibraryHelper
    {
        /// <summary>
        /// Works only on an item whose lowercased Widget equals one expected name, otherwise it
        /// logs via YK and returns; items that already have children are also left alone.
        /// </summary>
        internal static void Configure(GPL item)
        {
            if (item.Widget.ToLowerInvariant() != OJK.N(62871))
            {
                YK.QL(OJK.N(226505), new object[0]);
                return;
            }
            if (item.Children.Count > 0)
            {
                return;
            }
            // The source is URL-decoded, and only the prefix test compares it lowercased. A
            // missing value is treated as an empty string, not null.
            string source = HttpUtility.UrlDecode(item[OJK.N(47539)] ?? string.Empty);
            // The lowercase copy is used only for the two prefix tests; the original-case source
            // is what gets stored or split.
            string lowerSource = source.ToLower();
            List<string> imageLibraryValues;
            // A source starting with either prefix becomes a single-element list built by LSL.aol;
            // any other source is split into several values.
            if (lowerSource.StartsWith(OJK.N(31227)) || lowerSource.StartsWith(OJK.N(31236)))
            {
                imageLibraryValues = new List<string>()
                {
                    LSL.aol(source)
                };
            }
            else
            {
                imageLibraryValues = ImageLibraryHelper.SplitValues(source);
            }
            // A missing key value is read as an empty string, so SplitValues receives "" rather
            // than null.
            List<string> keyValues = ImageLibraryHelper.SplitValues(item[OJK.N(226578)] ?? string.Empty);
            bool isOnlyForOne;
            // The bool is produced through an out parameter by LSL.N; whatever it leaves in
            // isOnlyForOne is passed on to Q.
            LSL.N(item[OJK.N(226587)], out isOnlyForOne);
            ImageLibraryHelper.Q(item, imageLibraryValues, keyValues, isOnlyForOne);
        }
        /// <summary>
        /// Returns an empty list, not null, whenever LSL.N reports failure, so callers can always
        /// enumerate the result.
        /// </summary>
        private static List<string> SplitValues(string value)
        {
            string[] array;
            if (LSL.N(value, out array))
            {
                return Enumerable.ToList<string>(array);
            }
            return new List<string>();
        }
        /// <summary>
        /// Stores the joined library list and the prefixed keys as separate custom properties, then
        /// copies a value read back through the item indexer into KeyValue.
        /// </summary>
        private static void ApplyLibraries(List<string> libraries, List<string> keys, GPL item)
        {
            item.CustomProperties[OJK.N(47539)] = string.Join(OJK.N(4046), libraries.ToArray());
            item.CustomProperties[OJK.N(42799)] = OJK.N(71183);
            // Each key goes through AddPrefix before joining, so keys already carrying the prefix
            // are not prefixed twice.
            item.CustomProperties[OJK.N(47548)] = string.Join(OJK.N(4046), Enumerable.ToArray<string>(Enumerable.Select<string, string>(keys, ImageLibraryHelper.AddPrefix)));
            item.CustomProperties[OJK.N(66277)] = OJK.N(226620);
            item.KeyValue = item[OJK.N(47539)];
        }
        /// <summary>
        /// Single-source variant: the raw source string is stored unchanged and used as KeyValue,
        /// with no prefixing.
        /// </summary>
        private static void ApplySingleSource(string source, GPL item)
        {
            item.CustomProperties[OJK.N(47539)] = source;
            item.CustomProperties[OJK.N(42799)] = OJK.N(3026);
            item.CustomProperties[OJK.N(66277)] = OJK.N(17863);
            item.KeyValue = source;
        }
        /// <summary>
        /// Prefixes every source, then stores the same joined string under two property names and
        /// as KeyValue.
        /// </summary>
        private static void ApplySources(List<string> sources, GPL item, bool setCaption)
        {
            List<string> list = Enumerable.ToList<string>(Enumerable.Select<string, string>(sources, ImageLibraryHelper.AddPrefix));
            if (setCaption)
            {
                // With exactly one source the caption is that prefixed value; with zero or several
                // it is a fixed string taken from AK.J. An empty list also takes the second
                // branch, because the count is not 1.
                item.Caption = ((sources.Count == 1) ? Enumerable.First<string>(list) : AK.J[OJK.N(226625)]);
            }
            string text = string.Join(OJK.N(4046), list.ToArray());
            item.CustomProperties[OJK.N(47539)] = text;
            item.CustomProperties[OJK.N(47548)] = text;
            item.CustomProperties[OJK.N(42799)] = OJK.N(15786);
            item.CustomProperties[OJK.N(66277)] = OJK.N(226620);
            item.KeyValue = text;
        }
        /// <summary>
        /// With prefix P, "x" becomes P+"x", while a value that already contains P anywhere, not
        /// just at its start, is returned unchanged.
        /// </summary>
        private static string AddPrefix(string value)
        {
            if (!value.Contains(OJK.N(14768)))
            {
                return OJK.N(14768) + value;
            }
            return value;
        }
    }


    /// <summary>
    /// A rectangle paint drawable whose shader is a top-to-bottom gradient over the given colors;
    /// dithering reduces banding across the gradient.
    /// </summary>
    sealed class VerticalGradientDrawable : PaintDrawable
    {
        public VerticalGradientDrawable(int[] colors)
        {
            VerticalGradientShaderFactory shaderFactory = new VerticalGradientShaderFactory(colors);
            this.Shape = new RectShape();
            this.SetShaderFactory(shaderFactory);
            this.SetDither(true);
        }
    }
    /// <summary>
    /// Supplies a fresh LinearGradient whenever the drawable is resized, so the gradient always
    /// spans the current height.
    /// </summary>
    sealed class VerticalGradientShaderFactory : ShapeDrawable.ShaderFactory
    {
        private int[] colors;
        private float[] positions;
        public VerticalGradientShaderFactory(int[] colors)
        {
            this.Init(colors, null);
        }
        public VerticalGradientShaderFactory(int[] colors, float[] positions)
        {
            this.Init(colors, positions);
        }
        /// <summary>
        /// A null or empty colors array returns early and leaves both fields null.
        /// </summary>
        private void Init(int[] colors, float[] positions)
        {
            if (colors == null || colors.Length == 0)
            {
                return;
            }
            // LinearGradient needs at least two colors, so a single color c is stored as [c, c],
            // giving a solid fill.
            if (colors.Length == 1)
            {
                this.colors = new int[2];
                this.colors[0] = colors[0];
                this.colors[1] = colors[0];
            }
            else
            {
                this.colors = colors;
            }
            // Null positions let LinearGradient space the colors evenly.
            this.positions = positions;
        }
        public override Android.Graphics.Shader Resize(int width, int height)
        {
            // The gradient runs from y = 0 to y = height at x = 0, so it is vertical; Repeat tiles
            // it beyond that range.
            return new LinearGradient(0f, 0f, 0f, (float)height, this.colors, this.positions, Android.Graphics.Shader.TileMode.Repeat);
        }
    }

    /// <summary>
    /// A state list whose entries are checked in insertion order, with focused added first, so
    /// focused wins when a view is both focused and pressed.
    /// </summary>
    sealed class GradientStateListDrawable : StateListDrawable
    {
        public GradientStateListDrawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        /// <summary>
        /// Builds one gradient per color array; when pressedColors is null, the focused drawable is
        /// reused for the pressed state.
        /// </summary>
        public GradientStateListDrawable(int[] normalColors, int[] focusedColors, int[] pressedColors = null)
        {
            VerticalGradientDrawable normal = new VerticalGradientDrawable(normalColors);
            VerticalGradientDrawable focused = new VerticalGradientDrawable(focusedColors);
            VerticalGradientDrawable pressed = (pressedColors == null) ? focused : new VerticalGradientDrawable(pressedColors);
            int stateFocused = 16842908;
            int statePressed = 16842919;
            this.AddState(new int[]
            {
                stateFocused
            }, focused);
            this.AddState(new int[]
            {
                statePressed
            }, pressed);
            // Negative ids mean "state absent", so this entry matches only when the view is
            // neither pressed nor focused.
            this.AddState(new int[]
            {
                -statePressed,
                -stateFocused
            }, normal);
        }
        /// <summary>
        /// Same ordering as the color-array constructor but with ready-made drawables; a null
        /// pressed drawable falls back to focused.
        /// </summary>
        public GradientStateListDrawable(Android.Graphics.Drawables.Drawable normal, Android.Graphics.Drawables.Drawable focused, Android.Graphics.Drawables.Drawable pressed = null)
        {
            pressed = ((pressed == null) ? focused : pressed);
            int stateFocused = 16842908;
            int statePressed = 16842919;
            this.AddState(new int[]
            {
                stateFocused
            }, focused);
            this.AddState(new int[]
            {
                statePressed
            }, pressed);
            this.AddState(new int[]
            {
                -statePressed,
                -stateFocused
            }, normal);
        }
    }
    /// <summary>
    /// Style-driven construction of tabs, tab indicators and button state-list drawables.
    /// </summary>
    static class StyleHelper
    {
        /// <summary>
        /// Fallback images for button types that have no custom default image in the style; other
        /// types fall back to a plain style color.
        /// </summary>
        private static readonly Dictionary<DWButtonType, int> DefaultButtonImages = new Dictionary<DWButtonType, int>
        {
            {
                DWButtonType.SegmentPageDown,
                2130837654
            },
            {
                DWButtonType.SegmentPageUp,
                2130837653
            },
            {
                DWButtonType.InfoButton,
                2130837657
            },
            {
                DWButtonType.CancelButton,
                2130837600
            }
        };
        /// <summary>
        /// Each tab's key serves both as its tag and as its indicator text, and its content is an
        /// intent built from the paired item.
        /// </summary>
        internal static void AddTabs(TabActivity activity, params KeyValuePair<string, GPL>[] tabs)
        {
            foreach (KeyValuePair<string, GPL> keyValuePair in tabs)
            {
                Intent intent = UIManager.CreateIntent(activity, keyValuePair.Value);
                // NewTask is added to every tab intent before it is set as content.
                intent.AddFlags(ActivityFlags.NewTask);
                Android.Widget.TabHost.TabSpec tabSpec = activity.TabHost.NewTabSpec(keyValuePair.Key);
                tabSpec.SetIndicator(keyValuePair.Key);
                tabSpec.SetContent(intent);
                activity.TabHost.AddTab(tabSpec);
            }
        }
        /// <summary>
        /// Toggles based on the current visibility of searchBar.Q: when gone it is shown and
        /// searchBar.N receives focus, otherwise it is hidden.
        /// </summary>
        internal static void ToggleSearchBar(RE searchBar)
        {
            if (((View)searchBar.Q).Visibility == ViewStates.Gone)
            {
                ((View)searchBar.Q).Visibility = ViewStates.Visible;
                ((View)searchBar.N).RequestFocus();
                return;
            }
            ((TextView)searchBar.N).Text = string.Empty;
            // N's text is cleared before J is called with it, so J sees the empty text before Q is
            // hidden.
            searchBar.J(searchBar.N, null);
            ((View)searchBar.Q).Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Adds states in priority order: state 16842919 if the style has that image, state
        /// 16842913 if it has that one, then a catch-all 0 entry.
        /// </summary>
        internal static DWStateListDrawable CreateButtonDrawable(View view, Style style, DWButtonType buttonType, Android.Graphics.Color tint = default(Android.Graphics.Color))
        {
            DWStateListDrawable dwstateListDrawable = new DWStateListDrawable();
            if (style.HasCustomButton(buttonType, OJK.N(25322)))
            {
                dwstateListDrawable.AddState(view, 16842919, style.GetCustomButtonImage(buttonType, OJK.N(25322)), tint, default(Android.Graphics.Color), CacheMode.Persistent, default(Android.Graphics.Color));
            }
            if (style.HasCustomButton(buttonType, OJK.N(226634)))
            {
                dwstateListDrawable.AddState(view, 16842913, style.GetCustomButtonImage(buttonType, OJK.N(226634)), tint, default(Android.Graphics.Color), CacheMode.Persistent, default(Android.Graphics.Color));
            }
            if (style.HasCustomButton(buttonType, null))
            {
                dwstateListDrawable.AddState(view, 0, style.GetCustomButtonImage(buttonType, null), tint, default(Android.Graphics.Color), CacheMode.Persistent, default(Android.Graphics.Color));
            }
            else if (StyleHelper.DefaultButtonImages.ContainsKey(buttonType))
            {
                // Without a custom default image, the catch-all entry comes from
                // DefaultButtonImages through QE.I, with the tint still applied.
                dwstateListDrawable.AddState(new int[0], QE.I(StyleHelper.DefaultButtonImages[buttonType]), tint, default(Android.Graphics.Color), default(Android.Graphics.Color), -1);
            }
            else
            {
                // The last fallback is a ColorDrawable of a style color, with no tint applied.
                dwstateListDrawable.AddState(new int[0], new ColorDrawable(style.C[OJK.N(25337)]), default(Android.Graphics.Color), default(Android.Graphics.Color), default(Android.Graphics.Color), -1);
            }
            return dwstateListDrawable;
        }
        /// <summary>
        /// Assigns captions by position, so items[i] must correspond to tab i.
        /// </summary>
        internal static void UpdateTabCaptions(Android.Widget.TabHost tabHost, GPL[] items)
        {
            // No tabs yet means nothing to update; any other count that differs from items.Length
            // throws.
            if (((ViewGroup)tabHost.TabWidget).ChildCount == 0)
            {
                return;
            }
            if (((ViewGroup)tabHost.TabWidget).ChildCount != items.Length)
            {
                throw new InvalidOperationException(OJK.N(226651));
            }
            for (int i = 0; i < items.Length; i++)
            {
                // A tab view without that text view is skipped silently.
                TextView textView = tabHost.TabWidget.GetChildTabViewAt(i).FindViewById<TextView>(2131492878);
                if (textView != null)
                {
                    textView.ajh(items[i].Caption, false);
                }
            }
        }
        /// <summary>
        /// Convenience overload that styles tabs as TabHeaderButton.
        /// </summary>
        internal static void AddStyledTabs(Style style, Android.Widget.TabHost tabHost, GPL[] items)
        {
            StyleHelper.AddStyledTabs(style, tabHost, items, DWButtonType.TabHeaderButton);
        }
        internal static void AddStyledTabs(Style style, Android.Widget.TabHost tabHost, GPL[] items, DWButtonType buttonType)
        {
            // The text-color list is built once and shared by every tab indicator.
            List<KeyValuePair<int, int>> list = StyleHelper.GetTabTextColors(style, default(Android.Graphics.Color));
            foreach (GPL gpl in items)
            {
                View indicator = StyleHelper.CreateTabIndicator(style, gpl.Caption, buttonType, list, null);
                Intent intent = UIManager.CreateIntent(tabHost.Context, gpl);
                intent.AddFlags(ActivityFlags.NewTask);
                // The tab tag is the item's Id as text, so two items with the same Id give two
                // tabs with the same tag.
                Android.Widget.TabHost.TabSpec tabSpec = tabHost.NewTabSpec(gpl.Id.ToString());
                tabSpec.SetIndicator(indicator);
                tabSpec.SetContent(intent);
                tabHost.AddTab(tabSpec);
            }
        }
        /// <summary>
        /// Entries are ordered specific-first: two state entries using one style color when style.R
        /// allows it, then a catch-all 0 entry.
        /// </summary>
        public static List<KeyValuePair<int, int>> GetTabTextColors(Style style, Android.Graphics.Color color = default(Android.Graphics.Color))
        {
            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
            if (style.R(OJK.N(16231), true))
            {
                list.Add(new KeyValuePair<int, int>(16842913, (int)style.C[OJK.N(16231)]));
                list.Add(new KeyValuePair<int, int>(16842919, (int)style.C[OJK.N(16231)]));
            }
            // A color argument equal to default(Color) means the style's own color is used for the
            // catch-all entry.
            list.Add(new KeyValuePair<int, int>(0, (int)((color == default(Android.Graphics.Color)) ? style.C[OJK.N(16303)] : color)));
            return list;
        }
        /// <summary>
        /// Inflates the indicator layout, then fills its background image view and caption text
        /// view, each only when aje() returns false for that view.
        /// </summary>
        internal static View CreateTabIndicator(Style style, string caption, DWButtonType buttonType = DWButtonType.TabHeaderButton, List<KeyValuePair<int, int>> textColors = null, MenuLayoutData textStyle = null)
        {
            bool hasCustomButton = style.HasCustomButton(buttonType, null);
            // Callers that style several tabs pass a shared list; a null list is built here with
            // the style's default colors.
            if (textColors == null)
            {
                textColors = StyleHelper.GetTabTextColors(style, default(Android.Graphics.Color));
            }
            MW mw = MW.GetInstance(((LayoutInflater)BJ.Y.GetSystemService(OJK.N(25598))).Inflate(2130903168, null));
            DWImageView dwimageView = mw.FindView<DWImageView>(2131493288);
            if (!((View)dwimageView).aje())
            {
                Android.Graphics.Drawables.Drawable drawable;
                if (hasCustomButton)
                {
                    DWStateListDrawable dwstateListDrawable = new DWStateListDrawable();
                    dwstateListDrawable.StretchDrawables = true;
                    // The base image, requested with an empty-string variant, becomes the
                    // catch-all entry added last.
                    string customButtonImage = style.GetCustomButtonImage(buttonType, string.Empty);
                    if (style.HasCustomButton(buttonType, OJK.N(25322)))
                    {
                        dwstateListDrawable.AddState(dwimageView, 16842919, style.GetCustomButtonImage(buttonType, OJK.N(25322)), default(Android.Graphics.Color), default(Android.Graphics.Color), CacheMode.Persistent, default(Android.Graphics.Color));
                    }
                    // SegmentButton and TabHeaderButton always get a selected-state entry, even
                    // when the style has no dedicated image for it.
                    if (style.HasCustomButton(buttonType, OJK.N(226634)) || buttonType == DWButtonType.SegmentButton || buttonType == DWButtonType.TabHeaderButton)
                    {
                        string customButtonImage2 = style.GetCustomButtonImage(buttonType, OJK.N(226634));
                        // If the selected image is the same as the base image, the pressed image
                        // is used instead so the selected tab still looks different.
                        if (string.Equals(customButtonImage, customButtonImage2))
                        {
                            customButtonImage2 = style.GetCustomButtonImage(buttonType, OJK.N(25322));
                        }
                        dwstateListDrawable.AddState(dwimageView, 16842913, customButtonImage2, default(Android.Graphics.Color), default(Android.Graphics.Color), CacheMode.Persistent, default(Android.Graphics.Color));
                    }
                    // The catch-all entry uses Lru caching, while the state-specific entries use
                    // Persistent.
                    dwstateListDrawable.AddState(dwimageView, 0, customButtonImage, default(Android.Graphics.Color), default(Android.Graphics.Color), CacheMode.Lru, default(Android.Graphics.Color));
                    drawable = dwstateListDrawable;
                }
                else
                {
                    // Without custom images, pressed and selected share one ColorDrawable made by
                    // CQL.H from two style colors, and the wildcard entry uses the plain color.
                    Android.Graphics.Color color = style.C[OJK.N(25337)];
                    ColorDrawable colorDrawable = new ColorDrawable(CQL.H(color, style.C[OJK.N(25382)]));
                    StateListDrawable stateListDrawable = new StateListDrawable();
                    stateListDrawable.AddState(new int[]
                    {
                        16842913
                    }, colorDrawable);
                    stateListDrawable.AddState(new int[]
                    {
                        16842919
                    }, colorDrawable);
                    // The wildcard entry goes last because a state list returns its first match
                    // and the wildcard matches every state.
                    stateListDrawable.AddState(StateSet.WildCard.ToArray<int>(), new ColorDrawable(color));
                    drawable = stateListDrawable;
                }
                ((View)dwimageView).SetBackgroundDrawable(drawable);
            }
            TextView textView = mw.FindView<TextView>(2131492878);
            if (!textView.aje())
            {
                textView.ajh(caption, false);
                // The state-to-color list is converted through UG.Q before being applied as the
                // text color.
                textView.SetTextColor(UG.Q(textColors.ToArray<KeyValuePair<int, int>>()));
                textView.T(style, "");
                ((View)textView).T(true);
                // Optional text style: the bold flag switches to the default bold typeface, and
                // the size always overrides the current text size.
                if (textStyle != null)
                {
                    if (textStyle.boldFont)
                    {
                        textView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);
                    }
                    textView.TextSize = (float)textStyle.TextSizeForAndroid;
                }
            }
            return mw;
        }
    }
    sealed partial class SwipableRefreshLayout : SwipeRefreshLayout
    {
        /// <summary>
        /// Held weakly so the layout does not keep the given view alive by itself.
        /// </summary>
        private WeakReference<View> scrollableView;
        /// <summary>
        /// Platform minimum drag distance in pixels, read once at construction, that separates a
        /// horizontal drag from a tap.
        /// </summary>
        private int touchSlop;
        /// <summary>
        /// X position of the last Down event; Move events measure horizontal distance from it.
        /// </summary>
        private float downX;
        /// <summary>
        /// Set once a gesture's horizontal travel exceeds touchSlop; it stays true until the next
        /// Down.
        /// </summary>
        private bool isHorizontalDrag;
        public SwipableRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public SwipableRefreshLayout(Context context, View scrollView) : base(context)
        {
            this.scrollableView = new WeakReference<View>(scrollView);
            // The ViewConfiguration is read through NotDisposed, which hands the touch slop value
            // back to the caller.
            this.touchSlop = ViewConfiguration.Get(base.Context).NotDisposed((ViewConfiguration configuration) => configuration.ScaledTouchSlop);
        }
        /// <summary>
        /// Returning true stops the refresh gesture. The checks run in order: I.aje() forces true;
        /// on SDK 14 and later the compat vertical-scroll check decides; older list views and plain
        /// views are checked by hand.
        /// </summary>
        public override bool CanChildScrollUp()
        {
            if (this.I.aje())
            {
                return true;
            }
            if ((int)Build.VERSION.SdkInt >= 14)
            {
                return ViewCompat.CanScrollVertically(this.I, -1);
            }
            AbsListView absListView = this.I as AbsListView;
            if (absListView != null)
            {
                if (absListView.ChildCount > 0)
                {
                    // A list can scroll up if its first visible item is not item 0 or that item's
                    // top sits above the padding; for example, FirstVisiblePosition 0 with a top
                    // of -5 and padding 0 gives true.
                    return absListView.FirstVisiblePosition > 0 || absListView.GetChildAt(0).Top < absListView.PaddingTop;
                }
                return false;
            }
            else
            {
                // Non-list views on old SDKs are checked only by their vertical scroll offset.
                return this.I.ScrollY > 0;
            }
        }
        /// <summary>
        /// Refuses to intercept when aje() is true, when the child can still scroll up, or when any
        /// nested ViewPager claims the event; otherwise it tracks horizontal travel before
        /// deferring to the base class.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (this.aje())
            {
                return false;
            }
            if (this.CanChildScrollUp())
            {
                return false;
            }
            bool pagerHandlesTouch = false;
            // The || short-circuits, so once one pager claims the event T is not called on the
            // rest.
            this.ForEachChildRecursive<ViewPager>(pager => pagerHandlesTouch = pagerHandlesTouch || pager.T(ev));
            if (pagerHandlesTouch)
            {
                return false;
            }
            // The raw Action is compared, so only plain Down and Move events reach the two cases.
            MotionEventActions action = ev.Action;
            switch (action)
            {
                case MotionEventActions.Down:
                    // X is read from a copy of the event obtained through MotionEvent.Obtain.
                    this.downX = MotionEvent.Obtain(ev).GetX();
                    this.isHorizontalDrag = false;
                    break;
                case MotionEventActions.Move:
                    {
                        // With touchSlop 8 and downX 100, a move to x = 109 gives a distance of 9,
                        // which exceeds 8, so the drag counts as horizontal and later moves are
                        // declined without measuring.
                        float distance = Math.Abs(ev.GetX() - this.downX);
                        if (this.isHorizontalDrag || distance > (float)this.touchSlop)
                        {
                            this.isHorizontalDrag = true;
                            return false;
                        }
                        break;
                    }
            }
            // Vertical moves and other actions go to SwipeRefreshLayout, which decides whether to
            // start the refresh pull.
            return base.OnInterceptTouchEvent(ev);
        }
        /// <summary>
        /// Skips layout when aje() is true; exceptions from base layout are logged and swallowed
        /// rather than propagated.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            try
            {
                if (this.aje())
                {
                    return;
                }
                base.OnLayout(changed, left, top, right, bottom);
            }
            catch (Exception ex)
            {
                YK.G("CSwipableRefreshLayout OnLayout ex {0}", new object[]
                {
                    ex.ToString()
                });
            }
        }
        /// <summary>
        /// Same guard and swallow-and-log handling as OnLayout, applied to detaching from the
        /// window.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            try
            {
                if (this.aje())
                {
                    return;
                }
                base.OnDetachedFromWindow();
            }
            catch (Exception ex)
            {
                YK.G(ex);
            }
        }
    }

}
