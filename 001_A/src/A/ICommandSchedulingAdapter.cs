/*
 * Declares a scheduler for PropertyBag commands with start, stop, pause, cancel and clear.
 */
namespace A
{
	interface ICommandSchedulingAdapter
	{
		void Schedule(Pelvedor.PropertyBag command);
        void Start();
		void Stop();
        void Pause();
        void Cancel(string name);
        void Clear();
	}
}
