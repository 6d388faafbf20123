using System;

namespace A {

    /// <summary>
    /// Holds values that are used throughout the application.
    /// It is merely a properties class.
    /// RBR = Required By Everyone
    /// </summary>
    internal struct RBR {

        #region Basic Information

        /// <summary>
        /// Null until BasicAuth is set; each copy of this struct keeps its own separate value.
        /// </summary>
        private String basic_auth;

        /// <exclude />
        internal String BasicAuth {
            set {
                this.basic_auth = value;
            }
            get {
                return this.basic_auth;
            }
        }
        #endregion
    }
}
