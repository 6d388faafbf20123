/*
 * Interface with a single parameterless Execute method that returns nothing.
 */
namespace A {
    interface IExecutable {
        void Execute ();
    }
}
