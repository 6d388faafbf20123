using A;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.Views;
using Pelvedor.DataModel;

namespace Pelvedor
{
	internal sealed class SpinnerInputControl : global::Android.Widget.Spinner, IInputControl, IDataBinding, IThemeable
	{
		private string hintText;
		private ReadOnlyCollection<object> itemCollection;
		private object selected;
		private WSInputParameter parameterBinding;

		/// <summary>
		/// Occurs when disposed.
		/// </summary>
		public event Action OnDispose;

		/// <summary>
		/// Gets a readonly collection containing the list items.
		/// </summary>
		internal ReadOnlyCollection<object> Items
		{
			get
			{
				// A null collection is replaced by an empty one, so Items is never null.
				if (itemCollection == null)
				{
					itemCollection = new ReadOnlyCollection<object>(new List<object>());
				}
				return itemCollection;
			}
		}

		/// <summary>
		/// An action to be performed when an item is selected.
		/// </summary>
		internal Action<object> OnSelect { get; set; }

		/// <summary>
		/// Gets or sets the selected item.
		/// </summary>
		internal object SelectedItem
		{
			get { return selected; }
			set
			{
				selected = value;
				var compareItem = CompareExpression;
				if (compareItem != null)
				{
					// When a comparer is set, the assigned value is swapped for the first matching
					// list item, and the assigned value is passed as the second argument. If
					// nothing matches, the selection becomes null.
					selected = Items.FirstOrDefault(item => compareItem(item, selected));
				}

				if (selected != null)
				{
					var indexOfSelected = Items.IndexOf(selected);
					// A non-null item not found in Items leaves the spinner position unchanged.
					if (indexOfSelected >= 0)
					{
						SetItemSelected(indexOfSelected);
					}

					SetTextValue(ConvertListItemToValue(selected));
				}
				else
				{
					SetTextValue(string.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the placeholder for the spinner.
		/// </summary>
		internal string Placeholder
		{
			get { return hintText; }
			set { hintText = value; }
		}

		/// <summary>
		/// Gets or sets a function comparing items to the selected item.
		/// </summary>
		internal Func<object, object, bool> CompareExpression { get; set; }

		/// <summary>
		/// Gets or sets a function converting list items to <see cref="String"/> values.
		/// </summary>
		internal Func<object, string> ItemToStringConverter { get; set; }

		/// <summary>
		/// Gets or sets a function converting list items to <see cref="String"/> values.
		/// </summary>
		internal Func<object, string> ItemToValueConverter { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SpinnerInputControl" /> class.
		/// </summary>
		/// <param name="context">The context.</param>
		public SpinnerInputControl(Context context)
			: base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpinnerInputControl" /> class.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="attrs">The attributes.</param>
		public SpinnerInputControl(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="SpinnerInputControl" /> class.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="attrs">The attributes.</param>
		/// <param name="defStyle">The definition style.</param>
		public SpinnerInputControl(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}
		internal SpinnerInputControl(Context context, IControlDataBinding bindingInformation)
			: this(context)
		{
			Binding = bindingInformation;
		}

		/// <summary>
		/// This constructor does not call Initialize, so no handlers are attached and no theme or
		/// default converter is applied.
		/// </summary>
		public SpinnerInputControl(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached only when disposing from managed code.
				ItemSelected -= Spinner_ItemSelected;
				FocusChange -= SpinnerInputControl_FocusChange;
				OnDispose?.ClearReferences();
				OnDispose = null;
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected void Initialize()
		{
			if (ItemToStringConverter == null)
			{
				ItemToStringConverter = it => it.ToStringSafe();
			}

			AttachEvents();
			ApplyTheme();
		}

		/// <summary>
		/// Converts an item from my list object to value.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Converted value</returns>
		protected string ConvertListItemToValue(object item)
		{
			if (item == null)
			{
				return string.Empty;
			}
			else if (ItemToStringConverter == null)
			{
				return item.ToStringSafe();
			}
			else
			{
				// Converter exceptions are logged and give an empty string instead of propagating.
				try
				{
					return ItemToStringConverter(item);
				}
				catch (Exception ex)
				{
					this.Log().Error(ex);
				}
			}

			return string.Empty;
		}


		#region Event handlers

		private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Adapter id 0 is skipped and id n maps to item n-1, so id 3 selects Items[2]. Ids
			// beyond the item count are ignored.
			if (e.Id > 0 && e.Id <= itemCollection.Count)
			{
				var item = itemCollection[(int)e.Id - 1];
				if (ItemToValueConverter != null)
				{
					// Value is set before SelectedItem, then Validate runs before Bind, and Bind
					// validates again before writing GetValue to the parameter.
					Value = ItemToValueConverter(item);
				}
				else
				{
					Value = item;
				}

				SelectedItem = item;
				OnSelect?.Invoke(SelectedItem);
				Validate();
				Bind();
			}
		}

		private void SpinnerInputControl_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
		}

		protected void OnItemSelected()
		{
			AddPlaceholderToSpinnerAdapter();
		}
		#endregion

		/// <summary>
		/// Sets the items.
		/// </summary>
		/// <param name="items">The items.</param>
		internal void SetItems(IEnumerable<object> items)
		{
			Contract.Requires(nameof(items), items);

			// The selection is cleared before the list is swapped, but Value keeps its old
			// content.
			if (SelectedItem != null)
			{
				SelectedItem = null;
			}
			itemCollection = new ReadOnlyCollection<object>(items.ToList());
			// The adapter is only rebuilt here, so Placeholder must be set before SetItems to
			// appear.
			OnItemSelected();
		}



		#region Private methods

		/// <summary>
		/// Attaches the events.
		/// </summary>
		private void AttachEvents()
		{
			ItemSelected += Spinner_ItemSelected;
			FocusChange += SpinnerInputControl_FocusChange;
		}

		/// <summary>
		/// Sets the adapter with the placeholder.
		/// </summary>
		private void AddPlaceholderToSpinnerAdapter()
		{
			// The adapter gets converted display strings, not the items, and a failing converter
			// shows an empty row.
			Adapter = new CustomSpinnerAdapter<object>(Context,
				Items.Select<object, object>(ConvertListItemToValue).ToList(), Placeholder);
		}

		/// <summary>
		/// Sets the item selected.
		/// </summary>
		/// <param name="index">The index.</param>
		private void SetItemSelected(int index)
		{
			// The adapter may hold one row more than Items, and then every item sits one row
			// lower, so with 4 items and 5 rows, item 2 is shown at row 3.
			if (Items.Count + 1 == Adapter.Count)
				index++;
			SetSelection(index);
		}

		/// <summary>
		/// Sets the string value.
		/// </summary>
		/// <param name="value">The value.</param>
		private void SetTextValue(string value)
		{
		}

		#region ApplyTheme
		public void ApplyTheme()
		{
			ApplyDefaultTheme();
		}
		#endregion

		private void ApplyDefaultTheme()
		{
			SetBackgroundColor(Color.White.Transparency(0.92f)); // super transparent white
			this.SetBorder(TH.CommonTheme_ControlBorderColor, (int)ControlDimensions.ControlBorderWidth, ControlDimensions.ControlBorderCornerRadius);
		}
		#endregion


		#region IInputControl
		/// <summary>
		/// Gets or sets a value indicating whether this instance is required.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is required; otherwise, <c>false</c>.</value>
		public bool IsRequired { get; set; }
		/// <summary>
		/// Gets or sets the type of the data.
		/// </summary>
		/// <value>
		/// The type of the data.
		/// </value>
		public string DataType { get; set; }
		/// <summary>
		/// Gets or sets the parameter binding.
		/// </summary>
		/// <value>
		/// The parameter binding.
		/// </value>
		public WSInputParameter ParameterBinding
		{
			get { return parameterBinding; }
			set
			{
				parameterBinding = value;
				// DataType is lowercased with the date-only suffix removed, and a null or empty
				// data type gives an empty string.
				DataType = parameterBinding.DataType.IfNullOrEmpty(string.Empty).ToLower().
					Replace(LK.Text_DateFormat_DateOnly_Suffix, string.Empty);
			}
		}
		/// <summary>
		/// Binds the value to parameter binding.
		/// </summary>
		public void Bind()
		{
			if (ParameterBinding != null)
			{
				bool b = Validate();
				// The parameter value is written whether or not validation passes.
				ParameterBinding.Value = GetValue();
			}
		}

		/// <summary>
		/// Runs the validation of this control.
		/// </summary>
		/// <returns>true if control is valid</returns>
		private bool ValidateControl()
		{
			return ValidationAPI.ValidateControl(this);
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <returns>true if control is validated with success</returns>
		public bool Validate()
		{
			var valid = ValidateControl();
			ApplyErrorValidationTheme(valid);
			return valid;
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		/// <returns>true if validated with success</returns>
		public bool Validate(out string errorMessage)
		{
			// errorMessage is always empty, because the error is shown on the row text view
			// instead.
			errorMessage = string.Empty;
			return Validate();
		}

		/// <summary>
		/// Gets value in this instance.
		/// </summary>
		/// <returns></returns>
		public object GetValue()
		{
			// With no selected item, the last stored Value is returned unchanged, which is null
			// after Reset.
			if (SelectedItem != null)
			{
				if (ItemToValueConverter != null)
				{
					Value = ItemToValueConverter(SelectedItem);
				}
				else
				{
					Value = SelectedItem;
				}
			}
			return Value;
		}

		/// <summary>
		/// Resets the control's value.
		/// </summary>
		public void Reset()
		{
			ResetValue();
		}
		#region Private methods

		/// <summary>
		/// Applies the error validation theme.
		/// </summary>
		/// <param name="valid">if set to <c>true</c> [valid].</param>
		private void ApplyErrorValidationTheme(bool valid)
		{
			// The error is set on the main thread, and the text view may be missing or disposed by
			// then.
			Device.Infrastructure.BeginInvokeOnMainThread(() =>
			{
				var textView = FindViewById<TextView>(Resource.Id.spinnerrow_text);
				if (!textView.IsNullOrDisposed())
				{
					textView.Error = valid ? null : EM.Text_SpinnerInputControl_EmptySpinnerSelection;
				}
			});
		}
		/// <summary>
		/// Resets the value.
		/// </summary>
		private void ResetValue()
		{
			SelectedItem = null;
			Value = null;
		}
		#endregion
		#endregion


		#region IDataBinding
		/// <summary>
		/// Gets or sets the binding information.
		/// </summary>
		/// <value>
		/// The binding information.
		/// </value>
		public IControlDataBinding Binding { get; set; }
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		public object Value { get; set; }
		#endregion
	}
}
