/*
 * Declares GTT, with an EnableDependencyInjection switch and Type-based members that take optional
 * object arguments. Generic forms mirror them, such as Z<H>() beside Z(Type). R<H, T> requires T
 * to derive from or implement H.
 */
using System;
using System.Collections.Generic;
using Pelvedor.IoC;

namespace A
{
	internal interface GTT
	{
		bool EnableDependencyInjection {
			get;
			set;
		}
		/// <summary>
		/// U takes params, so callers may pass any number of types, including none.
		/// </summary>
		bool U(params Type[] H);
		bool Y(Type H);
		bool Y(Type H, object T);
		bool C(Type H);
		bool C(Type H, object T);
		void V();
		void V(IEnumerable<Type> H);
		void J(Type H, object T, object O);
		void J(Type H, object T, object O, object Q);
		void J<H>(H _, object T);
		/// <summary>
		/// Q is an Pelvedor.IoC RegistrationType; X and G are extra options.
		/// </summary>
		void R(Type H, Type T, object O, RegistrationType Q, bool X, object G);
		void R<H, T>(object _, RegistrationType O) where T : H;
		void R<H, T>(object _, RegistrationType O, bool Q) where T : H;
		void N(Type H);
		void N(Type H, object T);
		object Z(Type H);
		object Z(Type H, object T);
		IEnumerable<object> I(params Type[] H);
		H Z<H>();
		H Z<H>(object _);
	}
}
