using System.Xml.Serialization;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// The app's own script scope: the top of every script scope of the app. It holds "app", the
	/// app's script commands, "camera", and the variables that scripts and the app's web pages set
	/// for the whole app.
	/// </summary>
	public partial class ApplicationInfo
	{
		private Scope scriptScope;

		[XmlIgnore]
		internal Scope ScriptScope
		{
			get
			{
				if (scriptScope == null)
				{
					var scope = new Scope();
					scope.DefineVariable("app", new AppCommands());
					scope.DefineVariable("camera", new Camera());
					scriptScope = scope;
				}
				return scriptScope;
			}
		}
	}
}
