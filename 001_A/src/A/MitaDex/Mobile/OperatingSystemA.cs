/*
 * Abstract Singleton base for IOperatingSystem, extended by OperatingSystemService.
 */
using Valvonix.Signature;
using A.MitaDex.Mobile;
using Pelvedor;
using Pelvedor.IoC;


namespace A.MitaDex.Mobile
{
	public abstract class OperatingSystemA : Singleton, IOperatingSystem
	{
		public OperatingSystemA ()
		{
		}
	}
}
