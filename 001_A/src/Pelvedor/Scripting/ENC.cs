/*
 * Generic interface with two T-to-T methods, a settable T property, two int getters and a
 * parameterless method.
 */
namespace Pelvedor.Scripting
{
	internal interface ENC<T>
	{
		T A(T value);
		T B(T value);
		T C { get; set; }
		int D { get; }
		int E { get; }
		void F();
	}
}
