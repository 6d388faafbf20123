/*
 * Binders that push a value from a provider into an edit-text control proxy whenever the bound
 * object is evaluated: numeric minimum and maximum limits, the displayed value, text through a
 * supplied assignment delegate, and visibility. Each binder reads its value by passing the bound
 * object to provider and writes to target, both inherited from EbBinderBase. Depending on the
 * binder, undo repeats the same work, passes an undo flag along, or does nothing.
 */
namespace Pelvedor.EditText
{
	using System;
	using System.Collections.Generic;
	using global::Android.App;
	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Views;
	using global::Android.Widget;
	using global::Android.OS;
	using global::Android.Util;
	using Pelvedor.Scripting;
	using static Helpers;
	using System.Linq.Expressions;
	using global::Android.Net;
	using static global::Android.Resource;
	using global::Android.Text;

	//==============================================================================================
	internal sealed class EbMinMaxBinder : EbBinderBase
	{
		private IEbValueProvider valueProvider2;
		//==========================================================================================
		public EbMinMaxBinder(ControlProxy control, IEbValueProvider valueProvider, IEbValueProvider valueProvider2) : base(control, valueProvider)
		{
			this.valueProvider2 = valueProvider2;
		}
		//==========================================================================================
		public EbMinMaxBinder(ControlProxy control, IEbValueProvider valueProvider) : base(control, valueProvider)
		{
		}
		//==========================================================================================
		public override void DoUndo(object obj)
		{
		}
		//==========================================================================================
		public override void DoEvaluate(object obj)
		{
			var edit = target.View as ExtendedEditText;
			// Limits apply only to numeric ExtendedEditText controls; any other view is ignored.
			if (edit != null && edit.ControlType == ExtendedEditText.CONTROL_TYPE.Numeric)
			{
				var num = provider.GetValue(obj).AsDouble();
				// The two-argument constructor leaves valueProvider2 unset, so a binder built that
				// way has no second bound and keeps the old limits.
				var num2 = valueProvider2?.GetValue(obj).AsDouble();
				// Both bounds must convert to numbers; if either is missing or non-numeric, the
				// limits stay unchanged.
				if (num.HasValue && num2.HasValue)
				{
					edit.SetMinMax(num.Value, num2.Value);
				}
			}
		}
	}

	//==============================================================================================
	internal sealed class EbValueBinder : EbBinderBase
	{
		//==========================================================================================
		public EbValueBinder(ControlProxy control, IEbValueProvider value) : base(control, value)
		{
		}
		//==========================================================================================
		public override void DoEvaluate(object obj)
		{
			// Hidden controls are skipped, so a control shown later keeps its old value until the
			// next evaluation.
			if (target.Visible)
			{
				Adjust(obj, false);
			}
		}
		//==========================================================================================
		public override void DoUndo(object obj)
		{
			// Undo writes the provider's current value exactly as evaluation does.
			if (target.Visible)
			{
				Adjust(obj, true);
			}
		}
		//==========================================================================================
		public void Adjust(object obj, bool undo)
		{
			var control = target;
			if (control == null)
			{
				return;
			}

			var value = provider.GetValue(obj);
			var list = value as System.Collections.IList;
			// A list shows only its first element, and an empty list shows an empty string; for
			// example, [3, 7] displays "3".
			if (list != null)
			{
				value = list.Count > 0 ? list[0] : string.Empty;
			}

			// A null value or a null first element clears the control's text instead of writing
			// null.
			control.Value = value?.ToString() ?? string.Empty;
		}
	}

	//==============================================================================================
	internal sealed class EbTextAssignmentBinder : EbBinderBase
	{
		private Action<ControlProxy, object, bool> assignFunction;
		//==========================================================================================
		public EbTextAssignmentBinder(ControlProxy control, IEbValueProvider value, Action<ControlProxy, object, bool> assignFunction) : base(control, value)
		{
			// Required up front because evaluate and undo both call it unconditionally with the
			// control, the raw provider value and the undo flag.
			AssertHelpers.NotNull(assignFunction);
			this.assignFunction = assignFunction;
		}
		//==========================================================================================
		public override void DoEvaluate(object obj)
		{
			this.assignFunction(target, provider.GetValue(obj), false);
		}
		//==========================================================================================
		public override void DoUndo(object obj)
		{
			this.assignFunction(target, provider.GetValue(obj), true);
		}
	}

	//==============================================================================================
	internal sealed class EbVisibilityBinder : EbBinderBase
	{
		//==========================================================================================
		public EbVisibilityBinder(ControlProxy control, IEbValueProvider value) : base(control, value)
		{
		}
		//==========================================================================================
		public override void DoEvaluate(object obj)
		{
			Adjust(obj);
		}
		//==========================================================================================
		public override void DoUndo(object obj)
		{
			Adjust(obj);
		}
		//==========================================================================================
		public void Adjust(object obj)
		{
			// Evaluate and undo both set visibility from the provider's boolean value, so undo
			// does not restore an earlier state.
			target.Visible = provider.GetValue(obj).AsBoolean();
		}
	}
}
