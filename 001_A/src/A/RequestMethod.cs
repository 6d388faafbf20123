using System.Net.Sockets;

namespace A {
	/// <summary>
	///     Enum for Http Method
	/// </summary>
	internal enum RequestMethod {
	    // Invalid state
		Invalid = 0,
		// HTTP GET
		Get = 1,
		// HTTP POST
		Post = 2,
		// HTTP PUT
		Put = 3,
        // HTTP DELETE
        Delete = 4,
		// HTTP OPTIONS
		Options = 5,
	}
}
