/*
 * Implements a dropdown picker for a form field, built on the Android spinner. SetItems stores the
 * choices and rebuilds the adapter from each item's display string. When the user picks an item,
 * the item becomes the selection and its converted form becomes Value. Validation then runs, and
 * the value is pushed to the bound parameter. Setting SelectedItem in code moves the spinner to
 * that item. With CompareExpression set, the given object is first matched against the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using MitaDex;
using AView = Android.Views.View;

namespace Pelvedor.Controls
{
	/// <summary>
	/// The spinner handles the drop-down display and selection events, while the selection state
	/// itself is kept in the items and selectedItem fields.
	/// </summary>
	internal class DWPickerWheelView: global::Android.Widget.Spinner, ILayoutTemplateControl, IApplyTheme, IInputControl
	{
		private ReadOnlyCollection<object> items;
		private object selectedItem;
		internal string Placeholder { get; set; }
		public DWPickerWheelView(Context context): base(context)
		{
			Initialize ();
		}
		public DWPickerWheelView(Context context, IAttributeSet attrs): base(context, attrs)
		{
			Initialize ();
		}
		public DWPickerWheelView(Context context, IAttributeSet attrs, int defStyle): base(context, attrs, defStyle)
		{
			Initialize ();
		}
		internal DWPickerWheelView(Context context, IControlDataBinding dataBinding): this(context)
		{
			Binding = dataBinding;
		}
		public DWPickerWheelView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer): base(handle, transfer)
		{
		}
		void DWPickerWheelView_ItemSelected (object sender, ItemSelectedEventArgs e)
		{
			// Item ids are treated as one-based, so id 1 maps to items[0]. An id of 0, or any id
			// above the item count, leaves the selection and Value unchanged. For example, with
			// three items, id 3 selects items[2] and id 4 is ignored.
			if (e.Id > 0 && e.Id <= items.Count) {
				var item = items [(int)e.Id - 1];
				if (ItemToValueConverter != null) {
					Value = ItemToValueConverter(item);
				} else {
					Value = item;
				}
				SelectedItem = item;
				if (OnSelect != null) {
					OnSelect (SelectedItem);
				}
				// Validate runs before Bind so the error marker shows the new state. Bind also
				// validates before it writes the value.
				Validate ();
				Bind ();
			}
		}
		void DWPickerWheelView_FocusChange (object sender, FocusChangeEventArgs e)
		{
		}
		internal Func<object, object, bool> CompareExpression { get; set; }
		internal Func<object, string> ItemToStringConverter { get; set; }
		internal Func<object, string> ItemToValueConverter { get; set; }
		internal ReadOnlyCollection<object> Items { 
			get {
				if (items == null)
					items = new ReadOnlyCollection<object> (new List<object> ());
				return items;
			}
		}
		internal Action<object> OnSelect { get; set; }
		internal object SelectedItem {
			get {
				return selectedItem;
			}
			set {
				selectedItem = value;
				var compareExpression = CompareExpression;
				if (compareExpression != null) {
					// With a comparer, the object passed in is only a key. The stored selection
					// becomes the first list item it matches, or null if none match, so an object
					// missing from the list clears the selection.
					selectedItem = Items.FirstOrDefault (item => compareExpression (item, selectedItem));
				}
				if (selectedItem != null) {
					int selectionIndex = Items.IndexOf (selectedItem);
					// An item that IndexOf cannot find leaves the spinner where it is, but it
					// still remains the stored selection.
					if (selectionIndex >= 0) {
						SelectItemAtIndex (selectionIndex);
					}
					SetText (ItemToString (selectedItem));
				} else {
					SetText (String.Empty);
				}
			}
		}
		public event Action OnDispose;
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				ItemSelected -= DWPickerWheelView_ItemSelected;
				FocusChange -= DWPickerWheelView_FocusChange;
				// Handlers are dispatched before being unwired and cleared, so subscribers are
				// notified once and are not held after disposal.
				SystemExtensions.Dispatch (OnDispose);
				DataExtensions.Unwire (OnDispose);
				OnDispose = null;
			}
			base.Dispose (disposing);
		}
		protected virtual void Initialize()
		{
			// Initialize runs from the constructors, so this default is set before any items
			// exist. Display strings use DBString unless a converter is assigned later.
			if (ItemToStringConverter == null) {
				ItemToStringConverter = item => item.DBString ();
			}
			InitializeControl ();
			ApplyTheme ();
		}
		protected string ItemToString (object item)
		{
			if (item == null) {
				return String.Empty;
			}
			if (ItemToStringConverter == null) {
				return item.DBString ();
			}
			// A throwing converter is logged, and the item is shown as an empty string rather than
			// breaking adapter construction.
			try {
				return ItemToStringConverter (item);
			} catch (Exception ex) {
				System.Log.Warning (ex);
			}
			return String.Empty;
		}
		protected void NotifyItemsChanged ()
		{
			NotifyItemsChangedInternal ();
		}
		internal virtual void SetItems (IEnumerable<object> items)
		{
			Arg.NotNull ("items", items);
			// The old selection is cleared before the list is swapped, so the spinner is never
			// left pointing at an item from the previous list.
			if (SelectedItem != null) {
				SelectedItem = null;
			}
			this.items = new ReadOnlyCollection<object> (items.ToList ());
			NotifyItemsChanged ();
		}
		private void InitializeControl ()
		{
			ItemSelected += DWPickerWheelView_ItemSelected;
			FocusChange += DWPickerWheelView_FocusChange;
		}
		private void NotifyItemsChangedInternal ()
		{
			// The adapter receives only display strings plus the placeholder, so changing
			// ItemToStringConverter takes effect only when the items are set again.
			Adapter = new Components.Adapters.SpinnerAdapter<object> (Context, Items.Select<object, object>(ItemToString).ToList(), Placeholder);
		}
		private void SelectItemAtIndex (int index)
		{
			// When the adapter holds one row more than the item list, that extra row is taken to
			// be the placeholder in front of the items, so the index is shifted by one. For
			// example, item 0 becomes row 1.
			if (items.Count + 1 == Adapter.Count) {
				++index;
			}
			SetSelection (index);
		}
		private void SetText (string text)
		{
		}
		#region ILayoutTemplateControl
		public void ApplyTheme()
		{
			ApplyThemeInternal ();
		}
		public bool IsRequired { get; set; }
		public string DataType { get; set; }
		private DataModel.WSInputParameter parameterBinding;
		public DataModel.WSInputParameter ParameterBinding {
			get {
				return parameterBinding;
			}
			set {
				parameterBinding = value;
				// The parameter's type is normalized by lowercasing and dropping the xsd: prefix,
				// so "xsd:Int" becomes "int". A null or empty type becomes an empty string.
				DataType = value.DataType.OrWhenNullOrEmpty(string.Empty).ToLower().Replace("xsd:", string.Empty);
			}
		}
		public void Bind ()
		{
			if (ParameterBinding != null) {
				Validate ();
				ParameterBinding.SetValue(GetValue(), exclusive: false);
			}
		}
		private bool InternalValidate ()
		{
			return IoC.ServiceLocator.Default.Resolve<Services.IValidationService> ().IsValid (this);
		}
		public bool Validate ()
		{
			bool isValid =  InternalValidate ();
			UpdateControlValidState (isValid);
			return isValid;
		}
		public bool Validate (out string errorMessage)
		{
			errorMessage = String.Empty;
			return Validate ();
		}
		public object GetValue ()
		{
			// Value is recomputed from the current selection on each call. With no selection, the
			// last stored Value is returned, which is null after Reset.
			if (SelectedItem != null) {
				if (ItemToValueConverter != null) {
					Value = ItemToValueConverter (SelectedItem);
				} else {
					Value = SelectedItem;
				}
			}
			return Value;
		}
		public void Reset ()
		{
			ResetInternal ();
		}
		#endregion
		#region Implementation
		private void ApplyThemeInternal ()
		{
			this.SetBackgroundColor (ColorUtil.FromAlpha (Color.White, 0.92f));
			this.SetBorder (Theme.Colors ["ControlBackgroundColor"]);
		}
		void UpdateControlValidState(bool controlIsValid)
		{
			// The error is set inside UIManager.Execute, because Validate can be reached from code
			// that is not running on the UI thread.
			UIManager.Execute (()=> {
				var val = this.FindViewOfType<TextView>();
				if(!val.IsDestroyed())
					val.Error = controlIsValid ? null : L.S["This field is required"];
			});
		}
		private void ResetInternal ()
		{
			// Reset clears the selection and Value but does not call Bind, so the bound parameter
			// keeps its last value until the next selection.
			SelectedItem = null;
			Value = null;
		}
		#endregion
		#region ILayoutTemplateControl implementation
		public IControlDataBinding Binding { get; set; }

		public object Value { get; set; }
		#endregion
	}
}
