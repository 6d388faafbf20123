/*
 * Tracks whether a region currently has any scanned beacons, raising Enter or Leave only when that
 * state flips.
 */
using System;
using System.Collections.Generic;
using Dw = MitaDex;
using System.Linq;
using Foundation;

namespace Pelvedor
{
	internal class BeaconRegion
	{
		private bool _inside;

		public string Name { get; set; }
		public string Uuid { get; set; }

		public bool Inside
		{
			get { return _inside; }
			private set
			{
				if (value != this._inside)
				{
					this._inside = value;

					if (this._inside)
					{
						Enter(this, EventArgs.Empty);
					}
					else
					{
						Leave(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Empty starting handlers let the events be raised without a null check.
		/// </summary>
		public event EventHandler Enter = (a, b) => { };
		public event EventHandler Leave = (a, b) => { };

		/// <summary>
		/// Raises Enter or Leave directly, leaving Inside unchanged.
		/// </summary>
		public void Trigger(bool test)
		{
			if (test)
			{
				this.Enter(this, EventArgs.Empty);
			}
			else
			{
				this.Leave(this, EventArgs.Empty);
			}
		}

		public void Update(IEnumerable<BeaconScan> update)
		{
			// Any non-empty scan list counts as inside; nothing here filters by Uuid.
			this.Inside = update.Count() > 0;
		}
	}
}
