using System.Data;
using System;
using Pelvedor.DataModel;
using Newtonsoft.Json.Linq;
using System.Xml.Linq;

namespace Pelvedor.Services
{
    internal interface IExternalCMSDataService
    {
        /// <summary>
        /// clearOldData defaults to true, so callers that omit it get old data cleared.
        /// </summary>
        void AppendResultToCMSData(DataSet input, AMWebservice webservice, bool clearOldData = true);

        /// <summary>
        /// Converts a JSON response from a webserver to a dataset, which can be handled by the render.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        /// <returns>The dataset output</returns>
        DataSet ConvertJsonToDataSet(AMWebservice webservice, JToken jsonObject);

        /// <summary>
        /// Converts the web service result to a <see cref="DataSet"/> instance.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>The converted dataset</returns>
        DataSet ConvertWebServiceResultToDataSet(AMWebservice webservice, string result);

        /// <summary>
        /// XML counterpart of ConvertJsonToDataSet; both take the webservice along with the
        /// payload.
        /// </summary>
        DataSet ConvertXmlToDataSet(AMWebservice webservice, XDocument xml);

        void GetNextPageForWebService(AMWebservice webService);

        /// <summary>
        /// Executes the specified web service.
        /// </summary>
        /// <param name="webservice">The webservice.</param>
        DataSet Execute(AMWebservice webservice);

        /// <summary>
        /// Executes the specified web service.
        /// </summary>
        /// <param name="webservice">The webservice.</param>
        /// <param name="forceUpdate">A value indicating whether the update should be forced</param>
        DataSet Execute(AMWebservice webservice, bool forceUpdate);

        /// <summary>
        /// Returns a non-nullable DateTime, so a webservice that has never updated must still map
        /// to some DateTime value.
        /// </summary>
        DateTime GetLastSuccessfulUpdateDateTime(AMWebservice webservice);

        /// <summary>
        /// Gets the local file path.
        /// </summary>
        /// <param name="webservice">The webservice.</param>
        string GetLocalFilePath(AMWebservice webservice);

        /// <summary>
        /// Gets a value indicatign wether the webservice can be called, or if
        /// there is an ongoing request.
        /// </summary>
        /// <param name="webservice">The webservice.</param>
        bool IsWebServiceRequestPending(AMWebservice webservice);
    }
}
