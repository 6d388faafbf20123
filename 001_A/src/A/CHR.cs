/*
 * Declares a contract whose O overloads return a Guid, the second taking a caller-supplied id, and
 * both default the repeat interval to LocalNotificationRepeatInterval.None. U accepts a library
 * either as a Type or as a generic argument constrained to ICommandMethodLibrary. The boolean
 * checks come in synchronous and Task-returning forms: X and N, V and J, W and H, KE and EE.
 */
using System;
using System.Threading.Tasks;
using Pelvedor;

namespace A {
	internal interface CHR {
	bool Z {
	get; set;
	}string G {
	get; set;
	}Task D(ApplicationInfo application=null);Guid O(string text, DateTime date, string data, Pelvedor.ArgumentStore info, Pelvedor.Services.LocalNotificationRepeatInterval mode=Pelvedor.Services.LocalNotificationRepeatInterval.None);Guid O(Guid id, string text, DateTime date, string data, Pelvedor.ArgumentStore info, Pelvedor.Services.LocalNotificationRepeatInterval mode=Pelvedor.Services.LocalNotificationRepeatInterval.None);void C(Guid id);void I(string name);void U(Type type);void U<TLibrary>() where TLibrary:ICommandMethodLibrary;bool X(Guid id);Task<bool> N(Guid id);bool V(Guid id);Task<bool> J(Guid id);bool W();Task<bool> H();bool KE();Task<bool> EE();
	}
}
