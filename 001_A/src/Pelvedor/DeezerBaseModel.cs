using System;
using System.Runtime.Serialization;

namespace Pelvedor {
    /// <summary>
    /// Base of the Deezer API answers. A failed call answers with an "error" object instead of the
    /// data; it is read into Error, which is null for a good answer.
    /// </summary>
    [DataContract]
    internal abstract class DeezerBaseModel {
        DeezerError error;

        protected DeezerBaseModel ()
        {
        }

        [DataMember (Name = "error")]
        public DeezerError Error {
            get { return error; }
            set { error = value; }
        }

        public bool HasError {
            get { return error != null; }
        }
    }
}
