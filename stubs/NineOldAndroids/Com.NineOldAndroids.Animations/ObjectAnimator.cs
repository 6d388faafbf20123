// Stand-in for NineOldAndroids' Com.NineOldAndroids.Animations.ObjectAnimator: a ValueAnimator that sets a named
// property of its target to each animated value ("alpha" sets Alpha or calls SetAlpha, as NineOldAndroids finds the
// setter by name). Given one value, it animates from the property's current value.
using System;
using System.Reflection;
using Android.Runtime;

namespace Com.NineOldAndroids.Animations
{
	public sealed partial class ObjectAnimator : ValueAnimator
	{
		Java.Lang.Object target;
		float[] givenFloats;
		int[] givenInts;

		public ObjectAnimator()
		{
		}

		ObjectAnimator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string PropertyName { get; set; }

		public Java.Lang.Object Target
		{
			get { return target; }
		}

		public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
		{
			ObjectAnimator animator = new ObjectAnimator { target = target, PropertyName = propertyName };
			animator.SetFloatValues(values);
			return animator;
		}

		public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
		{
			ObjectAnimator animator = new ObjectAnimator { target = target, PropertyName = propertyName };
			animator.SetIntValues(values);
			return animator;
		}

		public override void SetTarget(Java.Lang.Object target)
		{
			this.target = target;
		}

		public override ObjectAnimator SetDuration(long duration)
		{
			base.SetDuration(duration);
			return this;
		}

		public override void SetFloatValues(params float[] values)
		{
			givenFloats = values;
			givenInts = null;
			base.SetFloatValues(values);
		}

		public override void SetIntValues(params int[] values)
		{
			givenInts = values;
			givenFloats = null;
			base.SetIntValues(values);
		}

		public override void Start()
		{
			if (target != null && PropertyName != null)
			{
				if (givenFloats != null && givenFloats.Length == 1)
					base.SetFloatValues(Convert.ToSingle(GetProperty()), givenFloats[0]);
				else if (givenInts != null && givenInts.Length == 1)
					base.SetIntValues(Convert.ToInt32(GetProperty()), givenInts[0]);
			}
			base.Start();
		}

		protected override void AnimateValue(float fraction)
		{
			base.AnimateValue(fraction);
			if (target != null && PropertyName != null && CurrentValue != null)
				SetProperty(CurrentValue);
		}

		string MemberName
		{
			get { return char.ToUpperInvariant(PropertyName[0]) + PropertyName.Substring(1); }
		}

		object GetProperty()
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(MemberName, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.CanRead)
				return property.GetValue(target);
			MethodInfo getter = type.GetMethod("Get" + MemberName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (getter == null)
				throw new InvalidOperationException("Property " + PropertyName + " of " + type.Name + " has no getter");
			return getter.Invoke(target, null);
		}

		void SetProperty(object value)
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(MemberName, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.CanWrite)
			{
				property.SetValue(target, Convert.ChangeType(value, property.PropertyType));
				return;
			}
			foreach (MethodInfo setter in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] parameters = setter.GetParameters();
				if (setter.Name == "Set" + MemberName && parameters.Length == 1 && (parameters[0].ParameterType == typeof(float) || parameters[0].ParameterType == typeof(int)))
				{
					setter.Invoke(target, new[] { Convert.ChangeType(value, parameters[0].ParameterType) });
					return;
				}
			}
			throw new InvalidOperationException("Property " + PropertyName + " of " + type.Name + " has no setter");
		}
	}
}
