/*
 * Declares the contract to check whether a DataSet can customize an application, run the
 * customization, apply it with a completion callback and get the result.
 */
using System.Data;
using Pelvedor;
namespace A
{
    interface IApplicationCustomizationByTemplate
    {
        bool CanCustomize(DataSet data, ApplicationInfo application);
        bool Customize(DataSet data, ApplicationInfo application);
        void Apply(ApplicationInfo application, System.Action completed);
        void GetResult(ApplicationInfo application, out ASL result);
    }
}
