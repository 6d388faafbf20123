/*
 * Supplies do-nothing defaults for every feature-provider lifecycle hook, so subclasses override
 * only the stages they need; Configure reports success.
 */
using System.Collections.Generic;

namespace Pelvedor
{
	internal class BaseFeatureProvider : IFeatureProvider
	{
		public virtual void Prepare()
		{
		}

		public virtual bool Configure(IEnumerable<ApplicationItem> items)
		{
			return true;
		}

		public virtual void Startup()
		{
		}

		public virtual void Pause()
		{
		}

		public virtual void Resume()
		{
		}

		public virtual void Shutdown()
		{
		}
	}
}
