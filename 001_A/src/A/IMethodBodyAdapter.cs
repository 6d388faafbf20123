/*
 * Declares an adapter that takes indexed blocks and arguments, brackets the work with Begin and
 * End, logs messages, and marks Enter and Leave per index.
 */
namespace A
{
	interface IMethodBodyAdapter
	{
        void SetBlock(int index, global::MitaDex.TFieldInfo block);
		void SetArguments(int index, object[] arguments);
        void Begin();
        void End();
        void Log(string message);
        void Enter(int index);
        void Leave(int index);
    }
}
