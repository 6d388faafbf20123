/*
 * Builds DataSets for an AMWebservice from a JToken, a string or an XDocument, and reports a
 * DateTime, a string and a flag per service.
 */
using Pelvedor;
using Pelvedor.Services;
using Pelvedor.DataModel;
using System;
using System.Data;
using System.Xml.Linq;
namespace A
{
    /// <summary>
    /// DataSet store keyed by AMWebservice.
    /// </summary>
    internal interface NZW
    {
        /// <summary>
        /// V defaults to true when the caller omits it.
        /// </summary>
        void Z(DataSet I, AMWebservice W, Boolean V = true);
        DataSet T(AMWebservice I, Newtonsoft.Json.Linq.JToken W);
        DataSet O(AMWebservice I, string W);
        DataSet H(AMWebservice I, XDocument W);
        void U(AMWebservice I);
        DataSet N(AMWebservice I);
        DataSet N(AMWebservice I, bool W);
        DateTime X(AMWebservice I);
        string C(AMWebservice I);
        Boolean G(AMWebservice I);
    }
}
