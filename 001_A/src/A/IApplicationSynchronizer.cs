/*
 * Contract for downloading, importing and merging application data held in System.Data DataSets
 * through an IDataServiceClient, which callers can replace via the settable Client.
 */
using System.Collections.Generic;
using System.Data;
using Pelvedor;

namespace A
{
    internal interface IApplicationSynchronizer
    {
        IDataServiceClient Client { get; set; }

        void Initialize();
        List<string> Download(string applicationCode, ProgressCallback progress = null, bool force = false);
        int Import(DataSet data, ApplicationInfo application);
        int Merge(DataSet target, DataSet source);
        void Update(ApplicationInfo application, out ApplicationInfo updated);
    }
}
