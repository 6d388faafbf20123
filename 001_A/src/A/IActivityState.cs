/*
 * Loading status is read-only, while visibility can be read and set.
 */
namespace A
{
    internal interface IActivityState
    {
        bool IsLoading
        {
            get;
        }

        bool IsVisible
        {
            get;
            set;
        }
    }
}
