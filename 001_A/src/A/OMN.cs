namespace A
{
	/// <summary>
	/// The pending-task service of this folder, a copy of Services.IJanitorService over ZMN: W enqueues a task, R
	/// cancels it, O tells whether a task (or a task with the tag) is queued, Z loads and G saves the stored tasks.
	/// </summary>
	internal interface OMN
	{
		void R(ZMN task);

		void W(ZMN item);

		bool O(ZMN item);

		bool O(object tag);

		void Z();

		void G();
	}
}
