/*
 * Stores one basic-auth credential string behind an internal read-write property.
 */
namespace Pelvedor.Auth
{
    struct AuthCredentials
    {
        /// <summary>
        /// Null until set, because a default struct leaves this field null.
        /// </summary>
        string basicAuth;
        internal string BasicAuth {
            get {
                return this.basicAuth;
            }
            set {
                this.basicAuth = value;
            }
        }
    }
}
