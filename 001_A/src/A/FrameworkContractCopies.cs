/*
 * Declares internal contracts with no bodies: interfaces, delegates, enums and one struct, linking
 * Android view types, ADO.NET DataSet and DataTable results, LINQ to XML elements and types from
 * the Pelvedor namespace. Any implementer must match these signatures exactly. Several generic
 * delegates take a Pelvedor.ICacheRequest<H> alongside raw bytes, a file path or a fallback value,
 * so each describes one step that cache code can supply per request. No call order between these
 * steps is fixed here.
 */
using Android.Views;
using Android.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;

namespace A
{
	internal interface FHH
	{
		int D
		{
			get;
		}

		int CurrentIndex
		{
			get;
			set;
		}

		/// <summary>
		/// T is the only member here whose parameters both have defaults, H to null and U to -1, so
		/// callers may invoke it with no arguments at all.
		/// </summary>
		ViewGroup T(ViewGroup H = null, int U = -1);

		ViewGroup J(int H);

		ViewGroup Z(int H);

		List<ViewGroup> R(int H);
	}

	internal interface FKH<H>
	{
		void VJU(H item);
	}

	/// <summary>
	/// Carries a typed result, a byte array and an Exception in one call, so a single callback can
	/// report either outcome. The signature does not say which arguments are null in each case.
	/// </summary>
	internal delegate void FSH<H>(H result, byte[] output, Exception ex);

	/// <summary>
	/// MU, UU, IU and ZU are overload families in which longer forms add an ApplicationInfo, a
	/// string, a TimeSpan, an Action or a bool to a shorter form.
	/// </summary>
	internal interface GOU
	{
		Dictionary<string, Pelvedor.ApplicationInfo> WH
		{
			get;
		}

		Pelvedor.ApplicationInfo SH
		{
			get;
		}

		Pelvedor.ApplicationItem QH
		{
			get;
		}

		/// <summary>
		/// Both this and NextUpdateCheckInterval are writable, so callers can move the next check
		/// time or change the spacing between checks.
		/// </summary>
		DateTime NextUpdateCheck
		{
			get;
			set;
		}

		TimeSpan NextUpdateCheckInterval
		{
			get;
			set;
		}

		event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> J;

		event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> Z;

		bool BH(string H);

		void MU(Pelvedor.Services.ApplicationCacheType H);

		void MU(Pelvedor.Services.ApplicationCacheType H, TimeSpan U);

		void MU(Pelvedor.ApplicationInfo H, Pelvedor.Services.ApplicationCacheType U);

		void MU(Pelvedor.ApplicationInfo H, Pelvedor.Services.ApplicationCacheType U, TimeSpan I);

		void MU(string H, Pelvedor.Services.ApplicationCacheType U);

		void MU(string H, Pelvedor.Services.ApplicationCacheType U, TimeSpan I);

		void HU(string H);

		long UU(Pelvedor.Services.ApplicationCacheType H);

		long UU(Pelvedor.Services.ApplicationCacheType H, Pelvedor.ApplicationInfo U);

		string PU(Pelvedor.ApplicationInfo H, Pelvedor.Services.ApplicationCacheType U);

		void IU();

		void IU(bool H);

		void IU(Action H);

		void IU(Action H, bool U);

		void OU(DataSet H, Pelvedor.ApplicationInfo U, out Pelvedor.ApplicationInfo I, Pelvedor.ProgressCallback O);

		void EU();

		bool FU(string H);

		void CU(Pelvedor.ApplicationInfo H);

		/// <summary>
		/// Takes a callback typed on this same interface, so an implementation can pass a GOU
		/// instance to the caller's code.
		/// </summary>
		void DU(Action<GOU> H);

		void TU();

		void JU(Pelvedor.ApplicationInfo H);

		void ZU(Pelvedor.ApplicationItem H);

		void ZU(Pelvedor.ApplicationItem H, bool U);
	}

	/// <summary>
	/// Has no parameters, so handlers of events built on it, such as BWH, receive no sender or
	/// event data.
	/// </summary>
	internal delegate void IAU();

	/// <summary>
	/// Members have no explicit values, so they number 0 through 4 in declaration order. Reordering
	/// them changes any stored or compared integers, and the same holds for QPU, RBU, TAU and THU.
	/// </summary>
	internal enum ILU
	{
		H,
		U,
		I,
		O,
		C
	}

