/*
 * Outcome of a call: successful, aborted or error, numbered 0 to 2.
 */
namespace A
{
	internal enum CallStatus
	{
		Successful = 0,
		Aborted = 1,
		Error = 2
	}
}
