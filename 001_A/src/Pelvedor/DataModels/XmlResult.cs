/*
 * Maps the rsp envelope, which holds a status attribute and the wrapped results.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Pelvedor.DataModels
{
	[Serializable]
	[Pelvedor.Preserve(AllMembers=true)]
	[XmlRoot("rsp", IsNullable=false)]
	public sealed class XmlResult<T>
	{
		[XmlAttribute("stat")]
		private string StatusCode
		{
			get;
			set;
		}

		/// <summary>
		/// Reading returns the first wrapped item, or default(T) when the wrapper is null or empty.
		/// Setting replaces the wrapper with a one-item list.
		/// </summary>
		public T Result
		{
			get
			{
				List<T> ts = this.ResultWrapper;
				if (ts == null)
				{
					ts = new List<T>();
				}
				return Enumerable.FirstOrDefault<T>(ts);
			}
			set
			{
				(this.ResultWrapper = new List<T>()).Add(value);
			}
		}

		[XmlElement("photosets")]
		[XmlElement("photos")]
		public List<T> ResultWrapper
		{
			get;
			set;
		}
	}
}
