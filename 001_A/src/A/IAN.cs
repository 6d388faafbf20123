using System;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Web.Services.Protocols;

namespace A
{
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
	[DebuggerStepThrough]
	[DesignerCategoryAttribute("code")]
	internal sealed class IAN : AsyncCompletedEventArgs
	{
        private object[] results;

        internal IAN(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState){
            this.results = results;
		}

        internal byte[] Result
        {
			get{
				this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[0]));
            }
        }
    }
}
