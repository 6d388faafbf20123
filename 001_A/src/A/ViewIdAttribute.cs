using System;

#pragma warning disable 0169, 0414, 0618
namespace A
{
	/// <summary>
	/// Attribute: UNIQUE view id of the element (for dynamically initialisation of the element via XML or CMS controller)
	/// </summary>

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    internal sealed class ViewIdAttribute : Attribute  
    {
        private readonly int resourceId;
        
        public ViewIdAttribute(int resourceId)
            : base()
        {
            // The resource id is checked against 0 through LST.T before it is stored.
            Pelvedor.Guard.NotEqual(BWU.J(154826), resourceId, 0);
            this.resourceId = resourceId;
        }
        
        internal int ResourceID
        {
            get
            {
                return resourceId;
            }
        }
    }
}
