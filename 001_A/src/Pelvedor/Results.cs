/*
 * Two generic holders: one pairs a list of items with a next-page address, the other wraps only a
 * list; setters store what they are given without checking or copying.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using Java.Lang;
using Console = System.Console;
using Exception = System.Exception;
using Math = System.Math;
using String = System.String;

namespace Pelvedor
{
    namespace Api
    {
		internal sealed class PagedResult<T>
		{
			private string nextPageUrl;
			/// <summary>
			/// Starts null until Data is set.
			/// </summary>
			private List<T> data;
			internal string NextPageUrl
			{
				get
				{
					return this.nextPageUrl;
				}
				set
				{
					this.nextPageUrl = value;
				}
			}
			/// <summary>
			/// Hands back the same list instance, so changes by a caller show up here.
			/// </summary>
			internal List<T> Data
			{
				get
				{
					return data;
				}
				set
				{
					data = value;
				}
			}
		}

		internal sealed class DataResult<T>
		{
			private List<T> data;
			internal List<T> Data
			{
				get
				{
					return this.data;
				}
				set
				{
					this.data = value;
				}
			}
		}

	}
}
