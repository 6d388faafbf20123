/*
 * Exception whose Message returns the text given to its constructor, or a default invalid-resource
 * text.
 */
using System;

namespace Pelvedor
{
	class InvalidResourceException : Exception
	{
		string message;

		public InvalidResourceException() : this ("The resource object was invalid") { }

		public InvalidResourceException(string message)
		{
			this.message = message;
		}

		public override string Message {
			get { return message; }
		}
	}
}
