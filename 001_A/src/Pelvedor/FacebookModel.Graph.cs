namespace Pelvedor
{
    /// <summary>
    /// The Graph API answers that screens in this namespace name as FacebookModel.X (this class hides
    /// the FacebookModel namespace there): each is the namespace's class of the same name.
    /// </summary>
    public partial class FacebookModel
    {
        internal class RootObject<T> : global::FacebookModel.RootObject<T>
        {
        }

        internal class User : global::FacebookModel.User
        {
        }

        internal class Comment : global::FacebookModel.Comment
        {
        }

        internal class Photo : global::FacebookModel.Photo
        {
        }

        internal class Album : global::FacebookModel.Album
        {
        }

        internal class Event : global::FacebookModel.Event
        {
        }
    }
}
