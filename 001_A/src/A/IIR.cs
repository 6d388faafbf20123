/*
 * Two abstract bases: concrete AIR subclasses must implement both R and I, and keep the BBR owner
 * given at construction.
 */
namespace A
{
	abstract class IIR{
		public abstract void R(object value);
	}
	abstract class AIR : IIR {
		/// <summary>
		/// Set by the constructor and readable by subclasses.
		/// </summary>
		protected BBR gbg;


		public AIR(BBR owner) {
			gbg = owner;
		}

		public abstract void I(object value);

	}
}
