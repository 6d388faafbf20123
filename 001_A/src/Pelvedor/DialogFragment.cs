 /*
  * Hosts a support-library fragment inside a frameless, translucent dialog, with helpers that can
  * build an action-bar header from the fragment's application item and a round close button.
  * ShowDialog shows the dialog through a FragmentManager given at construction or at the call.
  * Dismissal through the header back button, the close button or OLN ends in OnDismiss, which
  * raises Dismissed. ZLN swaps the hosted fragment for a form built for another item and rebinds
  * the header. On destroy the close button is released and the dialog disposes itself, dropping
  * its references and its Dismissed subscribers.
  */
 using System;
 using A;
 using Android.Content;
 using Android.Widget;
 using Android.Support.V4.App;
 
 using Android.Views;
 using Android.Graphics;
 using Android.Graphics.Drawables;
 using Android.Graphics.Drawables.Shapes;
 using Android.OS;
 using Android.Runtime;
 using Pelvedor.Controls.ActionBar;
 
 namespace Pelvedor
 {
     internal class DialogFragment : global::Android.Support.V4.App.DialogFragment, IStatefullWebControlApi
     {
         /// <summary>
         /// Shared by all instances and incremented in the parameterless constructor, so each
         /// instance gets its own Tag: the first is "DialogFragment #0", the next "#1".
         /// </summary>
         private static int instanceCount;
 
         private ViewGroup containerView;
         private ViewGroup contentView;
         private global::Android.Widget.Button closeButton;
 
         internal global::Android.Support.V4.App.Fragment Fragment { get; set; }
         internal global::Android.Support.V4.App.FragmentManager FragmentManager { get; private set; }
         internal AMActionBar Header { get; private set; }
 
         #region Fragment members
         
         internal event Action<DialogFragment> Dismissed;
         
         internal bool IsShown { get; private set; }
 
         internal string Tag { get; private set; }
         
         internal bool IsFullscreen { get; set; }
         internal bool HasCloseButton { get; set; }
 
         #endregion
 
         #region Fragment
 
         
         /// <summary>
         /// Distance from the top and right edges to the close button's centre, since
         /// AddCloseButton subtracts half the button size from it to get its margins.
         /// </summary>
         internal int closeButtonOffset = Pelvedor.AndroidExtensions.Ios(17);
 
         public DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
         {
         }
         
         public DialogFragment() : base()
         {
             Tag = $"DialogFragment #{instanceCount++}";
         }
         
         /// <summary>
         /// Chains to the parameterless constructor so Tag is set; fragmentManager may stay null
         /// here and be passed to ShowDialog later.
         /// </summary>
         internal DialogFragment(global::Android.Support.V4.App.Fragment fragment, global::Android.Support.V4.App.FragmentManager fragmentManager = null) : this()
         {
             Fragment = fragment;
             FragmentManager = fragmentManager;
         }
 
         public override void OnCreate(Bundle savedInstanceState)
         {
             #pragma warning disable XA1011 // OnCreate(Bundle, IPersistableBundle) should be overridden
 
             base.OnCreate(savedInstanceState);
 
             #pragma warning restore XA1011 // OnCreate(Bundle, IPersistableBundle) should be overridden
 
             // StyleNoFrame with the translucent no-title theme removes the window frame and
             // title.
             this.SetStyle(StyleNoFrame, global::Android.Resource.Style.ThemeTranslucentNoTitleBar);
         }
 
         public override void OnDestroyView()
         {
             AndroidExtensions.C(contentView);
             
             base.OnDestroyView();
         }
 
         #endregion // Fragment
 
         #region Close button
         
         private void AddCloseButton(ViewGroup parent)
         {
             var width = Pelvedor.AndroidExtensions.Ios(30);
             var height = Pelvedor.AndroidExtensions.Ios(30);
             // If the offset were 17 and the size 30, the margin would be 17 - 15 = 2; Math.Max
             // holds it at 1 or more when half the size exceeds the offset.
             var marginTop = Math.Max(1, closeButtonOffset - (height / 2));
             var marginRight = Math.Max(1, closeButtonOffset - (width / 2));
 
             // style is null when the hosted fragment is not an IWidgetFragment, and a Style built
             // from a null GPL is used in its place.
             var style = (this.Fragment as IWidgetFragment)?.ApplicationItem.Appearance;
 
             closeButton = new global::Android.Widget.Button(containerView.Context);
             #pragma warning disable CS0618
             closeButton.SetBackgroundDrawable(CreateCloseDrawable(style ?? new Pelvedor.Style((GPL)null), width, height));
             #pragma warning restore CS0618
             closeButton.LayoutParameters = new FrameLayout.LayoutParams(width, height)
             {
                 Gravity = GravityFlags.Top | GravityFlags.Right
             };
             AndroidExtensions.T<global::Android.Widget.Button>(closeButton, 0, marginTop, marginRight, 0);
 
             closeButton.Click += OnCloseButtonClick;
             parent.AddView(closeButton);
         }
 
         private void OnCloseButtonClick(object sender, System.EventArgs e)
         {
             // The handler unsubscribes itself before dismissing, so a second tap does not call
             // Dismiss again.
             closeButton.Click -= OnCloseButtonClick;
             this.Dismiss();
         }
         
         private Drawable CreateCloseDrawable(Pelvedor.Style style, int width, int height)
         {
             global::Android.Graphics.Color foreground = style.C["Foreground"];
             global::Android.Graphics.Color background = style.C["Background"];
             // The threshold is half of what AndroidExtensions.T returns for black and white; a
             // colour pair scoring below it is rejected.
             double minimumDistance = AndroidExtensions.T(global::Android.Graphics.Color.Black, global::Android.Graphics.Color.White) / 2d;
 
             // A foreground with alpha of 10 or less, such as a fully transparent one, falls back
             // to black.
             foreground = foreground.A > 10 ? foreground : global::Android.Graphics.Color.Black;
 
             // The style's background is kept only if it differs from the foreground, has alpha
             // above 10 and does not score under the threshold against the foreground; otherwise
             // white is tried.
             if (!background.Equals(foreground) && background.A > 10 && !(AndroidExtensions.T(background, foreground) < minimumDistance))
             {
                 background = background;
             }
             else
             {
                 background = global::Android.Graphics.Color.White;
             }
 
             // If white also scores under the threshold against the foreground, black is used
             // instead.
             if (AndroidExtensions.T(background, foreground) < minimumDistance)
             {
                 background = global::Android.Graphics.Color.Black;
             }
 
             var icon = Pelvedor.QE.I(null, Resource.Drawable.bubble_with_x, UG.Q(foreground, 0.5f), foreground);
 
             global::Android.Graphics.Drawables.Shapes.Shape shape = new global::Android.Graphics.Drawables.Shapes.OvalShape();
             global::Android.Graphics.Drawables.ShapeDrawable circle = new global::Android.Graphics.Drawables.ShapeDrawable(shape);
             circle.SetIntrinsicWidth(width);
             circle.SetIntrinsicHeight(height);
             circle.SetBounds(0, 0, width, height);
             circle.Paint.Color = background;
 
             global::Android.Graphics.Drawables.LayerDrawable layers = new global::Android.Graphics.Drawables.LayerDrawable(
                 new global::Android.Graphics.Drawables.Drawable[]
                 {
                     circle, icon
                 });
             // Only layer 0, the circle, is inset by 4 on each side; the icon layer keeps the full
             // bounds and is drawn on top.
             layers.SetLayerInset(0, 4, 4, 4, 4);
 
             return layers;
         }
         
         #endregion // Close button
         
         #region Previewer
         
         private void ShowFragment()
         {
             if (this.Fragment != null)
             {
                 // The fragment is displayed in containerView through ChildFragmentManager,
                 // nesting it in this dialog; with no Fragment nothing happens.
                 AndroidExtensions.DisplayAt<global::Android.Support.V4.App.Fragment>(this.Fragment, containerView, ChildFragmentManager, -1, -1, false, null);
             }
         }
 
         private global::Android.Views.View CreateHeader()
         {
             // Without an IWidgetFragment that has an application item, no header is built and
             // null is returned.
             var applicationItem = (this.Fragment as IWidgetFragment)?.ApplicationItem;
             if (applicationItem == null){
                 return null;
             }
             
             Header = new AMActionBar(this.Activity, applicationItem.Appearance);
             
 			Header.With(applicationItem, true);
             Header.AddMacroButtons();
 			Header.AllowChanges = false;
 			
             // Full-screen dialogs get a back button that dismisses through CloseDialog; otherwise
             // any back button is removed.
             if (IsFullscreen)
             {
                 Header.AddBackButton(this.CloseDialog,
                     DWButtonType.BackButton
                 );
             }
             else
             {
                 Header.RemoveBackButton();
             }
             
             return Header;
         }
 
         private void AddContent(global::Android.Views.View view)
         {
             contentView.AddView(view);
         }
 
         private void CloseDialog()
         {
             this.Dismiss();
         }
         
         #endregion
 
         #region Javascript API
 
         internal DialogFragment ShowDialog(global::Android.Support.V4.App.FragmentManager fragmentManager = null)
         {
             if (fragmentManager != null)
             {
                 FragmentManager = fragmentManager;
             }
 
             // FragmentManager is passed to PEL.Q with its name after any override from the
             // argument.
             PEL.Q(nameof(FragmentManager), FragmentManager);
             
             // IsShown is set before showing and not reset in this class, so later calls return
             // this without showing again.
             if (IsShown)
             {
                 return this;
             }
             
             IsShown = true;
 
             try
             {
                 // base.Show runs only when AndroidExtensions.T(this) is false; an exception from
                 // it goes to YK.G instead of propagating, and IsShown stays true.
                 if (!AndroidExtensions.T(this))
                 {
                     base.Show(FragmentManager, Tag);
                 }
             }
             catch (System.Exception ex)
             {
                 YK.G("Window.Show: Exception", ex.ToString());
             }
 
             return this;
         }
 
         #endregion // Javascript API
 
         #region Events
         
         public override void OnCancel(IDialogInterface dialog)
         {
             base.OnCancel(dialog);
         }
 
         public override void OnDismiss(IDialogInterface dialog)
         {
             // Dismissed is raised with this dialog only after the base dismissal has run.
             base.OnDismiss(dialog);
             WG.N<DialogFragment>(Dismissed, this);
         }
 
         public override void OnDestroy()
         {
             // If a close button exists, NotDisposed hands it to ReleaseCloseButton, which unhooks
             // the click handler before passing the button to AndroidExtensions.C.
             AndroidExtensions.NotDisposed<global::Android.Widget.Button>(closeButton, ReleaseCloseButton);
             
             base.OnDestroy();
             // The dialog disposes itself after the base destroy, which runs the cleanup in
             // Dispose below.
             this.Dispose();
         }
 
         private void ReleaseCloseButton(global::Android.Widget.Button button)
         {
             button.Click -= OnCloseButtonClick;
             AndroidExtensions.C(button);
         }
         
         protected override void Dispose(bool disposing)
         {
             // References and Dismissed subscribers are dropped only on an explicit dispose;
             // containerView is first passed to AndroidExtensions.C.
             if (disposing)
             {
                 AndroidExtensions.C(containerView);
                 
                 Fragment = null;
                 FragmentManager = null;
                 Header = null;
 
                 NDL.J(Dismissed);
                 Dismissed = null;
             }
             
             base.Dispose(disposing);
         }
         #endregion // Events
 
         #region IStatefullWebControlApi
         
         public bool OLN(GPL applicationItem, bool userAction)
         {
             // A widget fragment bound to a different application item refuses with false and the
             // dialog stays open; with a non-widget or null Fragment the dialog is dismissed and
             // true returned.
             var widgetFragment = Fragment as IWidgetFragment;
             if (widgetFragment != null)
             {
                 if (widgetFragment.ApplicationItem != applicationItem)
                 {
                     return false;
                 }
             }
             
             this.Dismiss();
             
             return true;
         }
         
         public bool ZLN(GPL applicationItem, bool userAction)
         {
             // Fragment is replaced by a form from UIManager.CreateForm and shown in the
             // container; Header goes to NotDestroyed with a callback that rebinds it to the new
             // item. The result is always true.
             Fragment = UIManager.CreateForm(applicationItem);
             
             this.ShowFragment();
             
             AndroidExtensions.NotDestroyed<AMActionBar>(Header, header =>
             {
                 header.With(applicationItem, true);
             });
             
             return true;
         }
         
         #endregion
     }
 }
