using System;

namespace A
{
	internal sealed class MZL : Pelvedor.CommandHandler
	{
		public MZL(string name, Type type)
			: base(name, type)
		{
			;
		}

		/// <summary>
		/// Exceptions are reported through HandleError and reported as not found, so callers only need to
		/// check found.
		/// </summary>
		internal object V(string key, out bool found)
		{
			Pelvedor.Guard.NotNullOrEmpty(OJK.N(117457), key);

			try
			{
				Pelvedor.CommandHandler.Command entry = this.ConvertToCommand(key);
				object value = null;
				found = this.InvokeCommand(entry, out value);
				return value;
			}
			catch (Exception error)
			{
				this.HandleError(key, error);
			}

			found = false;
			return null;
		}
	}
}