	internal interface IOH
	{
		LinearLayout H
		{
			get;
		}

		EditText U
		{
			get;
		}

		Button I
		{
			get;
		}

		/// <summary>
		/// Has the sender and TextChangedEventArgs shape of an Android text-changed handler, so it
		/// can be attached directly to the TextChanged event of an EditText such as U.
		/// </summary>
		void O(object H, Android.Text.TextChangedEventArgs U);

		void C();
	}

	internal interface JQH
	{
		void D(string H);

		bool T(Guid H, DataSet U);

		void J(Guid H, DataSet U);

		void Z(Guid H, DataSet U);

		DataSet R(Guid H, Guid U, Guid I, DataTable O);

		event TransferProgressDelegate G;

		event Pelvedor.ProgressCallback V;

		void N(decimal H, decimal U);

		DataSet Y();

		DataSet X();

		DataSet W(Guid H);

		DataSet Q(Guid H);

		void MH(double H, double U);

		DataSet NotificationGetCategories();

		DataSet HH();

		DataSet UH(DataTable H);

		DataSet PH(ulong H);

		DataSet IH();

		DataSet OH(Guid H, string U, string I, string O, string C);

		DataSet OH(Guid H, string U, string I, string O, string C, string D, string T);

		DataSet EH(Guid H, string U, string I);

		DataSet FH(Guid H);

		DataSet CH(Guid H, string U, Guid I);

		DataSet DH(Guid H, string U, string I, string O);

		DataSet TH(Guid H, string U);

		DataSet JH(Guid H, string U, string I, string O);

		DataSet ZH(string H, Guid U);

		DataSet GetRegisteredUsers(Guid applicationId);

		DataSet GetUserInfo(Guid? customerId, Guid? customerAccountId);

		DataSet GetUserAccountInfo(Guid applicationId, Guid applicationUserId);

		DataSet UpdateAuthorizationLevel(Guid targetApplicationUserId, int authorizationLevel);

		DataSet UpdateAccount(Guid customerApplicationUserId, int value);

		/// <summary>
		/// Either validity bound may be passed as null because both are nullable DateTimeOffset
		/// values. No range for usageType or usageCount is stated here.
		/// </summary>
		DataSet CreateCampaign(Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount);

		/// <summary>
		/// Like GetChats, GetChatMessages and GetPushMessages, this takes an unsigned modified
		/// value, which cannot carry a negative sentinel.
		/// </summary>
		DataSet GetCampaigns(Guid applicationItemId, ulong modified);

		DataSet RedeemCampaign(Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId);

		DataSet GetAccountHistory(Guid customerApplicationUserId);

		DataSet RH(Guid H, string U, int I);

		DataSet GetChats(Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified);

		DataSet GetChatMessages(Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);

		DataSet SendChatMessage(Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);

		DataSet SendPushMessage(Guid applicationId, string message, DateTimeOffset? sendDate);

		DataSet SendPushMessage(Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate);

		DataSet GetPushMessages(Guid applicationId, Guid applicationUserId, ulong modified);

		DataSet DeletePushMessage(Guid applicationId, Guid pushMessageId);

		DataSet GH(Guid H);
	}

	/// <summary>
	/// Reports its outcome only by invoking onCompleted with a value and an Exception, not through
	/// a return value.
	/// </summary>
	internal delegate void KSH<H>(Action<H, Exception> onCompleted);

	internal interface KSU
	{
		bool R();

		Dictionary<string, object> G(Pelvedor.ApplicationItem H);

		bool V();

		object N(string H, object U);

		object N(string H, object U, Pelvedor.ApplicationItem I);

		/// <summary>
		/// N and HH have matching overload ladders that add an ApplicationItem and then a
		/// CoffeeEncryption. N returns object, so callers must cast what they read back.
		/// </summary>
		object N(string H, object U, Pelvedor.ApplicationItem I, CoffeeEncryption O);

		Pelvedor.DataModel.ApplicationUser Y();

		Pelvedor.DataModel.ApplicationUser Y(Guid H);

		Dictionary<string, Pelvedor.DataModel.AMUserSetting> X();

		void W();

		void Q();

		void MH();

		void HH(string H, object U);

		void HH(string H, object U, Pelvedor.ApplicationItem I);

