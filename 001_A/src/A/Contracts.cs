/*
 * Declares internal interfaces and enums only, with no behaviour of their own. The interfaces
 * cover several things: building DataSets from JSON, plain text or XML for a QJG source; entries
 * made from a name, time, value and handler and then addressed by Guid; command handlers that can
 * also receive an HttpListenerContext; and an Android text-input view. Every enum member has an
 * explicit integer value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace A
{
	internal interface EZK
	{
		/// <summary>
		/// Callers that leave out overwrite pass true.
		/// </summary>
		void T ( System.Data.DataSet dataSet, QJG source, bool overwrite = true );
		System.Data.DataSet G ( QJG source, Newtonsoft.Json.Linq.JToken token );
		System.Data.DataSet Q ( QJG source, string content );
		System.Data.DataSet O ( QJG source, System.Xml.Linq.XDocument document );
		void H ( QJG source );
		System.Data.DataSet V ( QJG source );
		System.Data.DataSet V ( QJG source, bool flag );
		DateTime Y ( QJG source );
		string D ( QJG source );
		bool C ( QJG source );
	}

	internal interface FRK
	{
		bool T { get; set; }
		string G { get; set; }
		/// <summary>
		/// kind defaults to URK.T, which is 0. The second overload takes the Guid from the caller,
		/// while this one returns a Guid.
		/// </summary>
		Guid Q ( string name, DateTime time, string value, GWK handler, URK kind = URK.T );
		Guid Q ( Guid id, string name, DateTime time, string value, GWK handler, URK kind = URK.T );
		void O ( Guid id );
		void H ( string name );
		void V ( Type libraryType );
		/// <summary>
		/// Generic form of V(Type). The constraint limits T to Pelvedor.ICommandMethodLibrary types
		/// at compile time, while V(Type) accepts any Type.
		/// </summary>
		void V<T> () where T : Pelvedor.ICommandMethodLibrary;
		/// <summary>
		/// Y/D, C/W, U/N and I/X each pair a bool method with a Task&lt;bool&gt; method that takes
		/// the same parameters.
		/// </summary>
		bool Y ( Guid id );
		Task<bool> D ( Guid id );
		bool C ( Guid id );
		Task<bool> W ( Guid id );
		bool U ();
		Task<bool> N ();
		bool I ();
		Task<bool> X ();
	}

	internal interface GLG
	{
		void T ( Pelvedor.CMSListContent content );
		void T ( string value );
		void T ( TIK item );
		void T ( TTK item );
		void T ( List<string> values );
		void T ( List<TIK> items );
		void G ( string value );
	}

	internal interface KNK<T>
	{
		BAG<T> OY { get; set; }
	}

	internal interface LXG<T>
	{
		void SS ( T p0 );
	}

	/// <summary>
	/// Adds overloads to XWK's string-command members that also take the HttpListenerContext, with
	/// the command given either as text or as a parsed JToken.
	/// </summary>
	internal interface MXK : XWK
	{
		bool T ( string command, System.Net.HttpListenerContext context );
		bool T ( Newtonsoft.Json.Linq.JToken command, System.Net.HttpListenerContext context );
	}

	internal interface SZG
	{
		void T ( string value );
		System.Data.DataSet G ( string first, string second, string third );
		System.Data.DataSet G ( Guid id, string value );
		System.Data.DataSet Q ( Guid id, ulong version, bool flag );
		System.Data.DataSet O ( ulong version );
		System.Data.DataSet H ( string value );
		System.Data.DataSet V ( string value, ulong version );
		System.Data.DataSet Y ( string value, ulong version );
		event TransferProgressDelegate D;
		event Pelvedor.ProgressCallback C;
	}

	internal interface THG
	{
		Android.Widget.LinearLayout T { get; }
		Android.Widget.EditText G { get; }
		Android.Widget.Button Q { get; }
		void O ( object sender, Android.Text.TextChangedEventArgs e );
		void H ();
	}

	internal interface UHK
	{
		Pelvedor.CMSListContent T { get; }
		event EventHandler<LVK> G;
		List<Pelvedor.CMSListContent> Q ( PRG item, Pelvedor.CMSListContent content );
		TTK O ( Guid id );
		List<SRG> H<T> ( EJG<T> p0 ) where T : Pelvedor.DataModel.AMObject;
		YRG V<T> ( EJG<T> p0 ) where T : Pelvedor.DataModel.AMObject;
		object Y ( string name, Pelvedor.CMSListContent content );
		bool D ( object value );
		ReadOnlyCollection<PRG> C ( TTK item );
		ReadOnlyCollection<PRG> C<T> ( EJG<T> p0 ) where T : Pelvedor.DataModel.AMObject;
		ReadOnlyCollection<PRG> W ( TTK item );
		ReadOnlyCollection<PRG> W<T> ( EJG<T> p0 ) where T : Pelvedor.DataModel.AMObject;
		void U ( TTK item );
		void N ( Pelvedor.CMSListContent content );
	}

	internal interface UWK
	{
		event EventHandler TY;
		bool GY { get; }
		void KY ();
	}

	internal interface VDG
	{
		void GM ( YJG source, TIK item );
	}

	internal interface VXG
	{
		void IO ( bool force = false );
		event OXG LS;
		event HXG MS;
		void SQ ();
		List<KXG> BS ();
	}

	/// <summary>
	/// UTG is applied with AllMembers = true, and T is limited to types that derive from or
	/// implement EEK.
	/// </summary>
	[UTG ( AllMembers = true )]
	internal interface WEK<T> where T : EEK
	{
		List<T> VY { get; }
		void IO ();
		event VFK CS;
		event LFK PS;
	}

	internal interface XWK
	{
		string Name { get; }
		Type CommandMethodAttributeType { get; }
		bool T ( string command );
		void G ( string command, Exception exception );
		void Q ( System.Reflection.Assembly assembly );
		void O ( Type type );
	}

	internal interface YVK
	{
		void T ( Pelvedor.Style style );
	}

	internal interface YWK
	{
		EAG Request { get; set; }
	}

	internal enum GOG
	{
		/// <summary>
		/// Zero is not a named member, so default(GOG), or any unset field of this type, holds a
		/// value outside T, G, Q and O.
		/// </summary>
		T = -1,
		G = 1,
		Q = 2,
		O = 3,
	}

	internal enum MFK
	{
		T = 0,
		G = 1,
		Q = 2,
	}

	internal enum RIK
	{
		T = 0,
		G = 1,
		Q = 2,
		O = 3,
	}

	internal enum SFK
	{
		T = 0,
		G = 1,
		Q = 2,
		O = 3,
	}

	internal enum SMK
	{
		T = 0,
		G = 1,
	}

	internal enum UFK
	{
		T = 0,
		G = 1,
	}

	internal enum URK
	{
		/// <summary>
		/// Being 0, this is both default(URK) and the default kind in FRK.Q.
		/// </summary>
		T = 0,
		G = 1,
		Q = 2,
		O = 3,
		H = 4,
		V = 5,
		Y = 6,
		D = 7,
	}

	internal enum WFK
	{
		T = 0,
		G = 1,
	}

	internal enum WRK
	{
		T = 0,
		G = 1,
		Q = 2,
	}

	internal enum YRK
	{
		T = 0,
		G = 1,
		Q = 2,
	}
}
