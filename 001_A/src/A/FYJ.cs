/*
 * Declares a state-change callback that receives the Twitter data source raising it.
 */
namespace A
{
    internal delegate void StateChangedHandler(Pelvedor.ITwitterDataSource sender);
}
