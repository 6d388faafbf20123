using Android.Content;
using System;
using System.Threading.Tasks;
using Java.Lang;
using Newtonsoft.Json;
using Pelvedor;
using Newtonsoft.Json.Linq;
using Android.Graphics;

namespace A
{
	internal interface WCT
	{
		bool O {
			get;
			set;
		}
		string Q {
			get;
			set;
		}
		/// <summary>
		/// The ApplicationInfo argument is optional and defaults to null.
		/// </summary>
		Task X(ApplicationInfo H = null);
		/// <summary>
		/// X defaults to FCT.H.
		/// </summary>
		Guid G(string H, DateTime T, string O, Pelvedor.ArgumentStore Q, FCT X = FCT.H);
		Guid G(Guid H, string T, DateTime O, string Q, Pelvedor.ArgumentStore X, FCT G = FCT.H);
		void U(Guid H);
		void Y(string H);
		void C(Type H);
		/// <summary>
		/// The generic form requires ICommandMethodLibrary; C(Type) has no such compile-time check.
		/// </summary>
		void C<H>() where H : ICommandMethodLibrary;
		bool V(Guid H);
		Task<bool> J(Guid H);
		bool R(Guid H);
		Task<bool> N(Guid H);
		bool Z();
		Task<bool> I();
		bool W();
		Task<bool> D();
	}
}
