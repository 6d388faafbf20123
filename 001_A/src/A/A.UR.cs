/*
 * Declares two internal interfaces: one with six void methods, where G takes a property bag and W
 * a string, and one with a single method.
 */
namespace A {
	internal interface ZXI {
		void G(Pelvedor.PropertyBag I);

		void T();

		void J();

		void O();

		void W(string I);

		void Q();
	}

	internal interface ZAI {
		void I();
	}
}
