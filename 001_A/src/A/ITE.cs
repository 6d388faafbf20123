/*
 * Three parameterless void members: REW, DEW and ZEW.
 */
namespace A {
	internal interface ITE {
		void REW();
		void DEW();
		void ZEW();
	}
}
