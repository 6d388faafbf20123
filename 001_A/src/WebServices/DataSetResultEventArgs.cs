/*
 * Wraps a DataSet result as event arguments so that handlers can read it, and null is stored
 * unchanged.
 */
using System;
using System.Data;

namespace WebServices
{

	internal class DataSetResultEventArgs : EventArgs
	{
		DataSet resultData;

		internal DataSetResultEventArgs(DataSet resultData)
		{
			ResultData = resultData;
		}
	
		internal DataSet ResultData {
			get {return this.resultData;}
			private set {this.resultData = value;}
		}
	}
}
