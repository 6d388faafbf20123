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
	}
}
