/*
 * Data contract for the error a Deezer response carries, holding its type and message; unlike the
 * other Deezer models here, it does not derive from DeezerBaseModel.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelvedor {
    [DataContract]
    internal sealed class DeezerError {
        string type;
        string message;

        public DeezerError ()
        {
        }

        [DataMember (Name = "type")]
        public string Type {
            get { return type; }
            set { type = value; }
        }

        [DataMember (Name = "message")]
        public string Message {
            get { return message; }
            set { message = value; }
        }
    }
}
