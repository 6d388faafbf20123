/*
 * Declares the client that holds an IDataServiceClient, downloads files for a URL, imports and
 * merges DataSets and clones application info.
 */
using System.Collections.Generic;
using System.Data;
using Pelvedor;
namespace A
{
    internal interface IApplicationClient
    {
        IDataServiceClient Client {
            get;
            set;
        }
        void Initialize();
        List<string> DownloadFiles(string url, ProgressCallback progress = null, bool force = false);
        int Import(DataSet data, ApplicationInfo application);
        int Merge(DataSet target, DataSet source);
        void Clone(ApplicationInfo source, out ApplicationInfo copy);
    }
}
