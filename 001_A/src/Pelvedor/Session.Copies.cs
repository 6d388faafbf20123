namespace Pelvedor {
	using DataModel;

	// The names that the copies of the framework in A/ give to Session's members (through YXL.D).
	sealed partial class Session {
		internal AMUser D { get { return User; } set { User = value; } }

		internal CoffeeEncryption R { get { return CurrentCrypto; } set { CurrentCrypto = value; } }

		internal CoffeeEncryption C { get { return DesignerCrypto; } }
		}
	}
