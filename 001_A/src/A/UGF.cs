/*
 * Generic contract with five events carrying DataEventArgs<T>, a settable function that maps a T
 * to an Android View, and a read-only AnimationId. Its methods give every parameter a default
 * value.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Pelvedor.Components.Animation.Transition;

namespace A
{
	interface UGF<T>
	{
		event System.EventHandler<Pelvedor.DataEventArgs<T>> D;
		event System.EventHandler<Pelvedor.DataEventArgs<T>> G;
		event System.EventHandler<Pelvedor.DataEventArgs<T>> Y;
		event System.EventHandler<Pelvedor.DataEventArgs<T>> I;
		event System.EventHandler<Pelvedor.DataEventArgs<T>> J;

		/// <summary>
		/// The delegate takes a T and returns an Android View, and it may be replaced at any time
		/// through its setter.
		/// </summary>
		Func<T, Android.Views.View> AnimationViewDelegate { get; set; }
		
		string AnimationId { get; }

		/// <summary>
		/// Every parameter has a default, so DT() is a valid call, and p0 then becomes default(T),
		/// which is null for reference types.
		/// </summary>
		void DT(T p0 = default(T), string C = null);
		void GT(T p0 = default(T), string C = null);
		void FT(T p0 = default(T), T C = default(T));
		void FT(string p0, T C = default(T), T D = default(T));
	}
}
