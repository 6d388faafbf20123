/*
 * Works with DataSets and ApplicationInfo through two bool checks and an Action-taking call; J
 * must assign its out deployment info before it returns.
 */
using Pelvedor;
using System;
using System.Data;
namespace A
{
    internal interface FRW
    {
        Boolean Q(DataSet I, ApplicationInfo W);
        Boolean R(DataSet I, ApplicationInfo W);
        void D(ApplicationInfo I, Action W);
        void J(ApplicationInfo I, out Pelvedor.DataModel.AMDeploymentInfo W);
    }
}
