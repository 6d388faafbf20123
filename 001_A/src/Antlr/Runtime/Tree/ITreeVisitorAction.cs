/*
 * Declares Pre and Post hooks, each taking and returning an untyped tree object.
 */
namespace Antlr.Runtime.Tree
{
	public interface ITreeVisitorAction
	{
		object Pre(object t);
		object Post(object t);
	}
}
