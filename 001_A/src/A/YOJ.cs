/*
 * Event arguments wrapping a result DataSet, which the private setter keeps fixed after
 * construction.
 */
using System;
using Pelvedor;
using System.Data;

namespace A
{
	internal class YOJ : EventArgs
	{
		private DataSet _DataSet;

		internal YOJ(DataSet resultData)
		{
			ResultData = resultData;
		}

		internal DataSet ResultData
		{
			get { return _DataSet; }
			private set { _DataSet = value; }
		}

	}
}