		void HH(string H, object U, Pelvedor.ApplicationItem I, CoffeeEncryption O);

		void UH(Pelvedor.DataModel.ApplicationUser H);
	}

	/// <summary>
	/// The signature accepts any object, so nothing guarantees that the input can be converted to
	/// H.
	/// </summary>
	internal delegate H KWH<H>(object input);

	internal interface LLU<H>
	{
		H T(H value);

		H J(H value);

		H Z
		{
			get;
			set;
		}

		int R
		{
			get;
		}

		int G
		{
			get;
		}

		void V();
	}

	internal interface MLU<H>
	{
		Pelvedor.ICacheRequest<H> PZU
		{
			get;
			set;
		}
	}

	internal interface MRH
	{
		void FDU(Pelvedor.ApplicationItem H, Pelvedor.PropertyBag U);
	}

	internal interface PUP
	{
		string H
		{
			get;
		}
	}

	internal enum QPU
	{
		H,
		U,
		I
	}

	/// <summary>
	/// Receives a fallback of the result type U together with the request, so it has a U value to
	/// return even when it produces nothing else.
	/// </summary>
	internal delegate U QWH<H, U>(U fallback, Pelvedor.ICacheRequest<H> request);

	internal enum RBU
	{
		H,
		U,
		I,
		O,
		C,
		D,
		T,
		J
	}

	internal interface ROP
	{
		string H
		{
			get;
			set;
		}

		int U
		{
			get;
			set;
		}

		string I
		{
			get;
			set;
		}

		DateTime O
		{
			get;
			set;
		}

		string C
		{
			get;
			set;
		}

		string D
		{
			get;
			set;
		}

		ROP T(XElement H);
	}

	internal delegate U SWH<H, U>(string filepath, Pelvedor.ICacheRequest<H> request);

	internal enum TAU
	{
		H,
		U,
		I,
		O,
		C,
		D
	}

	internal interface TBU
	{
		void R(Pelvedor.Subscription H);

		void G(Pelvedor.Subscription H);

		bool V(Pelvedor.Subscription H);

		bool V(object H);

		void N();

		void Y();
	}

	internal enum THU
	{
		Header,
		Query,
		Template,
		Body,
		Local
	}

	internal interface VSU
	{
		void I(Pelvedor.PropertyBag H);

		void O();

		void C();

		void D();

		void T(string H);

		void J();
	}

	internal delegate byte[] WSH<H>(H input);

	/// <summary>
	/// Besides returning U, an implementation must assign compressed before it returns normally,
	/// because that parameter is declared out.
	/// </summary>
	internal delegate U WWH<H, U>(byte[] input, Pelvedor.ICacheRequest<H> request, out byte[] compressed);

	internal delegate U XWH<H, U>(byte[] input, Pelvedor.ICacheRequest<H> request);

	internal interface YEH
	{
		void JFU(View H, ViewGroup.LayoutParams U);

		void JFU(View H);

		void JFU(int H);

		Pelvedor.SlidingMenu ZFU();

		void RFU();

		void GFU();

		void VFU();

		void NFU();

		void YFU(bool H);
	}

	/// <summary>
	/// YIP is a struct with a List field, so copying it copies only the list reference. Two copies
	/// therefore share and change the same List.
	/// </summary>
	internal struct YIP
	{
		public string H;

		public List<Pelvedor.SettingsRow> U;
	}

	/// <summary>
	/// Implementers must also provide every member of Pelvedor.IAMUpdateable. KEU is a non-generic
	/// IList, so its items come back as object, as WEU does, and SEU takes such an object.
	/// </summary>
	internal interface ZHH: Pelvedor.IAMUpdateable
	{
		IList KEU
		{
			get;
		}

		object WEU
		{
			get;
		}

		Pelvedor.ApplicationItem SEU(object H);
	}

	/// <summary>
	/// Carries Pelvedor.Preserve with AllMembers set. H is constrained to Pelvedor.IPhoto, so OZU
	/// can only hold types that implement it.
	/// </summary>
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface ZWU<H> where H: Pelvedor.IPhoto
	{
		List<H> OZU
		{
			get;
		}

		void AR();

		event IAU BWH;

		event Pelvedor.DataSourceUpdateFailedEventHandler MSH;
	}
}
