/*
 * Resolves a URI string to method info and runs it through the inherited wrapped execution,
 * reporting success through an out flag.
 */
using System;
using Android.Net;

namespace A
{
	internal sealed class CTH : KGH
	{
		public CTH(string uri, Type type) : base(uri, type)
		{
		}

		internal object R(string strUri, out bool result)
		{
			QVH.I(ZCM.D(150247), strUri);
			try
			{
				DGH methodInfo = GetMethodInfo(strUri);
				object ret = null;
				result = ExecOrSendReqWrapped(methodInfo, out ret);
				return ret;
			}
			catch (Exception ex)
			{
				OnCatchGeneric(strUri, ex);
			}

			// Reached only after an exception, so callers get null with a false flag.
			result = false;
			return null;
		}
	}
}
