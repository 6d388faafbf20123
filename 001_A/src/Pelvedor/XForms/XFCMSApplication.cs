/*
 * Plain data holder for an application record: an optional application id, three optional default
 * field ids, its name and display names, and an IsArray flag.
 */
using System;
using Pelvedor.DataModel;

namespace Pelvedor.XForms
{
    internal class XFCMSApplication : AMObject
    {
        #region Properties
   
        public Guid?  ApplicationId { get; set; }
       
		/// <summary>
		/// 	Default field for app
		/// </summary>
		public Guid? DefaultFieldId1 { get; set; }
		public Guid? DefaultFieldId2 { get; set; }
		public Guid? DefaultFieldId3 { get; set; }

		public string Name { get; set; }
        public string DisplayName { get; set; }
        public string PluralDisplayName { get; set; }
        public bool IsArray { get; set; }
        #endregion Properties
    }
}
