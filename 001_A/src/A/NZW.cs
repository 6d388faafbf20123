using Pelvedor;
using Pelvedor.Services;
using System;
using System.Data;
using System.Xml.Linq;
namespace A
{
    /// <summary>
    /// DataSet store keyed by EKW.
    /// </summary>
    internal interface NZW
    {
        /// <summary>
        /// V defaults to true.
        /// </summary>
        void Z(DataSet I, EKW W, Boolean V = true);
        /// <summary>
        /// The T, O and H overloads build a DataSet from JSON, a string and XML.
        /// </summary>
        DataSet T(EKW I, Newtonsoft.Json.Linq.JToken W);
        DataSet O(EKW I, string W);
        DataSet H(EKW I, XDocument W);
        void U(EKW I);
        DataSet N(EKW I);
        DataSet N(EKW I, bool W);
        /// <summary>
        /// Returns a DateTime for the given key.
        /// </summary>
        DateTime X(EKW I);
        string C(EKW I);
        Boolean G(EKW I);
    }
}
