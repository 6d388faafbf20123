using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Members of the application item under the names that other versions of screens give them, each
	/// the member it stands for (the twin file where the same code uses the real name is named).
	/// </summary>
	internal partial class ApplicationItem
	{
		/// <summary>Style under the name of DetailFragment, InternalChargingCreditsClaimFragment, Pelvedor.sc.Widgets (twin of DetailFragment's buttons: Controller.Screen).</summary>
		internal Style Design
		{
			get { return Style; }
		}

		/// <summary>Style under the name of A/ScreenController (twin: Controller.Screen's buttons).</summary>
		internal Style App
		{
			get { return Style; }
		}

		/// <summary>Style under the name of RewardFragment, RedemptionFragment, PolymorphicDataItems.</summary>
		internal Style ApplicationValue
		{
			get { return Style; }
		}

		/// <summary>Style under the name of CFacebookViewController.</summary>
		internal Style BaseStyle
		{
			get { return Style; }
		}

		/// <summary>Style under the name of FCA.UI (a copy of LNF, whose R it is).</summary>
		internal Style O
		{
			get { return Style; }
		}

		/// <summary>Style under the name of Widgets/Views/DataListView (twin of its CIE.V calls: Pelvedor.sc.Widgets' DrawableCache.Get with Design).</summary>
		internal Style OP
		{
			get { return Style; }
		}

		/// <summary>ParentID as Droid/BusinessUtils spells it.</summary>
		internal Guid? ParentId
		{
			get { return ParentID; }
		}

		/// <summary>AddProperty under the name of Widgets/Spotify/SpotifyController and Google_/GooglePlusController (twins: Widgets/Spotify/AlbumListController, GooglePlus/GooglePlusListController).</summary>
		internal ApplicationItem SetPropertyValue(string key, object value)
		{
			return this.AddProperty(key, value);
		}

		/// <summary>CreateChild under the name of LoginActivity.2, CreateApplicationActivity, A/Messages.</summary>
		internal ApplicationItem CreateApplicationItem(string caption, Type controllerType, params KeyValuePair<string, string>[] customProperties)
		{
			return CreateChild(caption, controllerType, customProperties);
		}

		/// <summary>CreateChild under the name of Droid/UserLoginFragment and UserInformationActivity (the forms with a bool are not written).</summary>
		internal ApplicationItem CreateChildItem(string caption, Type controllerType, params KeyValuePair<string, string>[] customProperties)
		{
			return CreateChild(caption, controllerType, customProperties);
		}

		/// <summary>GetArgument under the name of RewardFragment and RedemptionFragment.</summary>
		internal T ExtraValue<T>(string key, T defaultValue = default(T))
		{
			return this.GetArgument(key, defaultValue);
		}
	}
}
