/*
 * Declares one parameterless member, DoUnwireEvents.
 */
namespace A {
	internal interface ISR {
	void DoUnwireEvents();
	}
}
