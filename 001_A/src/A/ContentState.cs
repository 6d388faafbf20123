/*
 * Names three content loading stages, with Idle as zero and the default.
 */
namespace A
{
	enum ContentState
	{
		Idle = 0,
		Loading = 1,
		Loaded = 2
	}
}
