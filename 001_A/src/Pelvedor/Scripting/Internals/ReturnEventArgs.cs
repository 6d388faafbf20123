namespace Pelvedor.Scripting.Internals
{
	/// <summary>
	/// The completion of a return statement: the statements after it in its function are skipped
	/// and Result is the function's value.
	/// </summary>
	internal sealed class ReturnEventArgs : ResultEventArgs
	{
		public ReturnEventArgs(object result)
			: base(result)
		{
		}
	}
}
