using System;

#pragma warning disable 0169, 0414, 0618
namespace A
{
	/// <summary>
	/// Attribute: Custom controller for CMS IViewController compontent
	/// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ViewControllerLayoutAttribute : Attribute  
    {
        private readonly int layoutId;

        /// <summary>
        /// Initializes a new instance of the attribute with the layout resource id.
        /// </summary>
        /// <param name="layoutId">Layout Id.</param>
        
        public ViewControllerLayoutAttribute(int layoutId)
            : base()
        {
            // The layout id is checked against 0 through LST.T before it is stored.
            Pelvedor.Guard.NotEqual(BWU.J(154809), layoutId, 0);
            this.layoutId = layoutId;
        }
        
        internal int LayoutID
        {
            get
            {
                return layoutId;
            }
        }
    }
}
