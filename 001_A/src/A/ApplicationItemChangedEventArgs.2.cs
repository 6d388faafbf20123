/*
 * Event data for a change from one DKV item to another, holding the old and new items and an NYZ
 * collection of named extra values that callers can add through chained WithArgument calls.
 */
namespace A
{
	using System;

	internal sealed partial class ApplicationItemChangedEventArgs : EventArgs
	{
	    private DKV oldApplicationItem;
	    private DKV newApplicationItem;
        private NYZ arguments;

		public ApplicationItemChangedEventArgs(
            DKV oldItem,
            DKV newItem
			)
		{
			this.OldApplicationItem = oldItem;
			this.NewApplicationItem = newItem;
			this.Arguments          = new NYZ();
		}

		internal DKV OldApplicationItem
		{
			get
			{
				return this.oldApplicationItem;
			}
			private set
			{
				this.oldApplicationItem = value;
			}
		}

		internal DKV NewApplicationItem
		{
			get
			{
                return this.newApplicationItem;
			}
			private set
			{
                this.newApplicationItem = value;
			}
		}

		internal NYZ Arguments
		{
			get
			{
				return this.arguments;
			}
			private set
			{
				this.arguments = value;
			}
		}

        /// <summary>
        /// Hands the name to GLZ.V before storing the name and value in Arguments, then returns
        /// this same instance so that several arguments can be added in one expression.
        /// </summary>
        internal ApplicationItemChangedEventArgs WithArgument(
            string  name,
            object  value
            )
        {
            GLZ.V (XMO.W (139818), name);
            this.Arguments.V (name, value);
            return this;
        }
	}
}
