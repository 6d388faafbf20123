/*
 * Five H overloads on two strings, optionally adding an ICT, an int, or an Action<int> callback
 * with params string arguments.
 */
using Pelvedor;
using Pelvedor.DataModel;
using Java.Lang;
using System;

namespace A
{
	internal interface MCT
	{
		void H(string H, string T);
		void H(string H, string T, ICT O);
		void H(string H, string T, int O);
		void H(string H, string T, ICT O, int Q);
		void H(string H, string T, Action<int> O, params string[] Q);
	}
}
