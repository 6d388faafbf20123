using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using IMenui = Android.Views.IMenuItem;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Environment = Android.OS.Environment;

namespace A{
	internal interface EWB
	{
		bool T();
		Dictionary<String, Object> U(ApplicationItem context);
		bool X();
		/// <summary>
		/// Each V overload takes a fallback value. The longer forms add context and then scope.
		/// </summary>
		Object V(String key, Object defaultValue);
		Object V(String key, Object defaultValue, ApplicationItem context);
		Object V(String key, Object defaultValue, ApplicationItem context, CoffeeEncryption scope);
		ApplicationUser J();
		ApplicationUser J(Guid userId);
		Dictionary<String, Pelvedor.DataModel.AMUserSetting> I();
		void W();
		void R();
		void FC();
		/// <summary>
		/// CC mirrors V: a key, then optional context, then scope, in the same order.
		/// </summary>
		void CC(String key, Object value);
		void CC(String key, Object value, ApplicationItem context);
		void CC(String key, Object value, ApplicationItem context, CoffeeEncryption scope);
		void BC(ApplicationUser user);
	}
}
