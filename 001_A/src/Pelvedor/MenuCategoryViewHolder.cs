/*
 * Holds the title text view, image view and root view of a menu category row, with the two child
 * views looked up from the root view by id when built from it, and applies a style's title color
 * to the title. When no style is stored, one is obtained from Style.Z using the root view's
 * context. Dispose with disposing true calls X on each view and then clears the references.
 */
namespace Pelvedor
{
   using System;
   using A;

   internal class MenuCategoryViewHolder : global::Java.Lang.Object, ZH, CD
   {
      private Style _Style;
      private global::Android.Widget.TextView _Title;
      private DWImageView _Image;
      private object _Tag;
      private XC _View;

      /// <summary>
      /// Used when the runtime wraps an existing Java handle; no fields are set here.
      /// </summary>
      public MenuCategoryViewHolder(IntPtr N, global::Android.Runtime.JniHandleOwnership U) :
         base(N, U)
      {
      }

      public MenuCategoryViewHolder()
      {
      }

      public MenuCategoryViewHolder(XC N) :
         this(N, null)
      {
      }

      public MenuCategoryViewHolder(XC N, Style U) :
         this()
      {
         // A null style argument falls back to Style.Z with the root view's context.
         Style = U ?? Style.Z(N.Context);
         Title = N.G<global::Android.Widget.TextView>(2131427560);
         Image = N.G<DWImageView>(2131427559);
         View = N;
      }

      public global::Android.Widget.TextView Title
      {
         get { return _Title; }
         set { _Title = value; }
      }

      public DWImageView Image
      {
         get { return _Image; }
         set { _Image = value; }
      }

      public object Tag
      {
         get { return _Tag; }
         set { _Tag = value; }
      }

      public XC View
      {
         get { return _View; }
         set { _View = value; }
      }

      public Style Style
      {
         // With no stored style, Style.Z is called again on each read, receiving null when View is
         // unset.
         get { return _Style ?? Style.Z(View?.Context); }
         set { _Style = value; }
      }

      public virtual void ApplyTheme()
      {
         // Title must be set first, so this throws after Dispose or after the parameterless
         // constructor alone.
         Title.SetTextColor(Style.TitleColor);
      }

      public void Invalidate()
      {
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            Title.X();
            Image.X();
            View.X();

            Title = null;
            Image = null;
            View = null;
         }
         base.Dispose(disposing);
      }
   }
}
