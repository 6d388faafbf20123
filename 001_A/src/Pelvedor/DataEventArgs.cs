using System;

namespace Pelvedor
{
	/// <summary>
	/// Event arguments that carry one value of type T.
	/// </summary>
	internal class DataEventArgs<T> : EventArgs
	{
		internal DataEventArgs(T data)
		{
			Data = data;
		}

		internal T Data { get; private set; }
	}
}
