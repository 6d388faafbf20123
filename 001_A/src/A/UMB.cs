/*
 * Spinner adapter over a list of T that can show a placeholder entry. The constructor prepends a
 * non-default placeholder to the items before handing them to ArrayAdapter. GetView recolours each
 * shown row's text. When a placeholder is set, GetDropDownView hides position 0, so the
 * placeholder can appear as the selection but cannot be picked from the open list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A {
  internal sealed class UMB<T>: ArrayAdapter<T> {
    private T placeHolder;

    /// <summary>
    /// PrependPlaceHolder runs inside the base-constructor call because its result becomes the base
    /// item list; a placeholder equal to default(T), such as null for reference types, leaves the
    /// items as given.
    /// </summary>
    internal UMB(Context context, IList<T> items, T placeHolder= default(T)): base(context, global::Android.Resource.Layout.SimpleSpinnerItem, PrependPlaceHolder(items, placeHolder)) {
      PlaceHolder= placeHolder;
      SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
    }

    /// <summary>
    /// JNI constructor used when the runtime wraps an existing Java object; it skips the
    /// placeholder logic, so PlaceHolder stays default(T) and position 0 is not hidden.
    /// </summary>
    internal UMB(IntPtr handle, JniHandleOwnership transfer): base(handle, transfer) {}

    /// <summary>
    /// Setting this after construction neither adds nor removes the list entry; it only switches
    /// whether GetDropDownView hides position 0.
    /// </summary>
    internal T PlaceHolder {
      get {
        return this.placeHolder;
      }
      set {
        this.placeHolder= value;
      }
    }

    private static IList<T> PrependPlaceHolder(IList<T> items, T placeHolder) {
      // EqualityComparer<T>.Default handles null, value types and IEquatable<T>; for UMB<int>, a
      // placeholder of 0 counts as no placeholder.
      bool isDefault= EqualityComparer<T>.Default.Equals(placeHolder, default(T));
      if (!isDefault) {
        var withPlaceHolder= new List<T>();
        withPlaceHolder.Add(placeHolder);
        // Builds a new list, for example placeholder "Choose" with items ["A","B"] gives
        // ["Choose","A","B"]; in the other case the caller's list is passed on unchanged.
        return withPlaceHolder.Concat(items).ToList();
      }
      return items;
    }

    public override View GetView(int position, View convertView, ViewGroup parent) {
      var view= base.GetView(position, convertView, parent);
      var textView= view as TextView;
      if (textView!= null) {
        // Colour comes from Pelvedor.Theme.TextEntryColor; views that are not TextViews are
        // returned untouched.
        textView.SetTextColor(Pelvedor.Theme.TextEntryColor);
      }
      return view;
    }

    public override View GetDropDownView(int position, View convertView, ViewGroup parent) {
      parent.VerticalScrollBarEnabled= false;
      var current= PlaceHolder;
      if (!EqualityComparer<T>.Default.Equals(current, default(T))) {
        if (position== 0) {
          // A zero-height, Gone TextView takes the placeholder row's place in the open list.
          var hidden= new TextView(Context);
          hidden.SetHeight(0);
          hidden.Visibility= ViewStates.Gone;
          return hidden;
        }
      }
      // Passes null rather than convertView, so a recycled zero-height placeholder view is never
      // reused for a real row.
      var view= base.GetDropDownView(position, null, parent);
      var textView= view as TextView;
      if (textView!= null) {
        textView.SetTextColor(Pelvedor.Theme.TextEntryColor);
      }
      return view;
    }
  }
}
