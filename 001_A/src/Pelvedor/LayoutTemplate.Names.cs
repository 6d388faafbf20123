using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// The names that the copies in A/ give to members of the layout template (their screens' BaseLayoutTemplate),
	/// each the member it stands for.
	/// </summary>
	partial class LayoutTemplate
	{
		/// <summary>FindProxy under the name of the copies that look up strings with KOZ.Z (CheckoutManual, CHOManualConfirmationTemplate.2, A.9; twin Widgets/CHOManualController).</summary>
		internal TProxy OC<TProxy>(string proxyName) where TProxy : ControlProxy
		{
			return FindProxy<TProxy>(proxyName);
		}

		/// <summary>FindProxy under the name of the copies that look up strings with GPO.O (JHO; twin Widgets/CHOManualConfirmationController).</summary>
		internal TProxy VE<TProxy>(string proxyName) where TProxy : ControlProxy
		{
			return FindProxy<TProxy>(proxyName);
		}
		/// <summary>FindProxy under the name of UBJ and CheckoutManualTemplate (PN screens).</summary>
		internal TProxy WJ<TProxy>(string proxyName) where TProxy : ControlProxy
		{
			return FindProxy<TProxy>(proxyName);
		}

		/// <summary>FindProxy under the name of ManualInternalCheckout.</summary>
		internal TProxy GetControlProxy<TProxy>(string proxyName) where TProxy : ControlProxy
		{
			return FindProxy<TProxy>(proxyName);
		}

		/// <summary>FindControl under the name of UBJ and UserProfileWidget.</summary>
		internal T ZJ<T>(string name)
		{
			return FindControl<T>(name);
		}

		/// <summary>FindControl under the name of FZU.</summary>
		internal T GU<T>(string name)
		{
			return FindControl<T>(name);
		}

		/// <summary>FindControl under the name of XEN (OO screens; BML's QL). The static QL (LoadDefinition) is not written.</summary>
		internal T QL<T>(string name)
		{
			return FindControl<T>(name);
		}

		/// <summary>FindControl under the name of A/SwitchCell (twin: SettingsRowSwitch).</summary>
		internal T GC<T>(string name)
		{
			return FindControl<T>(name);
		}

		/// <summary>FindControl under the name of CCRegistrationController.</summary>
		internal T GetWidget<T>(string name)
		{
			return FindControl<T>(name);
		}

		/// <summary>FindControl under the name of CCRegistrationControllerTemplate (its ids are the names of Controls).</summary>
		internal T FindControlById<T>(string name)
		{
			return FindControl<T>(name);
		}

		/// <summary>FindControl under the name of Droid/UserLoginFragment (twin: Widgets/Login/UserLoginController.Android).</summary>
		internal T FindView<T>(string name)
		{
			return FindControl<T>(name);
		}
	}
}

