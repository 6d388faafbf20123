/*
 * Forwards scripting property and method lookups to a wrapped object that SetInstance can swap, so
 * holders of the proxy follow the new target. With no wrapped object, reads return null and writes
 * are ignored.
 */
using Pelvedor.Scripting;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;

namespace Pelvedor
{
	public class CmsItemProxy : IScriptableProperties
	{
		IScriptableProperties instance;

		public CmsItemProxy(IScriptableProperties wrapped)
		{
			instance = wrapped;
		}

		/// <summary>
		/// Null when the wrapped object is not a CMSListContent.
		/// </summary>
		internal CMSListContent CMSListItem { get { return instance as CMSListContent; } }

		/// <summary>
		/// Retargets this proxy in place; existing references see the new object without being
		/// handed out again.
		/// </summary>
		public void SetInstance(IScriptableProperties other)
		{
			this.instance = other;
		}

		object IScriptableProperties.GetProperty(string name)
		{
			if (instance == null)
			{
				return null;
			}

			return instance.GetProperty(name);
		}

		public MethodInfo GetMethod(string name, List<Type> types)
		{
			if (instance == null)
			{
				return null;
			}

			return instance.GetMethod(name, types);
		}

		void IScriptableProperties.SetProperty(string name, object value)
		{
			if (instance == null)
			{
				return;
			}

			instance.SetProperty(name, value);
		}

		System.Type IScriptableProperties.GetPropertyType(string name)
		{
			if (instance == null)
			{
				return null;
			}

			return instance.GetPropertyType(name);
		}
	}
}
