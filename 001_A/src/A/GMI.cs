using System;

namespace A
{
	/// <summary>
	/// The logger under the name that A/WBI (a copy of Pelvedor.DataModel.AMWebservice), the copy of the
	/// ControllerFactory in text-classification--ZZI and their neighbours give it. The copies log at the
	/// same places as the framework, so each name stands for one level: IJ is Info ("Got unauthorized
	/// response, but no 401 http status", "Read input definition from file"), BJ is Debug ("Failed to
	/// execute the request", "Already processed the input parameters") and, with a category first,
	/// CategoryDebug, Q is Warning ("Current application not set", "Could not find input parameter") and
	/// O is Error ("Could not create controller for widget"). Each call writes through
	/// <see cref="Logger"/> and hands back the one GMI that stands for it.
	/// </summary>
	internal sealed class GMI
	{
		private static readonly GMI written = new GMI();

		private GMI()
		{
		}

		internal static GMI IJ(string format, params object[] args)
		{
			Logger.Info(format, args);
			return written;
		}

		internal static GMI BJ(string format, params object[] args)
		{
			Logger.Debug(format, args);
			return written;
		}

		internal static GMI BJ(Exception exception)
		{
			Logger.Debug(exception);
			return written;
		}

		internal static GMI BJ(string category, string format, params object[] args)
		{
			Logger.CategoryDebug(category, format, args);
			return written;
		}

		internal static GMI Q(string format, params object[] args)
		{
			Logger.Warning(format, args);
			return written;
		}

		internal static GMI O(string format, params object[] args)
		{
			Logger.Error(format, args);
			return written;
		}

		internal static GMI O(Exception exception)
		{
			Logger.Error(exception);
			return written;
		}
	}
}
