/*
 * A single-method callback contract through which implementers receive values of type T.
 */
namespace A {
	internal interface IValueListener<T> {
		void OnValue(T value);
	}
}
