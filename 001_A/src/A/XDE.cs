/*
 * Client contract with transfer-progress and progress-callback events like CDE's, and calls
 * returning DataSets from string, Guid and ulong arguments.
 */
using System;
using System.Data;
using Pelvedor;

namespace A
{
    internal interface XDE
    {
        event TransferProgressDelegate W;
		event ProgressCallback V;
		
        void J(string I);
        DataSet Q(string I, string W, string V);
        DataSet Q(Guid I, string W);
        DataSet R(Guid I, ulong W, Boolean V);
        DataSet D(ulong I);
        DataSet Z(string I);
        DataSet T(string I, ulong W);
        DataSet O(string I, ulong W);
    }
}
