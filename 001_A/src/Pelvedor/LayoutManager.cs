/*
 * Turns a tree of layout definitions into Android views: static BuildView stores the context and
 * parent fragment on the shared Current instance, Build seeds the template store once, and
 * InternalBuild creates the root control and then wires focus order and scroll-view adjustments.
 * CreateControl looks up the definition's ui key in ControlMapping and falls back to a label for
 * unknown keys. It passes the result through AfterBindingControl for background and border, then
 * hands it to AddControl, which may wrap it with a caption label before turning sizing, gravity
 * and margins into the container's layout params. Children are built recursively with the new
 * control as their container, and most factories register a proxy under the cell's name plus value
 * and visibility bindings on the LayoutTemplate. Because Current and its weakly held context and
 * fragment are shared, BuildView must set them before each build, and a later build overwrites
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Annotation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Pelvedor.DataModel;
using Pelvedor.Expressions;
using Pelvedor.Helpers;
using Pelvedor.Scripting;
using Pelvedor.Widgets;
using MitaDex;
using Debug = System.Diagnostics.Debug;

using IDictionary = System.Collections.IDictionary;
using String = System.String;
using Console = System.Console;
using StringComparison = System.StringComparison;
using Pelvedor.Widgets.DataList;


using Android.Gms.Maps.Model;
using Pelvedor.Controls;

namespace Pelvedor
{
  internal partial class LayoutManager
  {
    /// <summary>
    /// Held through weak references, so the shared static manager does not keep an activity or
    /// fragment alive; the getters can return null once the target has been collected.
    /// </summary>
    WeakReference<Context> _context;
    WeakReference<Fragment> _parent;

    public Context CurrentContext
    {
      get { return _context.GetTarget(); }
      set { _context = _context.SetTargetOrCreate(value); }
    }

    public Fragment CurrentParent
    {
      get { return _parent.GetTarget(); }
      set { _parent = _parent.SetTargetOrCreate(value); }
    }

    /// <summary>
    /// Maps a definition's ui key to the factory that builds it; filled in the constructor.
    /// Factories return Object because several of them return a wrapper view rather than the
    /// control itself.
    /// </summary>
    Dictionary<String, Func<LayoutTemplate, LayoutDefinition, Object>> ControlMapping;

    /// <summary>
    /// Single shared instance used by the static BuildView overloads, so its context, parent
    /// fragment and control mapping serve every build.
    /// </summary>
    public static LayoutManager Current = new LayoutManager();

    /// <summary>
    /// Uses the runtime's current activity as the context for the build.
    /// </summary>
    public static LayoutTemplate BuildView(LayoutDefinition definitionCell, View parent, Style style, Fragment parentFragment = null)
    {
      return BuildView(definitionCell, Runtime.ApplicationInstance.CurrentActivity, parent, style, parentFragment);
    }
    /// <summary>
    /// When parent is null, a new FrameLayout is the container, and afterwards it replaces the
    /// VisualRoot that InternalBuild set. So the caller gets the frame holding the tree instead of
    /// the root control. Build logs and swallows exceptions, so a layout object is returned even
    /// when building failed part way.
    /// </summary>
    public static LayoutTemplate BuildView(LayoutDefinition definitionCell, Context context, View parent, Style style, Fragment parentFragment = null)
    {
      Arg.NotNull(style);

      var layout = new LayoutTemplate(null);
      layout.Style = style;


      var outsideContainer = false;
      if (parent == null)
      {
        parent = new FrameLayout(context);
        outsideContainer = true;
      }

      // These must be set before Build, because every factory reads CurrentContext and
      // CurrentParent when it constructs its view.
      Current.CurrentContext = context;
      Current.CurrentParent = parentFragment;

      Current.Build(layout, definitionCell, parent);

      if (outsideContainer)
      {
        layout.VisualRoot = parent;

      }
      return layout;

    }

    /// <summary>
    /// Returns null when the control is not a View or there is no definition. Otherwise it returns
    /// whatever SetControlBorder returns, which can be a new RoundedCornerLayout wrapping the view.
    /// Callers must use the returned control, not the one passed in.
    /// </summary>
    private ILayoutTemplateControl AfterBindingControl(LayoutTemplate layout, ILayoutTemplateControl control, LayoutDefinition definition)
    {
      var view = control as View;

      if (view == null || definition == null)
      {
        return null;
      }

      // The background is only touched when the view has none yet or the definition names a
      // backgroundColor, so a drawable a control set up itself is not replaced by the default
      // handling.
      if (view.Background == null || !string.IsNullOrEmpty(definition["backgroundColor"]))
      {
        this.SetControlBackgroundColor(layout, view, definition);
      }

      // A wrapper that is not an ILayoutTemplateControl turns into null through the as cast.
      return SetControlBorder(layout, view, definition) as ILayoutTemplateControl;

    }

    /// <summary>
    /// Strings starting with "#" are parsed as hex. Any other non-empty string is looked up as a
    /// style color name, with the optional fallback name. Example: "Accent" with fallback
    /// "ControlTextColor" reads style.Colors["Accent", "ControlTextColor"], while "#336699" goes to
    /// ColorUtil.FromHex.
    /// </summary>
    private Color ColorFromString(Style style, string colorString, string fallbackcolor = null)
    {
      if (colorString.StartsWith("#"))
      {
        return ColorUtil.FromHex(colorString);
      }
      else if (!string.IsNullOrEmpty(colorString) && !string.IsNullOrEmpty(fallbackcolor))
      {
        return style.Colors[colorString, fallbackcolor];
      }
      else if (!string.IsNullOrEmpty(colorString))
      {
        return style.Colors[colorString];
      }
      else
        return Color.Black;
      }
    /// <summary>
    /// Applies the drawable from GetBackgroundColorDrawable, or clears the background through
    /// DestroyBackground(false) when that returns null. Switches, buttons and sliders are skipped;
    /// InternalCreateButton, CreateSwitch and CreateSlider handle their colors themselves through
    /// DefaultColor or ActiveColor.
    /// </summary>
    private void SetControlBackgroundColor(LayoutTemplate layout, View view, LayoutDefinition definition)
    {
      // The first child is checked because CreateSwitch returns a DWFrameLayout that holds the
      // DWSwitch as its child.
      var childAt = (view as ViewGroup).NotDestroyed<ViewGroup, View>(p => p.GetChildAt(0));
      if (childAt is Controls.DWSwitch)
      {
        return;
      }

      if (view is DWButton || view is Controls.DWSlider)
      {
        return;
      }
      Drawable color = this.GetBackgroundColorDrawable(layout, definition);
      if (color != null)
      {
        view.NotDestroyed(v => v.SetBackgroundDrawable(color));
      }
      else
      {
        view.NotDestroyed(v => v.DestroyBackground(false));
      }
  }

    /// <summary>
    /// Builds the cell's background from its backgroundColor name and the style's
    /// CellSelectionColor. Null means no background: either backgroundColor is empty, or both
    /// colors are default or transparent. Equal colors give one plain ColorDrawable. Otherwise a
    /// state list is returned. Example: selection blue and background red give blue when pressed,
    /// selected or disabled, and red in every other state.
    /// </summary>
    private Drawable GetBackgroundColorDrawable(LayoutTemplate layout, LayoutDefinition cell)
    {
      string hex = cell["backgroundColor"];
      if (!string.IsNullOrEmpty(hex))
      {
        var selectedBackgroundColor = layout.Style.Colors["CellSelectionColor"];
        Color unSelectedBackgroundColor = layout.Style.Colors[hex];
        bool defaultOrTransparentSelectedColor = selectedBackgroundColor == default(Color) ||
                                                 selectedBackgroundColor.Equals(Color.Transparent);
        bool defaultOrTransparentUnselectedColor = unSelectedBackgroundColor == default(Color) ||
                                                   unSelectedBackgroundColor.Equals(Color.Transparent);
        if (defaultOrTransparentSelectedColor && defaultOrTransparentUnselectedColor)
        {
          return null;
        }
        else if (selectedBackgroundColor.Equals(unSelectedBackgroundColor))
        {
          return new ColorDrawable(unSelectedBackgroundColor);
        }
        else
        {
          var states = new StateListDrawable();
          var pressedDrawable = new ColorDrawable(selectedBackgroundColor);
          var backgroundColorDrawable = new ColorDrawable(unSelectedBackgroundColor);


          // Pressed, selected and disabled states share one drawable, so all three show the
          // selection color.
          states.AddState(new int[] { global::Android.Resource.Attribute.StatePressed }, pressedDrawable);
          states.AddState(new int[] { global::Android.Resource.Attribute.StateSelected }, pressedDrawable);
          // A negated state attribute matches when that state is absent, so this entry applies to
          // disabled views.
          states.AddState(new int[] { -global::Android.Resource.Attribute.StateEnabled },
              pressedDrawable);
          // StateListDrawable uses the first entry that matches, so the wildcard has to be added
          // last; it then catches every state not listed above.
          states.AddState(StateSet.WildCard.ToArray(), backgroundColorDrawable);
          return states;

        }
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Runs only when borderSize or border is non-empty. The size is half the parsed value,
    /// truncated: "4" gives 2, "3" gives 1, and an unparsable value gives 0. The lambda assigns the
    /// captured view, so a RoundedCornerLayout created inside it is what the method returns.
    /// </summary>
    static View SetControlBorder(LayoutTemplate layout, View view, LayoutDefinition definition)
    {
      definition["borderSize", "border"].IfNotNullEmpty(borderSize =>
      {
        var size = (int)(borderSize.TryParsIntDefault(0) * 0.5);
        string borderColorString = (definition["BorderColor"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);
        // A BorderColor value starting with "#" is parsed directly. Otherwise the borderColor name
        // is looked up in the style, falling back to ControlBackgroundColor.
        var borderColor = borderColorString.Trim().StartsWith("#") ? borderColorString.ToColor() : layout.Style.Colors[definition["borderColor"], "ControlBackgroundColor"];
        // An empty radius defaults to "0", and Ios() scales the parsed integer before it is
        // compared with zero.
        var radius = (definition["borderRadius"] ?? string.Empty).OrWhenNullOrEmpty("0").DBInt().Ios();
        // A positive radius wraps the view, because corners are drawn by RoundedCornerLayout; a
        // zero radius draws the border on the view itself.
        if (radius > 0)
        {
          view = new RoundedCornerLayout(view.Context, view as ILayoutTemplateControl, radius, borderColor, size);
        }
        else
        {

          view.SetBorder(borderColor, size, radius);
        }
      });
      return view;
    }

    /// <summary>
    /// Stops silently when the layout or definition is missing or the container is destroyed. The
    /// root control is created and added to the container first, and focus wiring comes after,
    /// because HandleFocus walks the InputControls gathered while the tree was created. The rest
    /// applies only to ScrollView containers.
    /// </summary>
    void InternalBuild(LayoutTemplate layout, LayoutDefinition definitionCell, Object container)
    {
      if (layout == null || definitionCell == null || (container as View).IsDestroyed())
      {
        return;
      }

      View vwRoot;
      // CreateControl has already added the root to the container; the cast gives null if the
      // control is not a View.
      layout.VisualRoot = vwRoot = CreateControl(layout, definitionCell, container, false) as View;
      HandleFocus(layout);


      var scrollView = container as ScrollView;
      if (scrollView != null)
      {
        var lp = vwRoot.LayoutParameters as ViewGroup.MarginLayoutParams;
        // Vertical margins on the root are made scrollable with extra content. Example: top margin
        // 10 and bottom margin 20 in a vertical LinearLayout root append a 30-pixel empty view at
        // its end.
        if (lp != null && lp.TopMargin + lp.BottomMargin != 0)
        {
          var lc = vwRoot as LinearLayout;
          if (!lc.IsDestroyed() && lc.Orientation == Orientation.Vertical)
          {
            // The spacer matches the parent's width and has the combined margin as its height.
            lc.AddView(new View(CurrentContext), new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, lp.TopMargin + lp.BottomMargin));
          }
          else
          {
            // A root that is not a vertical LinearLayout is added into a FrameLayout, and that
            // frame is added to the scroll view.
            var wrapper = new FrameLayout(CurrentContext);
            vwRoot.NotDestroyed(ov => ov.AddTo(wrapper));
            (container as ScrollView).AddView(wrapper);
          }

        }

        // A root that asks for MatchParent height gets FillViewport, so the scroll view stretches
        // its content to at least the viewport height.
        if (lp.Height == ViewGroup.LayoutParams.MatchParent)
        {
          (container as ScrollView).FillViewport = true;
        }

        // The first leaf control is made focusable in touch mode, so its RequestFocus can succeed
        // while the device is in touch mode.
        GetTopControl(container as ViewGroup).NotDestroyed(c =>
        {
          c.Focusable = true;
          c.FocusableInTouchMode = true;
          c.RequestFocus();
        });


      }
    }

    /// <summary>
    /// Depth-first search for the first child. It only descends into DWFrameLayout and
    /// DWLinearLayout children, and every other child is returned as it is. An empty group returns
    /// itself, so an empty nested container counts as the top control. If a nested search returns
    /// null, the loop moves on to the next sibling.
    /// </summary>
    private View GetTopControl(ViewGroup root)
    {
      if (root.IsDestroyed())
        return null;
      var n = root.ChildCount;
      if (n == 0)
      {
        return root;
      }
      for (int i = 0; i < n; i++)
      {
        var child = root.GetChildAt(i);
        if (child is DWFrameLayout || child is DWLinearLayout)
        {
          child = GetTopControl(child as ViewGroup);
        }

        if (child != null)
          return child;

      }
      return null;
    }

    /// <summary>
    /// Links the input controls into a chain in InputControls order, with ids from GenerateId. Down
    /// and Left point to the previous control; Forward, Up and Right point to the next one. Example
    /// with fields A, B, C: B moves forward to C and down to A. The last control, if it is a
    /// DWTextField, submits the layout from the keyboard's done action. Exceptions are logged, not
    /// thrown.
    /// </summary>
    void HandleFocus(LayoutTemplate layout)
    {
      // API level 10 (GingerbreadMr1) and lower get no focus wiring at all.
      if (global::Android.OS.Build.VERSION.SdkInt <= BuildVersionCodes.GingerbreadMr1)
      {
        return;
      }

      try
      {
        if (layout.InputControls == null)
          return;
        var totalLength = layout.InputControls.Count;
        for (int i = 0; i < totalLength; i++)
        {

          var prevControl = i > 0 ? layout.InputControls[i - 1] : null;
          var currentControl = layout.InputControls[i];
          var nextControl = i + 1 < totalLength ? layout.InputControls[i + 1] : null;

          var currentView = currentControl as View;
          // A destroyed view ends the whole loop, so the controls after it are left unlinked.
          if (currentView.IsDestroyed())
          {
            // View already destroyed
            return;
          }
          if (prevControl != null)
          {
            currentView.NextFocusDownId = (prevControl as View).GenerateId().Id;
            currentView.NextFocusLeftId = (prevControl as View).GenerateId().Id;
          }
          if (nextControl != null)
          {
            currentView.NextFocusForwardId = (nextControl as View).GenerateId().Id;
            currentView.NextFocusUpId = (nextControl as View).GenerateId().Id;
            currentView.NextFocusRightId = (nextControl as View).GenerateId().Id;
          }
          else
          {
            // Only the final control in the list gets the done action, so pressing done on the
            // last field submits the layout.
            if (currentView is DWTextField)
            {
              (currentView as DWTextField).RegisterKeyboardDoneAction((s, a) => layout.Submit());
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        System.Log.Info(ex);
      }
    }

    /// <summary>
    /// fill_parent maps to MatchParent and wrap_content to WrapContent. Every other sizing
    /// truncates the size to whole pixels, so 44.7 becomes 44.
    /// </summary>
    int ConvertDimension(SizingType sizing, float size)
    {
      switch (sizing)
      {
        case SizingType.fill_parent:
          return ViewGroup.LayoutParams.MatchParent;
        case SizingType.wrap_content:
          return ViewGroup.LayoutParams.WrapContent;
        default:
          return (int)size;
      }


    }

    /// <summary>
    /// Shared by linear and table-row params; TableRow.LayoutParams derives from
    /// LinearLayout.LayoutParams, so the same setter works for both.
    /// </summary>
    void SetLP(LinearLayout.LayoutParams lp, DWLayoutParam param)
    {
      lp.SetMargins(param.Margin.Left, param.Margin.Top, param.Margin.Right, param.Margin.Bottom);
      lp.Gravity = param.Gravity.AlignmentToGravityFlags();
      // A full-width control has its horizontal gravity bits cleared and replaced by Left, so
      // Right|Bottom becomes Left|Bottom while the vertical part is kept.
      if (param.WidthSizing == SizingType.fill_parent)
        lp.Gravity = (lp.Gravity & (~GravityFlags.HorizontalGravityMask)) | GravityFlags.Left;
      lp.Weight = param.Weight;
    }

    private LinearLayout.LayoutParams ConvertParamToLinearParam(DWLayoutParam param)
    {
      LinearLayout.LayoutParams lp;

      lp = new LinearLayout.LayoutParams(ConvertDimension(param.WidthSizing, param.ClientSize.Width),
                                         ConvertDimension(param.HeightSizing, param.ClientSize.Height));
      SetLP(lp, param);
      return lp;

    }
    /// <summary>
    /// Same conversion as SetLP for FrameLayout children, which have no weight; gravity here
    /// positions the child inside the frame.
    /// </summary>
    private FrameLayout.LayoutParams ConvertParamToFrameParam(DWLayoutParam param)
    {

      FrameLayout.LayoutParams lp;

      lp = new FrameLayout.LayoutParams(ConvertDimension(param.WidthSizing, param.ClientSize.Width),
                                           ConvertDimension(param.HeightSizing, param.ClientSize.Height));
      lp.Gravity = param.Gravity.AlignmentToGravityFlags();
      if (param.WidthSizing == SizingType.fill_parent)
        lp.Gravity = (lp.Gravity & (~GravityFlags.HorizontalGravityMask)) | GravityFlags.Left;
      lp.SetMargins(param.Margin.Left, param.Margin.Top, param.Margin.Right, param.Margin.Bottom);
      return lp;

    }

    /// <summary>
    /// Used when the target is a TableRow, whose children need TableRow.LayoutParams.
    /// </summary>
    private TableRow.LayoutParams ConvertParamToTableRowParam(DWLayoutParam param)
    {
      TableRow.LayoutParams lp;
      lp = new TableRow.LayoutParams(ConvertDimension(param.WidthSizing, param.ClientSize.Width),
                                     ConvertDimension(param.HeightSizing, param.ClientSize.Height));
      SetLP(lp, param);
      return lp;
    }



    /// <summary>
    /// Sets the minimum size from the param, then chooses params by container type. Horizontal
    /// LinearLayouts use weight to size along the row and vertical ones down the column.
    /// FrameLayouts take frame params directly. A null container adds nothing; CreateListControl's
    /// header relies on this. Any other container type throws.
    /// </summary>
    private void AddControlToContainer(LayoutTemplate layout, ILayoutTemplateControl control, DWLayoutParam param,
        Object container, bool lastControl, float parallaxSpeed = 1)
    {
      View view = control as View;
      var minSize = param.MinSize;
      view.SetMinimumWidth((int)minSize.Width);
      view.SetMinimumHeight((int)minSize.Height);

      LinearLayout container_v = container as LinearLayout;
      // For a slider, the container stops clipping its children, and each DWImageView child clips
      // to its own bounds instead.
      if (control is Pelvedor.Controls.DWSlider)
      {
        (container as ViewGroup).NotDestroyed(c =>
        {
          c.SetClipChildren(false);
          c.ForEachChild<DWImageView>(img =>
          {
            img.NotDestroyed(i => i.ClipToBounds = true);
          });
        });
      }
      // A BaseView that is not a LinearLayout is rewrapped as a DWLinearLayout over the same Java
      // handle. DoNotTransfer leaves the handle owned by the original wrapper.
      if (container is BaseView && container_v == null)
      {
        var cfirst = container as BaseView;
        container_v = new DWLinearLayout(cfirst.Handle, JniHandleOwnership.DoNotTransfer);
      }
      // From here the container is a LinearLayout, or a BaseView seen through one.
      if (container_v != null)
      {
        LinearLayout.LayoutParams lp;
        if (container_v is TableRow)
        {
          lp = ConvertParamToTableRowParam(param);
        }
        else
        {
          lp = ConvertParamToLinearParam(param);
        }

        // In a row, only cross-axis gravity is kept at the end, because along the orientation axis
        // placement is done by weights and wrappers instead.
        if (container_v.Orientation == Orientation.Horizontal)
        {
          // Bottom-aligned controls in a row lose their top margin and keep half the bottom
          // margin: margins 4,8,4,10 become 4,0,4,5.
          if ((lp.Gravity & GravityFlags.VerticalGravityMask) == GravityFlags.Bottom)
          {
            lp.SetMargins(lp.LeftMargin, 0, lp.RightMargin, lp.BottomMargin / 2);
          }
          // Controls that do not fill the width take no extra space (weight 0) unless they are the
          // last control and right-aligned.
          if (param.WidthSizing != SizingType.fill_parent)
          {
            lp.Weight = 0;
            // The last right-aligned control is placed in a FrameLayout that takes the remaining
            // row width (weight 1, width 0). The wrapper's frame gravity then pushes the control
            // to the right edge.
            if (lastControl && (lp.Gravity & GravityFlags.HorizontalGravityMask) == GravityFlags.Right)
            {
              lp.Weight = 1;
              lp.Width = 0;
              var wrapper = new FrameLayout(container_v.Context);
              var wlp = ConvertParamToFrameParam(param);
              // The wrapper's own margins are zeroed because the outer params already carry the
              // control's margins.
              wlp.SetMargins(0, 0, 0, 0);
              wrapper.AddView(view, wlp);
              view = wrapper;
            }

          }
          else
          {
            // Full-width controls get width 0, so the space they take comes from their weight.
            lp.Width = 0;
          }

          lp.Gravity = lp.Gravity & GravityFlags.VerticalGravityMask;
        }
        else
        {
          // Column rules mirror the row rules: the last control aligned to the bottom or center
          // vertically is wrapped and takes the remaining height.
          if (param.HeightSizing != SizingType.fill_parent)
          {
            lp.Weight = 0;
            if (lastControl && ((lp.Gravity & GravityFlags.VerticalGravityMask) == GravityFlags.Bottom || (lp.Gravity & GravityFlags.VerticalGravityMask) == GravityFlags.CenterVertical))
            {
              lp.Weight = 1;
              lp.Height = 0;
              var wrapper = new FrameLayout(container_v.Context);
              var wlp = ConvertParamToFrameParam(param);
              wlp.SetMargins(0, 0, 0, 0);
              wrapper.AddView(view, wlp);
              view = wrapper;

            }
          }
          else
          {
            lp.Height = 0;
          }
          // In a column, only the horizontal gravity bits are kept.
          lp.Gravity = lp.Gravity & GravityFlags.HorizontalGravityMask;
        }

        InternalAddControl(container_v, view, lp, parallaxSpeed);

      }
      else if (container is FrameLayout)
      {
        // Frame containers take the converted frame params with no weight or wrapper handling.
        var lp = ConvertParamToFrameParam(param);
        InternalAddControl(container as FrameLayout, view, lp, parallaxSpeed);

      }
      else if (container != null)
      {
        throw new InvalidOperationException(string.Format("can't add layout to view of type {0}", container.GetType()));
      }
    }

    /// <summary>
    /// A parallax speed below 1 on an image creates a VerticalParallaxAnimator for that view; the
    /// reference is not kept here.
    /// </summary>
    void InternalAddControl(ViewGroup container, View view, ViewGroup.LayoutParams layoutParams, float parallaxSpeed)
    {
      if (parallaxSpeed < 1 && view is DWImageView)
      {
        var _ = new Controls.VerticalParallaxAnimator(view as DWImageView, parallaxSpeed);
      }
      container.AddView(view, layoutParams);
    }
    /// <summary>
    /// Computes the layout param from the cell, adds the control, and then, if the cell asks for
    /// it, builds its children with the control as their container. This recursion (CreateControl,
    /// AddControl, here, CreateControl) builds the whole tree. Children are created only after
    /// their parent is in place.
    /// </summary>
    private void AddControlToContainer(LayoutTemplate layout, ILayoutTemplateControl control, LayoutDefinition cell,
        Object container, bool lastControl)
    {
      var layoutParam = cell.CreateLayoutParam();
      this.AddControlToContainer(layout, control, layoutParam, container, lastControl, cell.ParallaxScrollSpeed);

      if (cell.AddChildViewsRecursive)
      {
        for (int i = 0; i < cell.Children.Count; i++)
        {
          // Only the last child is flagged, which triggers the trailing weight and wrapper rules
          // in AddControlToContainer.
          this.CreateControl(layout, cell.Children[i], control, i == cell.Children.Count - 1);
        }
      }
    }

    /// <summary>
    /// A static caption is set once with no binding; any other expression gets a
    /// ControlValueAssignment. Caption labels are not registered as named controls.
    /// </summary>
    private ILayoutTemplateControl CreateCaptionLabel(LayoutTemplate layout, LayoutDefinitionLabel settings)
    {
      var label = InternalCreateLabel(layout, settings);
      var labelProxy = new LabelProxy(label);
      if (settings.ValueExpression is StaticValue)
      {
        labelProxy.Value = settings.ValueExpression.Evaluate(null).ToString();
        return label;
      }
      var valueBinding = new ControlValueAssignment(labelProxy, settings.ValueExpression);

      layout.RegisterBinding(valueBinding);

      return label;
    }

    private void ReadFontProperty(LayoutTemplate layout, TextView control, LayoutDefinitionCell cell)
    {
      // A missing or unparsable FontSize gives 14, and the TextSize setter takes scaled pixels.
      var fontsize = cell["FontSize"].TryParsIntDefault(14);
      control.TextSize = fontsize;

      // Read Font Properties
      bool bold = cell["Bold"].DBBool();
      bool italic = cell["Italic"].DBBool();

      // Bold and Italic combine into one typeface style, always applied to the style's "Default"
      // font.
      TypefaceStyle style = TypefaceStyle.Normal;
      if (bold && italic)
        style = TypefaceStyle.BoldItalic;
      else if (bold)
        style = TypefaceStyle.Bold;
      else if (italic)
        style = TypefaceStyle.Italic;


      control.SetTypeface(layout.Style.GetFont("Default"), style);
    }

    /// <summary>
    /// MaxLines applies only when positive. Missing alignments default to Left and Center and are
    /// written back into the cell, so later readers of the cell see those defaults.
    /// </summary>
    private DWLabel InternalCreateLabel(LayoutTemplate layout, LayoutDefinitionCell cell)
    {

      var label = new DWLabel(CurrentContext, binding, layout.Style);


      var maxLines = cell["MaxLines"].DBInt();
      if (maxLines > 0)
      {
        label.SetMaxLines(maxLines);
      }

      ReadFontProperty(layout, label, cell);

      // FONT COLOR
      label.SetTextColor(layout.Style.Colors[cell["textcolor"], "TextColor"]);

      if (cell.HAlign == DWAlignment.None) cell.HAlign = DWAlignment.Left;
      if (cell.VAlign == DWAlignment.None) cell.VAlign = DWAlignment.Center;

      var lp = SharedUtil.CombineAlignment(cell.HAlign, cell.VAlign);
      // CenterVertical|Left is the gravity used when the combined alignment gives none.
      label.Gravity = lp.AlignmentToGravityFlags(GravityFlags.CenterVertical | GravityFlags.Left);


      return label;
    }

    View CreateLabel(LayoutTemplate layout, LayoutDefinition cell)
    {
      return CreateLabel(layout, cell, false);
    }

    /// <summary>
    /// Link detection is on when the caller forces it or DetectLinks is "All" or "true" in any
    /// case. Link types supported by ExternalLinkBinding get an extra binding on top of the
    /// standard ones from RegisterBindings.
    /// </summary>
    View CreateLabel(LayoutTemplate layout, LayoutDefinition cell, Boolean canDetectLinks)
    {

      var label = InternalCreateLabel(layout, cell);

      label.Linkify = canDetectLinks
          || String.Equals(cell["DetectLinks"], "All", StringComparison.OrdinalIgnoreCase)
          || String.Equals(cell["DetectLinks"], "true", StringComparison.OrdinalIgnoreCase);

      if (label.Linkify)
      {
        label.AutoLinkMask = MatchOptions.WebUrls | MatchOptions.PhoneNumbers | MatchOptions.EmailAddresses | MatchOptions.MapAddresses;
        label.SetLinkTextColor(layout.Style.LinkColor);
      }


      var labelProxy = new LabelProxy(label);

      RegisterBindings(layout, labelProxy, cell);
      string type = cell["type"] ?? String.Empty;


      if (ExternalLinkBinding.Supports(type))
      {
        layout.RegisterBinding(new CustomControlAssignment(
        labelProxy,
        cell.ValueExpression,
        (control, obj, measureMode) =>
        {
          // Measure passes and empty values are skipped, so only real evaluations start a link
          // lookup.
          if (measureMode)
            return;
          String exp = (obj ?? String.Empty).ToString();
          if (exp.Length < 1)
            return;
          var binding = new ExternalLinkBinding(type);
          var ctl = labelProxy;

          // Each evaluation creates a new ExternalLinkBinding. Its callback runs on the UI thread
          // and replaces the text with the binding's DisplayName, then styles the link again for
          // the new text.
          ctl.Text = binding.Bind(exp, () =>
          {
            UIManager.Execute(() =>
            {
              ctl.Text = binding.DisplayName;
              Linkify(ctl.LabelView, binding.Click);
            });

          });
          // The link is styled at once too, so the text is underlined and clickable before the
          // callback arrives.
          Linkify(ctl.LabelView, binding.Click);

        }));
      }

      return label;
    }

    /// <summary>
    /// Colors the label with the theme's link color and underlines its whole current text. The span
    /// covers only the text present at the call, so changed text must be linkified again, as
    /// CreateLabel's callback does.
    /// </summary>
    private void Linkify(DWLabel ctl, Action click)
    {
      ctl.SetTextColor(Theme.LinkColor);
      using (var spannableString = new SpannableString(ctl.Text))
      using (var underline = new UnderlineSpan())
      {
        spannableString.SetSpan(underline, 0, spannableString.Length(), default(SpanTypes));
        ctl.TextFormatted = spannableString;
      }
      // The handler added last is kept on the label, so each call replaces it instead of adding
      // another click handler.
      ctl.Click -= ctl.LinkClick;
      if (click != null)
      {
        ctl.Click += ctl.LinkClick = (s, e) => { click(); };
      }
    }

    /// <summary>
    /// Applies min and max size only when positive, then picks the image scale type from sizing,
    /// scaletype and alignment. It may wrap the image in a frame, and that wrapper is then what
    /// gets returned and placed. Bindings always go to the inner image's proxy.
    /// </summary>
    Object CreateImage(LayoutTemplate layout, LayoutDefinition cell)
    {


      var ui = new DWImageView(CurrentContext, binding, layout.Style);
      Object container = ui;
      ui.DefaultImageUrl = cell.ReadValue("defaultValue");
      var minSize = cell.LayoutParam.MinSize;
      var maxSize = cell.LayoutParam.MaxSize;
      if (minSize.Width > 0)
      {
        ui.SetMinimumWidth((int)minSize.Width);
      }
      if (minSize.Height > 0)
      {
        ui.SetMinimumHeight((int)minSize.Height);
      }

      if (maxSize.Width > 0)
      {
        ui.SetMaxWidth((int)maxSize.Width);
      }
      if (maxSize.Height > 0)
      {
        ui.SetMaxHeight((int)maxSize.Height);
      }

      var imageColorString = cell["color"];
      if (!string.IsNullOrEmpty(imageColorString))
      {
        ui.Color = layout.Style.Colors[imageColorString, "TextColor"];

      }

      DWLayoutParam layoutParam = cell.LayoutParam;


      // In effect, any width other than wrap_content with wrap_content height gives
      // AutoAdjustHeight; wrap_content width with fill or static height gives AutoAdjustWidth;
      // both wrap_content give iPhoneTrueSize.
      if ((layoutParam.WidthSizing != SizingType.wrap_content || layoutParam.WidthSizing == SizingType.static_size) && layoutParam.HeightSizing == SizingType.wrap_content)
      {
        ui.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
      }
      else if (layoutParam.WidthSizing == SizingType.wrap_content && (layoutParam.HeightSizing == SizingType.fill_parent || layoutParam.HeightSizing == SizingType.static_size))
      {
        ui.ImageScaleType = DWImageView.DWScaleType.AutoAdjustWidth;
      }
      else if (layoutParam.WidthSizing == SizingType.wrap_content && layoutParam.HeightSizing == SizingType.wrap_content)
      {
        ui.ImageScaleType = DWImageView.DWScaleType.iPhoneTrueSize;
      }
      // A parallax image always uses ScaleAspectFill, whatever scaletype says.
      var contentScaleType = cell.ParallaxScrollSpeed < 1 ? "ScaleAspectFill" : cell["scaletype"];
      if (!string.IsNullOrEmpty(contentScaleType))
      {
        DWAlignment alignment = SharedUtil.AlignmentFromString(contentScaleType);
        DWAlignment positionAlignment = SharedUtil.CombineAlignment(cell.HAlign, cell.VAlign);
        // Aspect fill toward one edge uses a frame wrapper. Top or bottom alignment gives full
        // width, wrap height and AutoAdjustHeight. Left or right alignment gives wrap width, full
        // height and CenterCrop. The frame gravity anchors the image to that edge.
        if (alignment == DWAlignment.ScaleAspectFill && (positionAlignment == DWAlignment.Left ||
                                                         positionAlignment == DWAlignment.Top ||
                                                         positionAlignment == DWAlignment.Right ||
                                                         positionAlignment == DWAlignment.Bottom))
        {
          var wrapper = new DWFrameLayout(CurrentContext);
          container = wrapper;

          FrameLayout.LayoutParams lp;
          if (positionAlignment == DWAlignment.Top || positionAlignment == DWAlignment.Bottom)
          {
            lp = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            ui.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;

          }
          else
          {
            lp = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
            ui.SetScaleType(ImageView.ScaleType.CenterCrop);
          }
          lp.Gravity = positionAlignment.AlignmentToGravityFlags(GravityFlags.Center);

          // The wrapper copies the image's visibility, so hiding the image through its binding
          // also hides the wrapper.
          ui.OnVisibilityChanged += (s, a) => wrapper.Visibility = ui.Visibility;

          wrapper.AddView(ui, lp);

        }
        else
        {
          // Other combinations map the alignment to a scale type, falling back to FitCenter.
          var newScaleType = positionAlignment.AlignmentToScaleTypeExtended(alignment.AlignmentToScaleTypeTo(ImageView.ScaleType.FitCenter));
          ui.SetScaleType(newScaleType);
        }
      }
      else
      {
        // With no scaletype at all, the scale type comes from the param's ContentAlignment,
        // defaulting to FitCenter.
        var scaleType = layoutParam.ContentAlignment.AlignmentToScaleTypeExtended(ImageView.ScaleType.FitCenter);
        ui.SetScaleType(scaleType);

      }
      if (cell["clickable"].DBBool())
      {

        EventHandler OnClick = (s, e) =>
        {
          var image = s as DWImageView;
          // A click opens a SinglePhotoView child of the current item that carries the tapped
          // image's URL.
          var item = AppData.CurrentItem.CreateChild(string.Empty, typeof(SinglePhotoView), true);
          item["imageUrl"] = image.ImageUrl;
          var intent = UIManager.CreateIntent(image.Context, item);
          image.Context.StartActivity(intent);
        };
        // The click handler is detached when the control is disposed.
        ui.OnDispose += () =>
        {
          ui.Click -= OnClick;

        };
        ui.Click += OnClick;
        ui.Clickable = true;
      }

      RegisterBindings(layout, new ImageViewProxy(ui), cell);

      return container;



    }
    /// <summary>
    /// An editable cell gives a DWTextArea, limited to MaxCharacters only when it parses to a
    /// positive integer. Otherwise it gives a label with link detection forced on.
    /// </summary>
    Object CreateTextView(LayoutTemplate layout, LayoutDefinition cell, Boolean canEdit)
    {

      if (canEdit)
      {
        var textArea = new DWTextArea(CurrentContext, binding, layout.Style);
        if (Validation.TryParseInt(cell["MaxCharacters"], out int maxCharacters) && maxCharacters > 0)
        {
          textArea.MaxCharacters = maxCharacters;
        }
        StyleEditText(layout, textArea, cell);
        RegisterBindings(layout, new EditTextProxy(textArea), cell);
        return textArea;
      }
      return CreateLabel(layout, cell, true);
    }

    /// <summary>
    /// A frame layout whose background is the style color named by the cell's color value.
    /// </summary>
    Object CreateView(LayoutTemplate layout, LayoutDefinition cell)
    {

      var ui = CreateFrameLayout(layout, cell);
      ui.SetBackgroundColor(layout.Style.Colors[cell["color"]]);
      return ui;

    }
    /// <summary>
    /// Inside a BaseFragment the web view is paused when the fragment hides and resumed when it
    /// shows. Font size defaults to 14 and text color falls back to TextColor. The link color is
    /// set only when linkColor is given.
    /// </summary>
    View CreateWebView(LayoutTemplate layout, LayoutDefinition cell)
    {

      var ui = new DWWebView(CurrentContext, binding, layout.Style);
      ui.Style = layout.Style;
      ui.UrlHandling = DWWebView.UrlScope.OS;


      CurrentParent.Is<BaseFragment>(parent =>
      {
        parent.OnFragmentHide += (s, a) => ui.NotDestroyed(wv => wv.Pause());
        parent.OnFragmentShow += (s, a) => ui.NotDestroyed(wv => wv.Resume());
      });

      ui.FontSize = cell["FontSize"].TryParsIntDefault(14);

      ui.TextColor = layout.Style.Colors[cell["textcolor"], "TextColor"];

      if (!string.IsNullOrEmpty(cell["linkColor"]))
      {
        var color = layout.Style.Colors[cell["linkColor"], "ThirdTextColor"];
        ui.LinkColor = color;
      }

      // The CSS braces are doubled, so a format call leaves {0} (head content) and {1} (body
      // content) as the only placeholders.
      ui.HtmlTemplate = @"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=""divid"">{1}</div></body></html>";
      RegisterBindings(layout, new WebViewProxy(ui), cell);
      return ui;



    }

    DWLinearLayout CreateContainer(LayoutTemplate layout, LayoutDefinition cell)
    {
      var ui = new DWLinearLayout(CurrentContext, binding, layout.Style);
      // Only a vertical definition orientation gives a vertical layout; every other value gives a
      // horizontal one.
      ui.SetOrientation(cell.Orientation == DWLinearLayout.Orientation.Vertical ? Orientation.Vertical : Orientation.Horizontal);
      RegisterBindings(layout, new ControlProxy(ui), cell);
      return ui;

    }
    /// <summary>
    /// Registers no proxy or bindings; AddControl uses it only to group a control with its caption
    /// label.
    /// </summary>
    DWLinearLayout CreateLabelWrapContainer(LayoutTemplate layout, LayoutDefinition cell, DWLinearLayout.Orientation orientation)
    {
      var ui = new DWLinearLayout(CurrentContext, binding, layout.Style);
      ui.SetOrientation(orientation == DWLinearLayout.Orientation.Vertical ? Orientation.Vertical : Orientation.Horizontal);

      return ui;

    }

    DWFrameLayout CreateFrameLayout(LayoutTemplate layout, LayoutDefinition cell)
    {
      var ui = new DWFrameLayout(CurrentContext, binding, layout.Style);
      RegisterBindings(layout, new ControlProxy(ui), cell);
      return ui;

    }

    /// <summary>
    /// Gives edits a white background and the TextEntryColor fallback for text color. It raises the
    /// named "textchanged" event on every edit, and removes that handler on dispose when the edit
    /// is an ILayoutTemplateControl.
    /// </summary>
    private void StyleEditText(LayoutTemplate layout, global::Android.Widget.EditText editText, LayoutDefinition cell)
    {
      editText.SetBackgroundColor(Color.White);
      // Writes a default borderSize of "2" into the cell. SetControlBorder runs later from
      // AfterBindingControl and reads it, so every edit gets a border of size 1.
      cell["borderSize"] = (cell["borderSize"]).OrWhenNullOrEmpty("2");
      editText.Hint = cell.ReadValue("placeholder") ?? string.Empty;
      editText.SetTextColor(layout.Style.Colors[cell["textcolor"], "TextEntryColor"]);
      ReadFontProperty(layout, editText, cell);


      EventHandler<global::Android.Text.TextChangedEventArgs> OnTextChanged = (sender, e) => layout.ExecuteEvent(cell["name"], "textchanged");
      editText.Is<ILayoutTemplateControl>(c =>
      {
        c.OnDispose += () => editText.TextChanged -= OnTextChanged;
      });
      editText.TextChanged += OnTextChanged;
    }
    /// <summary>
    /// Matching is case-insensitive through ToLower; unknown types, as well as "string" and "text",
    /// give plain text input. Integer and decimal names both give ClassNumber.
    /// </summary>
    static InputTypes GetUIKeyBoardTypeForDataType(string dataType)
    {
      switch (dataType.ToLower())
      {
        case "email":
          return InputTypes.TextVariationEmailAddress;
        case "int":
        case "integer":
        case "number":
          return InputTypes.ClassNumber;
        case "float":
        case "double":
        case "decimal":
          return InputTypes.ClassNumber;
        case "phonenumber":
        case "phone":
          return InputTypes.ClassPhone;
        case "string":
        case "text":
        default:
          return InputTypes.ClassText;
      }
    }
    /// <summary>
    /// Builds a white text field that may be required. Its DataType defaults to "text", and the
    /// keyboard type is derived from it. A password cell switches to password text input.
    /// </summary>
    View CreateTextField(LayoutTemplate layout, LayoutDefinition cell)
    {

      var textField = new DWTextField(CurrentContext, binding, layout.Style);
      StyleEditText(layout, textField, cell);
      textField.SetBackgroundColor(Color.White);
      textField.IsRequired = cell["required", "IsRequired"].DBBool();
      textField.DataType = (cell["datatype"]).OrWhenNullOrEmpty("text");
      textField.InputType = GetUIKeyBoardTypeForDataType(textField.DataType);
      if (cell["IsPassword"].DBBool())
      {
        textField.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
        StyleEditText(layout, textField, cell);


      }

      // The Tag is a change flag: every edit sets it to "changed". Losing focus while flagged
      // raises the named "change" event once and clears the flag, so typing and then leaving the
      // field gives one event.
      textField.Tag = string.Empty;
      textField.TextChanged += (sender, e) => (sender as DWTextField).Tag = "changed";
      textField.FocusChange += (sender, e) =>
      {
        var edit = (sender as DWTextField);
        if (!(e.HasFocus) &&
             edit.Tag.Equals((Java.Lang.Object)"changed"))
        {
          layout.ExecuteEvent(cell["name"], "change");
          edit.Tag = string.Empty;
        }
      };




      RegisterBindings(layout, new TextFieldProxy(textField), cell);
      return textField;



    }


    /// <summary>
    /// A BackgroundImage gives a state list of pressed, selected and default images. Without one,
    /// backgroundColor becomes the button's DefaultColor. Clicks go to ButtonOnClick, and the proxy
    /// is returned through the out parameter for the caller to register.
    /// </summary>
    private DWButton InternalCreateButton(LayoutTemplate layout, LayoutDefinition cell, out ButtonProxy proxy)
    {
      var ui = new DWButton(CurrentContext, binding, layout.Style);

      var linkedImage = cell.ReadValue("BackgroundImage");

      if (!string.IsNullOrEmpty(linkedImage))
      {
        var stateList = new DWStateListDrawable();

        var pressedLinkedImage = cell.ReadValue("BackgroundImagePressed");
        if (!string.IsNullOrEmpty(pressedLinkedImage))
        {
          stateList.AddState(ui, global::Android.Resource.Attribute.StatePressed, pressedLinkedImage, default(Color), default(Color));
        }

        var selectedLinkedImage = cell.ReadValue("BackgroundImageSelected");
        if (!string.IsNullOrEmpty(selectedLinkedImage))
        {
          stateList.AddState(ui, global::Android.Resource.Attribute.StateSelected, selectedLinkedImage, default(Color), default(Color));
        }
        // State 0 is the default entry and is added after the specific states.
        stateList.AddState(ui, 0, linkedImage, default(Color), default(Color));
        ui.SetDWStateList(stateList);
      }
      else
      {

        var buttonColor = cell["backgroundColor"];
        if (!string.IsNullOrEmpty(buttonColor))
        {
          ui.DefaultColor = layout.Style.Colors[buttonColor];
        }
        ui.ButtonType = DWButtonType.Button;

      }
      ui.OnClick += (s, e) => ButtonOnClick(ui, layout, cell);



      ReadFontProperty(layout, ui, cell);


      proxy = new ButtonProxy(ui);

      if (cell["selected"].DBBool())
      {
        ui.Selected = true;
      }
      // Missing alignments default to Center and are written back into the cell.
      if (cell.HAlign == DWAlignment.None) cell.HAlign = DWAlignment.Center;
      if (cell.VAlign == DWAlignment.None) cell.VAlign = DWAlignment.Center;

      var alignment = SharedUtil.CombineAlignment(cell.HAlign, cell.VAlign);
      ui.Gravity = alignment.AlignmentToGravityFlags(GravityFlags.CenterVertical | GravityFlags.Left);

      if (cell.HAlign != DWAlignment.None && cell.HAlign != DWAlignment.Center)
      {
        // Non-centered text gets side padding of half the gap between the button height and one
        // text line. Height 44 and line height 20 give 12 pixels on each side; a negative gap
        // gives 0.
        var padding = (int)Math.Max((cell.LayoutParam.ClientSize.Height - ui.LineHeight) * 0.5, 0);
        ui.SetPadding(padding, 0, padding, 0);
      }
      else
        ui.SetPadding(0, 0, 0, 0);

      // Text color states are applied only when the cell sets TextColorPressed, TextColorSelected
      // or TextColor. SelectionTextColor entries are added as fallbacks but never switch on the
      // color list by themselves.
      bool hasStateModifier = false;
      var statePair = new List<KeyValuePair<int, int>>();
      var hex = cell["TextColorPressed"];
      if (!string.IsNullOrEmpty(hex))
      {
        statePair.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, layout.Style.Colors[hex]));

        hasStateModifier = true;
      }
      else if (layout.Style.HasColor("SelectionTextColor", true))
      {
        statePair.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, layout.Style.Colors["SelectionTextColor"]));
      }

      hex = cell["TextColorSelected"];
      if (!string.IsNullOrEmpty(hex))
      {
        statePair.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, layout.Style.Colors[hex]));
        hasStateModifier = true;
      }
      else if (layout.Style.HasColor("SelectionTextColor", true))
      {
        statePair.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, layout.Style.Colors["SelectionTextColor"]));
      }
      hex = cell["TextColor"];
      if (!string.IsNullOrEmpty(hex))
      {
        // State 0 is the default text color, with ControlTextColor as the fallback name.
        statePair.Add(new KeyValuePair<int, int>(0, layout.Style.Colors[hex, "ControlTextColor"]));
        hasStateModifier = true;
      }

      if (hasStateModifier)
      {
        ui.SetTextColor(ColorUtil.CreateColorStateList(statePair.ToArray()));

      }
      // A title is parsed as an expression and bound to the button proxy, so it can change with
      // data.
      var title = cell["title"];
      if (!string.IsNullOrEmpty(title))
      {
        layout.RegisterBinding(new ControlValueAssignment(proxy, Parser.Parse(title, LayoutDefinition.CommandHandler, null)));
      }
      return ui;


    }



    /// <summary>
    /// Registers the button's bindings, then sets its click type. A clicktype of "addtocart" in any
    /// case makes ButtonOnClick add the bound object to the cart.
    /// </summary>
    View CreateButton(LayoutTemplate layout, LayoutDefinition cell)
    {

      ButtonProxy proxy;
      var ui = InternalCreateButton(layout, cell, out proxy);
      

      RegisterBindings(layout, proxy, cell);

      DWButton dui = ui;

      dui.ClickType = ButtonClickType.Normal;
      {

        if ((cell["clicktype"] ?? "").Equals("addtocart", StringComparison.OrdinalIgnoreCase))
        {
          dui.ClickType = ButtonClickType.AddToCart;
        }
      }



      return ui;

    }

    /// <summary>
    /// Builds a map from its zoom, scrolling, user location and detail settings. Numeric latitude
    /// and longitude add a fixed annotation. Otherwise the coordinates and title become data
    /// expressions bound through MapValueAssignment; only this branch calls RegisterBindings.
    /// </summary>
    View CreateMapView(LayoutTemplate layout, LayoutDefinition definition)
    {


      DWMapView mapView = new DWMapView(CurrentContext, CurrentParent);

      // Zoom is taken from ZoomLevel or Zoom and only when it parses to a positive integer.
      definition["ZoomLevel", "Zoom"].IfNotNullEmpty(zoomLevelString =>
      {
        var zoomLevelN = zoomLevelString.DBIntNull();
        if (zoomLevelN != null)
        {
          if (zoomLevelN.Value > 0)
            mapView.ZoomLevel = zoomLevelN.Value;
        }

      });


      definition["EnableZoom", "ZoomEnabled"].IfNotNullEmpty(zoomEnabled =>
      {
        mapView.ZoomEnabled = zoomEnabled.DBBool();
      });

      // Fixed="true" turns off scrolling.
      definition["Fixed"].IfNotNullEmpty(fixedLocation =>
      {
        mapView.ScrollEnabled = !fixedLocation.DBBool();
      });

      definition["ShowUserLocation"].IfNotNullEmpty(showUserLocation =>
       {
           mapView.ShowsUserLocation = showUserLocation.DBBool();
       });

      definition["ShowDetailMap"].IfNotNullEmpty(showDetailMap =>
      {
        if (showDetailMap.DBBool()) { mapView.UpdateShowDetailMap(); }
      });

      double? latitudeN = definition["latitude", "lat"].DBDoubleNull();
      double? longitudeN = definition["longitude", "long", "lng", "lon"].DBDoubleNull();

      if (longitudeN != null && latitudeN != null)
      {
        mapView.AddAnnotation(latitudeN.Value, longitudeN.Value, (definition["title"]).OrWhenNullOrEmpty(string.Empty), string.Empty, true);
      }
      else
      {

        string latitude = (definition["latitude", "lat"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);
        string longitude = (definition["longitude", "long", "lng", "lon"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);
        string title = (definition["title"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);


        // Values that are not already data, appitem or gps expressions become data expressions,
        // after trimming spaces and braces. Example: "Lat" and "{Lat}" both become "{data:Lat}",
        // and an empty value becomes "{data:}".
        if (!latitude.ToLower().Contains("{data:") && !latitude.ToLower().Contains("{appitem:") && !latitude.ToLower().Contains("{gps:"))
        {
          latitude = string.Format("{{data:{0}}}", latitude.Trim(' ', '{', '}'));
        }

        if (!longitude.ToLower().Contains("{data:") && !longitude.ToLower().Contains("{appitem:") && !longitude.ToLower().Contains("{gps:"))
        {
          longitude = string.Format("{{data:{0}}}", longitude.Trim(' ', '{', '}'));
        }

        // The title accepts data and appitem expressions but not gps.
        if (!title.ToLower().Contains("{data:") && !title.ToLower().Contains("{appitem:"))
        {
          title = string.Format("{{data:{0}}}", title.Trim(' ', '{', '}'));
        }


        var proxy = new ControlProxy(mapView);
        RegisterBindings(layout, proxy, definition);


        layout.RegisterBinding(new MapValueAssignment
          (proxy,
            Parser.Parse(latitude, LayoutDefinition.CommandHandler, null),
            Parser.Parse(longitude, LayoutDefinition.CommandHandler, null),
            Parser.Parse(title, LayoutDefinition.CommandHandler, null))
          );
      }



      return mapView;
    }



    /// <summary>
    /// Defaults are min 0, max 100 and step 1. The default value is half of max minus min: with min
    /// 20 and max 100 it is 40. The value display and the min and max labels are shown unless
    /// turned off.
    /// </summary>
    View CreateSlider(LayoutTemplate layout, LayoutDefinition definition)
    {

      var slider = new Controls.DWSlider(CurrentContext, binding, layout.Style);

      slider.MinValue = (definition["min"]).OrWhenNullOrEmpty("0").DBDouble().EQFloat();
      slider.MaxValue = (definition["max"]).OrWhenNullOrEmpty("100").DBDouble().EQFloat();
      slider.StepValue = (definition["step"]).OrWhenNullOrEmpty("1").DBDouble().EQFloat();
      slider.DefaultValue = ((definition["default"]).OrWhenNullOrEmpty((slider.MaxValue - slider.MinValue) / 2 + "")).DBDouble().EQFloat();


      slider.DisplayValue = (definition["displayValue"]).OrWhenNullOrEmpty("true").DBBool();
      slider.DisplayMinMax = (definition["displayMinMax"]).OrWhenNullOrEmpty("true").DBBool();

      string hex = definition["backgroundColor"];
      if (!string.IsNullOrEmpty(hex))
      {
        slider.ActiveColor = layout.Style.Colors[hex];
      }

      slider.TextColor = layout.Style.Colors[definition["textcolor"], "TextColor"];
      slider.ValueTextColor = layout.Style.Colors[definition["valueTextColor"], "ControlTextColor"];
      ReadFontProperty(layout, slider.MinLabel, definition);
      ReadFontProperty(layout, slider.MaxLabel, definition);

      RegisterBindings(layout, new ControlProxy(slider), definition);
      return slider;


    }
    /// <summary>
    /// A CheckedImage gives a stylable switch drawn from state images. Otherwise a DWSwitch is
    /// placed, with the definition's gravity, inside a frame that fills its parent. That frame is
    /// returned and placed, while the proxy wraps the switch itself.
    /// </summary>
    View CreateSwitch(LayoutTemplate layout, LayoutDefinition definition)
    {
      View ctr;
      Controls.IDWSwitch ui;
      SwitchProxy proxySwitch;

      // Load Custom Images for the Switch
      string onImage = definition.ReadValue("CheckedImage");
      if (!string.IsNullOrEmpty(onImage))
      {
        var stateList = new DWStateListDrawable();
        var switchControl = new Controls.DWStylableSwitch(CurrentContext, binding, layout.Style);

        String offImage = definition.ReadValue("UncheckedImage");
        if (!string.IsNullOrEmpty(offImage))
        {
          stateList.AddState(switchControl, 0, offImage, default(Color), default(Color));
        }
        // The checked image is tied to the selected state.
        stateList.AddState(switchControl, global::Android.Resource.Attribute.StateSelected, onImage, default(Color), default(Color));

        switchControl.SetDWStateList(stateList);
        ui = switchControl;
        ctr = switchControl;
      }
      else
      {



        ctr = new DWFrameLayout(CurrentContext);
        ctr.MatchParent(true, true);
        GravityFlags gravity = definition.CreateLayoutParam().Gravity.AlignmentToGravityFlags();
        var switchControl = new Controls.DWSwitch(CurrentContext, definition.ReadValue("OSStyle").DBBool());


        switchControl.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
        {
          Gravity = gravity
        };
        switchControl.AddTo(ctr as ViewGroup);
        // The on and off texts come from the localized strings.
        switchControl.TextOn = L.S["on"];
        switchControl.TextOff = L.S["off"];
        var hex = definition["backgroundColor"];
        if (!string.IsNullOrEmpty(hex))
        {
          switchControl.ActiveColor = layout.Style.Colors[hex];
        }
        ui = switchControl;
      }
      proxySwitch = new SwitchProxy(ui);

      if (proxySwitch != null)
      {
        RegisterBindings(layout, proxySwitch, definition);
      }
      return ctr;
    }

    /// <summary>
    /// Each tab header is built on demand for its option index: 44 scaled by Ios() high, colored
    /// from textcolor when given. Its minimum width is an equal share of the window width, so 1080
    /// pixels with 3 options gives 360 each.
    /// </summary>
    View CreateTabs(LayoutTemplate layout, LayoutDefinition definition)
    {
      DWTabView ui = new DWTabView(CurrentContext, style: layout.Style);

      ui.OnCreateCustomTabView += (int index) =>
          {

            var tabHeight = (44).Ios();


            List<KeyValuePair<int, int>> statePair = null;


            var hex = definition["textcolor"];
            if (!string.IsNullOrEmpty(hex))
            {
              statePair = UIHelpers.CreateTabColorStates(layout.Style, layout.Style.Colors[hex]);
            }

            var tabView = UIHelpers.CreateTabView(
                layout.Style,
                tabItem: definition.Options[index].TryGetWithDefault("Text", String.Empty),
                buttonType: DWButtonType.TabHeaderButton,
                colorStates: statePair);
            tabView.WrapContentWidth();
            tabView.SetHeight(tabHeight);

            var tabMinWidth = Theme.GetWindowDimensions().Width / definition.Options.Count;
            tabView.SetMinimumWidth(tabMinWidth);

            var backgr = tabView.FindViewById(Resource.Id.DWLinearActiveBackground);
            if (backgr != null)
            {
              backgr.SetHeight(tabHeight);
              // The active background follows the tab's width after each layout pass, because the
              // tab's width is known only once it is laid out.
              backgr.OnLayout(() =>
              {
                backgr.SetWidth(tabView.Width);
              }, true);
            }



            return tabView;
          };

      // Tabs take their index from the option's position, their text from Text and an integer tag
      // from Tag, defaulting to 0.
      foreach (var item in definition.Options)
      {
        ui.AddTab(definition.Options.IndexOf(item), item.TryGetWithDefault("Text", String.Empty), (item.TryGetWithDefault("Tag", String.Empty)).TryParsIntDefault(0));
      }

      ui.SelectedIndex = (definition["SelectedIndex"]).TryParsIntDefault(0);
      // Changing tabs raises the named SelectedIndexChanged event.
      ui.ValueChanged += (sender, e) => layout.ExecuteEvent(definition["name"], "SelectedIndexChanged");

      RegisterBindings(layout, new TabsProxy(ui), definition);

      return ui;

    }

    /// <summary>
    /// Builds a full-width white picker with a default border of 2. Minimum and maximum apply only
    /// when they parse as dates, and "now" presets the current time. The mode comes from mode, or
    /// from datatype when mode is empty.
    /// </summary>
    View CreateDatePicker(LayoutTemplate layout, LayoutDefinition cell)
    {

      var ui = new DWDatePickerView(CurrentContext, layout.Style);
      var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
      ui.LayoutParameters = lp;
      ui.Focusable = false;
      ui.SetBackgroundColor(Color.White);
      cell["borderSize"] = (cell["borderSize"]).OrWhenNullOrEmpty("2");
      RegisterBindings(layout, (new DateTimePickerProxy(ui)), cell);
      ui.Hint = cell["placeholder"] ?? string.Empty;


      cell["minimum"].IfNotNullEmpty(minimumDateString =>
      {
        var minDate = minimumDateString.DBDateTimeNull();
        if (minDate != null)
        {
          ui.DateTimePicker.MinimumDate = minDate.Value;
        }

      });
      cell["maximum"].IfNotNullEmpty(maximumDateString =>
      {
        var maxDate = maximumDateString.DBDateTimeNull();
        if (maxDate != null)
        {
          ui.DateTimePicker.MaximumDate = maxDate.Value;
        }

      });
      if (cell["now"].DBBool())
      {
        ui.Date = DateTime.Now;
      }

      (cell["mode"].OrWhenNullOrEmpty(cell["datatype"])).IfNotNullEmpty(mode =>
      {
        if (String.Equals(mode, "DateAndTime", StringComparison.OrdinalIgnoreCase))
        {
          ui.Mode = DWDatePickerView.DatePickerMode.DateAndTime;
        }
        if (String.Equals(mode, "Date", StringComparison.OrdinalIgnoreCase))
        {
          ui.Mode = DWDatePickerView.DatePickerMode.Date;
        }
        if (String.Equals(mode, "Time", StringComparison.OrdinalIgnoreCase))
        {
          ui.Mode = DWDatePickerView.DatePickerMode.Time;
        }

      });

      cell["format"].IfNotNullEmpty(outputFormat =>
      {
        ui.StringFormat = outputFormat;
        ui.Formatter = dateTime => dateTime.ToString(outputFormat);
      });

      // displayFormat runs after format and replaces only its Formatter. With format "yyyy-MM-dd"
      // and displayFormat "dd MMM", StringFormat keeps "yyyy-MM-dd" while the display uses "dd
      // MMM".
      cell["displayFormat"].IfNotNullEmpty(displayFormat =>
      {

        ui.Formatter = dateTime => dateTime.ToString(displayFormat);
      });

      return ui;

    }

    /// <summary>
    /// Gives the control a default height of 180 when none is set. Search field, location button
    /// and map view default to shown, and the mode defaults to coordinates.
    /// </summary>
    DWLocationControl CreateLocationPicker(LayoutTemplate layout, LayoutDefinition definition)
    {

      var heightSet = definition.LayoutParam.ClientSize.Height != 0;
      if (!heightSet)
      {
        definition.LayoutParam.EnsureDefaultHeight(180);
      }

      var showSearchField = definition["ShowSearchField"].OrWhenNullOrEmpty("true").DBBool();
      var showUserLocationButton = definition["ShowUserLocationButton"].OrWhenNullOrEmpty("true").DBBool();
      var searchFieldPlaceholder = definition["SearchFieldPlaceholder"].OrWhenNullOrEmpty("").DBString();
      var showMapview = definition["ShowMapview"].OrWhenNullOrEmpty("true").DBBool();

      var locationControl = new DWLocationControl(CurrentContext, layout.Style) { ParentFragment = CurrentParent, ShowSearchField = showSearchField, ShowUserLocationButton = showUserLocationButton, SearchFieldPlaceholder = searchFieldPlaceholder, ShowMapview = showMapview };

      // Initialize runs before Mode and the other settings below are assigned.
      locationControl.Initialize();
      locationControl.Mode = DWLocationControl.LocationMode.Coordinate;
      definition["mode"].IfNotNullEmpty(mode =>
       {
         if (String.Equals(mode, "Address", StringComparison.OrdinalIgnoreCase))
         {
           locationControl.Mode = DWLocationControl.LocationMode.Address;
         }

         if (String.Equals(mode, "Coordinate", StringComparison.OrdinalIgnoreCase))
         {
           locationControl.Mode = DWLocationControl.LocationMode.Coordinate;
         }

       });


      // Only the first character of the separator value is used.
      definition["coordinatesseparator"].IfNotNullEmpty(separator =>
      {
        if (!string.IsNullOrEmpty(separator))
        {
          locationControl.Separator = separator[0];
        }

      });


      double? latitudeN = definition["latitude", "lat"].DBDoubleNull();
      double? longitudeN = definition["longitude", "long", "lng", "lon"].DBDoubleNull();

      if (longitudeN != null && latitudeN != null)
      {
        // load from values
        locationControl.AddDraggableAnnotation(latitudeN.Value, longitudeN.Value);
      }
      else
      {

        string latitude = (definition["latitude", "lat"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);
        string longitude = (definition["longitude", "long", "lng", "lon"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);
        string address = (definition["address"] ?? string.Empty).OrWhenNullOrEmpty(string.Empty);


        if (!latitude.ToLower().Contains("{data:") && !latitude.ToLower().Contains("{appitem:") && !latitude.ToLower().Contains("{gps:"))
        {
          latitude = string.Format("{{data:{0}}}", latitude.Trim(' ', '{', '}'));
        }

        if (!longitude.ToLower().Contains("{data:") && !longitude.ToLower().Contains("{appitem:") && !longitude.ToLower().Contains("{gps:"))
        {
          longitude = string.Format("{{data:{0}}}", longitude.Trim(' ', '{', '}'));
        }

        // The address accepts only data expressions; anything else is wrapped as "{data:...}".
        if (!address.ToLower().Contains("{data:"))
        {
          address = string.Format("{{data:{0}}}", address.Trim(' ', '{', '}'));
        }


        var proxy = new ControlProxy(locationControl);
        RegisterBindings(layout, proxy, definition);


        // The binding is chosen by the mode at build time: one expression for an address, or
        // separate latitude and longitude expressions.
        if (locationControl.Mode == DWLocationControl.LocationMode.Address)
        {
          layout.RegisterBinding(new LocationPickerAssignment
            (proxy,
              Parser.Parse(address, LayoutDefinition.CommandHandler, null))
            );
        }
        else
        {
          layout.RegisterBinding(new LocationPickerAssignment
            (proxy,
              Parser.Parse(latitude, LayoutDefinition.CommandHandler, null),
              Parser.Parse(longitude, LayoutDefinition.CommandHandler, null))
            );
        }

      }



      return locationControl;

    }

    /// <summary>
    /// Columns default to 2 on tablets and 1 elsewhere. More than one column is only logged, and an
    /// ordinary container is returned in every case.
    /// </summary>
    View CreateGridLayout(LayoutTemplate layout, LayoutDefinition cell)
    {
      // Read settings from view
      var columns = (cell["columns"]).OrWhenNullOrEmpty(AppData.IsTablet ? "2" : "1").DBInt();
      if (columns > 1)
      {
        System.Log.InfoWithCategory("UI", "Grid not supported");
      }
      return CreateContainer(layout, cell);

    }


    /// <summary>
    /// Sets color, thickness and anti-copy from the definition and gives the control a default
    /// border of "2", reading border as an alias of borderSize.
    /// </summary>
    View CreateSignatureControl(LayoutTemplate layout, LayoutDefinition definition)
    {

      var signature = new Controls.DWSignature(CurrentContext, binding, layout.Style);

      definition["Color"].IfNotNullEmpty(colorString =>
      {
        signature.StrokeColor = ColorFromString(layout.Style, colorString);
      });

      definition["Thickness", "Stroke"].IfNotNullEmpty(strokeThickness =>
      {
        // The stroke width is at least 1, so "0.5" gives 1.
        signature.StrokeWidth = (float)Math.Max(1, strokeThickness.DBDouble());
      });

      signature.EnableAntiCopyProtection = definition["EnableAntiCopy", "AntiCopy"].DBBool();

      definition["borderSize"] = (definition["borderSize", "border"]).OrWhenNullOrEmpty("2");

      var proxy = new SignatureProxy(signature);

      if (proxy != null)
      {
        RegisterBindings(layout, proxy, definition);
      }
      return signature;
    }




    View CreatePickerControl(LayoutTemplate layout, LayoutDefinition definition)
    {
      #region Theme/ActionBar mess
      global::Android.App.Activity activity = CurrentContext as global::Android.App.Activity;
      if (activity != null)
      {
        // The picker is built with the top-level parent activity when the context is an activity.
        while (activity.Parent != null) { activity = activity.Parent; }
      }

      #endregion

      var ctl = new DWPickerWheelView(activity ?? CurrentContext);

      // Text/value tuples compare by value (Item2). A tuple against any other object compares its
      // value with that object's string form. Anything else uses reference equality.
      ctl.CompareExpression = (item, itemToSelect) =>
      {
        var tupleItem = item as Tuple<String, String>;
        var tupleItemToSelect = itemToSelect as Tuple<String, String>;
        if (tupleItemToSelect != null && tupleItem != null) return String.Equals(tupleItem.Item2, tupleItemToSelect.Item2);
        else if (tupleItem != null) return String.Equals(tupleItem.Item2, itemToSelect.DBString());
        else return item == itemToSelect;
      };
      // The display text is Item1 and the stored value is Item2; null gives an empty string.
      ctl.ItemToStringConverter = (item) =>
      {
        if (item == null) return string.Empty;
        var tupleItem = item as Tuple<String, String>;
        if (tupleItem != null) return tupleItem.Item1;
        return item.ToString();
      };
      ctl.ItemToValueConverter = (item) =>
      {
        if (item == null) return string.Empty;
        var tupleItem = item as Tuple<String, String>;
        if (tupleItem != null) return tupleItem.Item2;
        return item.ToString();
      };




      ctl.Placeholder = (definition.ReadValue("Placeholder")) ?? string.Empty;
      ctl.IsRequired = definition["Required", "IsRequired"].DBBool();



      // Options become text/value tuples, and Distinct collapses identical pairs because tuple
      // equality compares members.
      if (definition.Options.Count > 0)
      {
        var items = definition.Options.Select(option =>
        {
          return new Tuple<String, String>(option.TryGetWithDefault("Text", string.Empty), option.TryGetWithDefault("Value", string.Empty));
        }).Distinct().ToList();
        ctl.SetItems(items);
      }
      else
      {
        // With no options, one "---" entry with an empty value is shown.
        ctl.SetItems(new List<Tuple<String, String>>() { new Tuple<String, string>("---", "") });
      }



      RegisterBindings(layout, new PickerWheelProxy(ctl), definition);
      return ctl;
    }


    /// <summary>
    /// The hint is passed to the search bar as its input text.
    /// </summary>
    DWSearchBar CreateSearchBar(LayoutTemplate layout, LayoutDefinition definition)
    {
      var result = new DWAdvancedSearchBar(CurrentContext, layout.Style);

      definition["hint"].IfNotNullEmpty(h =>
      {
        result.SetInputText = h;
      });
      RegisterBindings(layout, new ControlProxy(result), definition);



      return result;
    }




    /// <summary>
    /// DataList may name a variable or hold an id. A variable found by name is turned into its
    /// server id string, and then the source is resolved by id. If nothing resolves, an empty frame
    /// is returned with a warning.
    /// </summary>
    View CreateRepeater(LayoutTemplate layout, LayoutDefinition cell)
    {


      string sourceVariableName = cell["DataList"];
      var source = AppData.MitaDex.DreamApp.FindByVariableName(sourceVariableName, AppData.CurrentItem);
      if (source != null)
      {
        sourceVariableName = source.ServerId.ToString();
      }
      source = AppData.MitaDex.DreamApp.FindById(sourceVariableName.DBGuid());
      if (source == null)
      {
        System.Log.Warning("repeater has no valid source");
        return new DWFrameLayout(CurrentContext);
      }

      // Columns are at least 1.
      int columns = Math.Max(source["Columns"].DBInt(), 1);

      var ui = new DWGridLayout(CurrentContext);
      var repeater = new LayoutRepeaterDataSource(ui, columns, source["ItemTemplate"], cell["selectable"].DBBool());


      var binding = new RepeaterAssignment(source, repeater);
      Action<CMSListContent> OnSelect = obj =>
        {
          var list = DataManager.GetCMSList(source, true);
          // A selected item opens a CMS detail view. The controller is TabMenuHeader unless the
          // source has exactly one child, whose controller type is used instead.
          var controller = typeof(TabMenuHeader);
          if (source.Children != null && source.Children.Count == 1)
          {
            controller = source.Children.First().ControllerType;
          }
          var activity = DataManager.CreateCmsDetailView(source, list, obj, controller);
          UIManager.StartActivity(activity);

        };
      // The select handler is detached when the layout is disposed.
      layout.OnDispose += () =>
      {
        repeater.OnSelectItem -= OnSelect;
      };

      repeater.OnSelectItem += OnSelect;

      layout.RegisterBinding(binding);


      return ui;
    }

    /// <summary>
    /// The picker fills a white vertical layout of 150 scaled by Ios(). That layout is returned and
    /// placed, while bindings are registered on the picker.
    /// </summary>
    View CreateImagePicker(LayoutTemplate layout, LayoutDefinition definition)
    {

      DWImagePicker picker = new DWImagePicker(CurrentContext, binding, layout.Style);
      picker.MatchParent(true, true);
      picker.Text = definition["description"].OrWhenNullOrEmpty(System.L.S["Please select the image you want to use"]);
      int imageWidth = definition["imageWidth"].DBInt();
      if (imageWidth > 0)
      {
        picker.ImageWidth = imageWidth;
      }

      int imageHeight = definition["imageHeight"].DBInt();
      if (imageHeight > 0)
      {
        picker.ImageHeight = imageHeight;
      }

      picker.EnableGZipCompression = definition["EnableCompression"].DBBool();

      RegisterBindings(layout, new ControlProxy(picker), definition);




      var layout_picker = new DWLinearLayout(CurrentContext);
      layout_picker.SetOrientation(Orientation.Vertical);
      layout_picker.SetHeight(150.Ios());
      layout_picker.AddView(picker);
      layout_picker.SetBackgroundColor(Color.White);
      return layout_picker;
    }

    DWRatingControl CreateRatingControl(LayoutTemplate layout, LayoutDefinition definition)
    {


      var ratingControl = new DWRatingControl(CurrentContext, binding, layout.Style);
      if (ratingControl != null)
      {
        // A default height of "44" is written into the definition, and the layout param cache is
        // cleared so the next LayoutParam read picks it up.
        definition["height"] = (definition["height"]).OrWhenNullOrEmpty("44");
        definition.ClearLayoutParamCache();
        // Selected and half-selected stars share one color with the ControlTextColor fallback;
        // unselected stars fall back to ControlBackgroundColor.
        definition["colorselected"].IfNotNullEmpty(color =>
        {
          ratingControl.CreateSelectedStar(this.ColorFromString(layout.Style, color, "ControlTextColor"));
          ratingControl.CreateHalfSelectedStar(this.ColorFromString(layout.Style, color, "ControlTextColor"));
        });
        definition["colornotselected"].IfNotNullEmpty(color =>
        {
          ratingControl.CreateNotSelectedStar(this.ColorFromString(layout.Style, color, "ControlBackgroundColor"));
        });

        // Defaults are a maximum of 5 stars, half stars enabled and editable.
        var maxRating = (definition["max"]).OrWhenNullOrEmpty("5").DBInt();
        ratingControl.MaxRating = maxRating;

        ratingControl.HalfStarsEnabled = (definition["enablehalfstars"]).OrWhenNullOrEmpty("true").DBBool();
        ratingControl.IsEditable = (definition["iseditable"]).OrWhenNullOrEmpty("true").DBBool();

        RegisterBindings(layout, new RatingControlProxy(ratingControl), definition);
      }
      return ratingControl;

    }

    /// <summary>
    /// Each call adds a click handler that acts on the value. An email address opens a mail
    /// compose, a URL opens in an external app when asked and an intent can be made, or the in-app
    /// website otherwise, and a phone number starts a call. Email is tested first, so a value that
    /// is valid as both is treated as email.
    /// </summary>
    private void BindValueToButton(DWButton button, String value, Boolean openExternal)
    {
      button.OnClick += (sender, e) =>
      {
        var appLauncher = new Pelvedor.Scripting.Application();
        if (Validation.IsValidEmail(value))
        {
          appLauncher.Email(value, string.Empty, string.Empty);
        }
        else if (Validation.TryParseUrl(value, out String url))
        {
          if (openExternal)
          {
            var intent = IntentHelper.CreateURLIntent(url);
            if (intent != null)
            {
              Runtime.ApplicationInstance.CurrentActivity.StartActivity(intent);
              return;
            }
          }
          appLauncher.OpenWebSite(url);



        }
        else if (Validation.TryParsePhoneNumber(value, out url))
        {
          appLauncher.Call(url);

        }
      };
    }


    #region Layout Templates



    internal StringLookup<LayoutDefinition> Templates
    {
      get { return templates; }
    }
    /// <summary>
    /// Lookups go through PickTemplate, which reads the static store.
    /// </summary>
    StringLookup<LayoutDefinition> templates = new StringLookup<LayoutDefinition>(PickTemplate);
    internal Dictionary<String, String> Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);


    /// <summary>
    /// Static and case-insensitive, so every manager instance shares one set of templates.
    /// </summary>
    static Dictionary<String, LayoutDefinition> _templateStore = new Dictionary<string, LayoutDefinition>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Only the first key is used; no keys or an unknown key gives null.
    /// </summary>
    static LayoutDefinition PickTemplate(params String[] keys)
    {
      if (keys.Length < 1)
      {
        return null;
      }

      if (!_templateStore.ContainsKey(keys[0])) return null;
      return _templateStore[keys[0]];
    }
    /// <summary>
    /// Seeds the store only on the first call; a non-empty store returns at once. The defaults are
    /// then written through Templates, so the named entries must be created first.
    /// </summary>
    void InitializeTemplates()
    {
      if (_templateStore.Count > 0) return;
      _templateStore["control"] = new LayoutDefinition();
      _templateStore["button"] = new LayoutDefinition("control");
      _templateStore["label"] = new LayoutDefinition("control");
      _templateStore["textfield"] = new LayoutDefinition("control");

      Templates["control"]["textcolor"] = "TextColor";
      Templates["control"]["placeholder"] = "(Leeg)";
      Templates["control"]["padding"] = "10";

      Templates["label"]["backgroundcolor"] = "#0F0";
      Templates["textfield"]["placeholder"] = L.S["(Leeg)"];
    }



    private void LogLayout(String msg, params Object[] args)
    {
    }

    #endregion

    #region New Layouts

    public void Build(LayoutTemplate layout, LayoutDefinition definitionCell, Object container)
    {
      if (layout == null || definitionCell == null)
      {
        return;
      }


      // Exceptions from template setup or building are logged and swallowed, so a failed build
      // leaves a partial tree and the caller sees no error.
      try
      {
        InitializeTemplates();
        InternalBuild(layout, definitionCell, container);
      }

      catch (System.Exception ex)
      {
        System.Log.Error(ex);
      }
    }


    #endregion
    #region Controls


    /// <summary>
    /// One input binding object shared by every control this manager constructs.
    /// </summary>
    IControlDataBinding binding = new DWInputItem();

    /// <summary>
    /// Keys are lowercase and the dictionary uses the default comparer, so a key in other case
    /// falls through to the label fallback in CreateControl. Several entries ensure a default
    /// height before building: 40 for buttons and text fields, 44 for tabs and search bars.
    /// </summary>
    public LayoutManager()
    {
      ControlMapping = new Dictionary<string, Func<LayoutTemplate, LayoutDefinition, object>>
      {
        { "label", CreateLabel },
        { "text", (layout, cell) => CreateTextView(layout, cell, false)},
        { "button", (layout, cell) => {
            cell.LayoutParam.EnsureDefaultHeight(40);
            return CreateButton(layout, cell);
          }},
        { "image", CreateImage },
        { "container", CreateContainer },
        { "webview", CreateWebView },
        { "view", CreateLabel },
        { "framelayout", CreateFrameLayout },
        { "textfield", (layout, cell) => {
            cell.LayoutParam.EnsureDefaultHeight(40);
            return CreateTextField(layout, cell);
          }},
        { "textarea", (layout, cell) => CreateTextView(layout, cell, true) },
        { "slider", CreateSlider },
        { "repeater", CreateRepeater },
        { "date", CreateDate },
        { "link", CreateLink },
        { "map", CreateMapView },
        { "mapview", CreateMapView },
        { "switch", CreateSwitch },
        { "datepicker", CreateDatePicker },
        { "imagepicker", CreateImagePicker },
        { "dropdown", CreatePickerControl },
        { "picker", CreatePickerControl },
        { "list", CreateListControl },
        { "rating", CreateRatingControl },
        { "grid", CreateGridLayout },
        { "signature", CreateSignatureControl },
        { "tabs", (layout, cell) => {
            cell.LayoutParam.EnsureDefaultHeight(44);
            return CreateTabs(layout, cell);
          }},
        { "searchbar", (layout, cell) => {
            cell.LayoutParam.EnsureDefaultHeight(44);
            return CreateSearchBar(layout, cell);
          }},
        { "movie", CreateMovieView },
        { "video", CreateMovieView },
        { "locationpicker", CreateLocationPicker }
      };
    }

    ILayoutTemplateControl CreateControl(LayoutTemplate layout, LayoutDefinition cell, Object container, Boolean lastControl = false)
    {
      Object boxedControl;
      // An unknown ui key still produces a label rather than failing.
      if (ControlMapping.TryGetValue(cell.ui, out var func))
      {
        boxedControl = func(layout, cell);
      }
      else
      {
        boxedControl = this.CreateLabel(layout, cell);
      }


      // A result that is not an ILayoutTemplateControl is logged and dropped, so it is never added
      // to the container and null is returned.
      if (boxedControl is ILayoutTemplateControl control)
      {

        // Background and border are applied before placement, so a border wrapper, not the bare
        // control, is what gets added and returned.
        control = AfterBindingControl(layout, control, cell);

        this.AddControl(layout, control, cell, container, lastControl);

        return control;
      }
      else
      {
        System.Log.Info($"Control '{cell["ui"]}' not supported.");
      }

      return null;

    }

    /// <summary>
    /// Without a caption label the control is added directly. With one, a wrapper layout is added
    /// in the control's place, and the caption and control go inside it in the order set by the
    /// label's position. The named control's proxy is then told about the caption and wrapper.
    /// </summary>
    private void AddControl(LayoutTemplate layout, ILayoutTemplateControl control, LayoutDefinition cell, object container, bool lastControl)
    {
      var labeldef = cell.Label;
      if (labeldef != null)
      {
        var orientation = labeldef.OrientationIsVertical ? DWLinearLayout.Orientation.Vertical : DWLinearLayout.Orientation.Horizontal;
        var labelWrapper = this.CreateLabelWrapContainer(layout, cell, orientation);

        // For a side-by-side caption the cell's cached layout param is cleared before Flex is set
        // to 4, so the next LayoutParam read reflects the new flex.
        if (!labeldef.OrientationIsVertical)
        {
          cell.ClearLayoutParamCache();
          cell.Flex = 4;
        }
        // The wrapper uses a copy of the cell's params in which static sizes become wrap_content
        // and margins are zero.
        var layoutParam = new DWLayoutParam(cell.LayoutParam);
        if (layoutParam.HeightSizing == SizingType.static_size) layoutParam.HeightSizing = SizingType.wrap_content;
        if (layoutParam.WidthSizing == SizingType.static_size) layoutParam.WidthSizing = SizingType.wrap_content;

        layoutParam.Margin = DWPadding.Zero;
        // The border is zeroed only while the wrapper is added, then restored on the copy.
        var temp = layoutParam.Border;
        layoutParam.Border = 0;
        this.AddControlToContainer(layout, labelWrapper, layoutParam, container, lastControl);
        layoutParam.Border = temp;

        container = labelWrapper;
        ILayoutTemplateControl label = null;

        // Left and top captions go before the control; right and bottom captions go after it. Both
        // inner adds pass lastControl false, since only the wrapper is the container's last child.
        switch (labeldef.Position)
        {
          case LayoutDefinitionLabel.LabelPosition.Left:
          case LayoutDefinitionLabel.LabelPosition.Top:
            label = this.CreateCaptionLabel(layout, labeldef);
            this.AddControlToContainer(layout, label, labeldef.CreateLayoutParam(labeldef.OrientationIsVertical ? 1 : 2), container, false);
            this.AddControlToContainer(layout, control, cell, container, false);
            break;
          case LayoutDefinitionLabel.LabelPosition.Right:
          case LayoutDefinitionLabel.LabelPosition.Bottom:
            this.AddControlToContainer(layout, control, cell, container, false);
            label = this.CreateCaptionLabel(layout, labeldef);
            this.AddControlToContainer(layout, label, labeldef.CreateLayoutParam(labeldef.OrientationIsVertical ? 1 : 2), container, false);
            break;
        }

        // Factories register the cell's name, generating one when missing, so the lookup usually
        // finds the control's proxy.
        Pelvedor.Scripting.ControlProxy control_proxy;
        if (layout.Controls.TryGetValue(cell["name"] ?? string.Empty, out control_proxy))
        {
          control_proxy.SetLabelControl(label, container);
        }



      }
      else
      {
        this.AddControlToContainer(layout, control, cell, container, lastControl);
      }
    }

    void EnsureBorder(LayoutTemplate layout, LayoutDefinition definition)
    {

      Arg.NotNull("definition", definition);

      // A border below 0.1 becomes 2; larger values are kept.
      definition.LayoutParam.Border = definition.LayoutParam.Border < 0.1 ? 2 : definition.LayoutParam.Border;
    }

    /// <summary>
    /// A label that shows a date. It registers the name and visibility only, without the generic
    /// value binding, so the custom assignment below is what sets the text.
    /// </summary>
    public Object CreateDate(LayoutTemplate layout, LayoutDefinition cell)
    {

      var label = InternalCreateLabel(layout, cell);
      var labelProxy = new LabelProxy(label);

      RegisterControl(layout, labelProxy, cell);
      RegisterVisibleToggle(layout, labelProxy, cell);

      var format = cell["Format"];

      if (cell.ValueExpression != null)
      {



        layout.RegisterBinding(new CustomControlAssignment(
          labelProxy,
          cell.ValueExpression,
          (control, obj, measureMode) =>
          {
            var value = obj.DBDateTime();
            // A value that converts to DateTime.MinValue clears the text.
            if (value == DateTime.MinValue)
            {
              labelProxy.Value = string.Empty;
              return;
            }

            // Without a Format the date is shown through FormatDatumNormaalWithoutTime.
            if (string.IsNullOrEmpty(format))
            {
              labelProxy.Value = value.FormatDatumNormaalWithoutTime();
            }
            else
            {
              // With a Format, the culture name comes from the localized strings and the value is
              // formatted with that culture.
              var cultureInfo = new System.Globalization.CultureInfo(L.S["en-Us"], false);
              labelProxy.Value = string.Format(System.Convert.ToDateTime(value).ToString(format, cultureInfo));
            }
          }));
      }



      return label;

    }

    /// <summary>
    /// A link of type "button" becomes a button, 33 high unless a height is set, whose clicks act
    /// on the link value. Every other link becomes a label with link detection on.
    /// </summary>
    public Object CreateLink(LayoutTemplate layout, LayoutDefinition cell)
    {
      var type = (cell["type"] ?? string.Empty);
      var openExternal = cell["openExternal"].DBBool();
      if (type.Equals("button", StringComparison.OrdinalIgnoreCase))
      {
        if (string.IsNullOrEmpty(cell["height"]))
        {
          cell["height"] = "33";
        }

        ButtonProxy button_proxy;
        var button = InternalCreateButton(layout, cell, out button_proxy);

        RegisterControl(layout, button_proxy, cell);
        RegisterVisibleToggle(layout, button_proxy, cell);
        // A static value wires the click once at build time; an expression wires it on each
        // non-measure evaluation.
        if (cell.ValueExpression is StaticValue)
        {
          BindValueToButton(button, cell.ValueExpression.Evaluate(null).DBString(), openExternal);
        }
        else if (cell.ValueExpression != null)
        {
          layout.RegisterBinding(new CustomControlAssignment(
              button_proxy,
              cell.ValueExpression,
              (control, obj, measureMode) =>
              {
                // Measure passes are skipped, so the click is wired only for real values.
                if (measureMode) return;
                String value = (obj ?? string.Empty).ToString();
                this.BindValueToButton(button_proxy.Button, value, openExternal);
              }));
        }


        return button;

      }

      return this.CreateTextView(layout, cell, false);
    }

    /// <summary>
    /// The named "click" script event is always raised first. For add-to-cart buttons the bound
    /// object is then added, and a short toast confirms when the cart returns an item.
    /// </summary>
    private void ButtonOnClick(DWButton ui, LayoutTemplate layout, LayoutDefinition cell)
    {
      layout.ExecuteEvent(cell["name"], "click");
      var dwButton = ui;
      if (dwButton != null && dwButton.ClickType == ButtonClickType.AddToCart)
      {


        var optionalItem = Pelvedor.Widgets.CHOController.AddToCart(layout.BoundObject);
        if (optionalItem != null)
        {
          var toastText = string.Format(L.S["Added {0} to your cart"], layout.BoundObject.Name);
          var toast = global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, toastText, ToastLength.Short);
          toast.Show();
        }
      }
    }

    /// <summary>
    /// Constructs T by reflection through its (Context, IControlDataBinding, Style) constructor,
    /// passing the current context and the shared binding.
    /// </summary>
    private T CreateBaseView<T>(LayoutDefinitionCell cell, Style style = null) where T : ILayoutTemplateControl
    {
      return (T)typeof(T).CreateInstance<ILayoutTemplateControl>(new[] { typeof(Context), typeof(IControlDataBinding), typeof(Style) }, new object[] { this.CurrentContext, binding, style });
    }



    // Manage registered controls. Controls can be asked from the
    // returned layout object
    private void RegisterControl(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
    {
      // An unnamed cell gets "ctl" plus the control count plus one, so the first unnamed control
      // in an empty layout becomes "ctl1". The name is written back into the cell so later lookups
      // by name find it.
      var cellname = cell["name"];
      if (string.IsNullOrEmpty(cellname))
      {
        cell["name"] = cellname = "ctl{0:D}".F(layout.Controls.Count + 1);
      }

      layout.RegisterControl(cellname, control);
    }


    /// <summary>
    /// Visibility is bound only when the cell has a visible expression.
    /// </summary>
    private void RegisterVisibleToggle(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
    {
      if (cell.VisibleExpression != null)
      {
        var binding = new VisibilityAssignment(control, cell.VisibleExpression);
        layout.RegisterBinding(binding);

      }
    }


    /// <summary>
    /// Registers the control under its name, binds visibility and the value, and for input controls
    /// links a web service parameter. A static value is assigned once with no binding; other
    /// expressions get a ControlValueAssignment.
    /// </summary>
    void RegisterBindings(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
    {
      this.RegisterControl(layout, control, cell);


      this.RegisterVisibleToggle(layout, control, cell);

      var valueExpression = cell.ValueExpression;
      if (valueExpression != null)
      {
        if (valueExpression is StaticValue)
        {
          control.Value = valueExpression.Evaluate(null).ToString();
        }
        else
        {

          // A type on the cell wraps the expression in a formatter for that type and the cell's
          // format before binding.
          var controlType = cell["type"];
          if (!string.IsNullOrEmpty(controlType))
          {
            valueExpression = Parser.ParseFormatter(valueExpression, controlType, cell["format"]);
          }

          var assignment = new ControlValueAssignment(control, valueExpression);
          layout.RegisterBinding(assignment);
        }
      }

      // The service binding applies only to views that implement IInputControl.
      var textInputControl = control.View as IInputControl;

      if (textInputControl != null)
      {
        var bindingString = cell["binding"];
        if (!string.IsNullOrEmpty(bindingString))
        {

          // The binding must split into exactly two dotted parts, service and parameter, and empty
          // parts are dropped. So "Orders.Quantity" and "Orders..Quantity" both look up the Orders
          // service's Quantity parameter, case-insensitively.
          String[] bindingParts = bindingString.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
          if (bindingParts.Length == 2)
          {

            var webService = AppData.MitaDex.DreamApp.GetWebserviceByName(bindingParts[0], StringComparison.OrdinalIgnoreCase);
            if (webService != null)
            {
              var parameter = webService.InputParameters.FirstOrDefault(eachParameter => String.Equals(eachParameter.Name, bindingParts[1], StringComparison.OrdinalIgnoreCase));
              if (parameter != null)
              {

                textInputControl.ParameterBinding = parameter;
                // The XSD prefix is removed from the data type, so "xsd:int" becomes "int".
                textInputControl.DataType = parameter.DataType.Replace("xsd:", string.Empty);
              }
            }

          }
        }
      }
    }

    /// <summary>
    /// Autoplay defaults to off, while playback controls and full screen default to on. Inside a
    /// BaseFragment the player pauses when the fragment hides; nothing resumes it here.
    /// </summary>
    private ILayoutTemplateControl CreateMovieView(LayoutTemplate layout, LayoutDefinition definition)
    {
      var moviePlayer = this.CreateBaseView<Controls.DWMovie>(definition, layout.Style);
      if (moviePlayer != null)
      {

        moviePlayer.IsAutoPlayEnabled = definition["autoplay", "isautoplayenabled"].DBBool();
        moviePlayer.ShowPlaybackControls = (definition["showcontrols", "showplaybackcontrols"]).OrWhenNullOrEmpty("true").DBBool();
        moviePlayer.ShowFullScreen = (definition["fullscreen", "showfullscreen"]).OrWhenNullOrEmpty("true").DBBool();

        this.CurrentParent.Is<BaseFragment>(parent =>
        {
          parent.OnFragmentHide += (s, a) => moviePlayer.NotDestroyed(p => p.Pause());
        });
        this.RegisterBindings(layout, new MovieProxy(moviePlayer), definition);
      }

      return moviePlayer;
    }

    /// <summary>
    /// The last child becomes the list's item template.
    /// </summary>
    object CreateListControl(LayoutTemplate layout, LayoutDefinition cell)
    {
      var listControl = new DLListControl(new DLDataContainer(), layout.Style);
      if (cell.Children.Count >= 1)
      {
        listControl.LayoutDefinition = cell.Children.Last();
      }

      // With two or more children, the first child is the header.
      if (cell.Children.Count >= 2)
      {
        var definitionHeader = cell.Children.First();
        // The header is built with a null container, so AddControlToContainer adds it nowhere and
        // the list can take it as its header view.
        var header = CreateControl(layout, definitionHeader, null, true);
        if (header != null)
        listControl.HeaderView = header as View;
      }

      this.RegisterBindings(layout, new ControlProxy(listControl), cell);

      var vwWrapper = new DWFrameLayout(CurrentContext);
      // The list is hosted as a fragment of the current parent inside a frame, and that frame is
      // what gets placed.
      vwWrapper.AddFragment(this.CurrentParent, listControl);
      return vwWrapper;
    }
    #endregion

  }
}
