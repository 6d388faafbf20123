/*
 * Declares one member, YE, which maps an object to another object.
 */
namespace A {
	internal interface DYR {
	object YE(object value);
	}
}
