#if MONOANDROID
#else
using System.Windows;
#endif
using System.Text;

namespace Pelvedor
{
	public static class P
	{
		public static void On(string what)
		{

		}

		public static void Off(string what)
		{

		}

		public static void S(string tag = null)
		{

		}

		public static void F(string tag = null)
		{

		}

		public static void Inc(string counter)
		{

		}

		public static void Dec(string counter)
		{

		}

		public static void Report(StringBuilder builder)
		{

		}
	}
}
