/*
 * Runs a command string received over HTTP through the base CommandHandler's conversion and
 * invocation, and returns the invoked result.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Java.Interop;
using Pelvedor;

namespace Pelvedor
{
	//	Handle commands comming via HTTP requests

	internal class WebCallCommandHandler : CommandHandler {

		public WebCallCommandHandler( string name, Type commandMethodAttributeType ) : base( name, commandMethodAttributeType ) {
		}

		/// <summary>
		/// A blank string throws before the try. Later errors go to HandleError and return null
		/// with success false.
		/// </summary>
		internal object HandleCommandWithResult(string commandString , out bool success){
			Arg.NotNullOrWhiteSpace("command", commandString);
			try {
				var command = this.ConvertToCommand(commandString);
				object res = null; 

				success = this.InvokeCommand(command, out res);
				return res;
			} catch (Exception e) {
				HandleError(commandString, e);
			}

			success = false;
			return  null;
		}
	}
}
