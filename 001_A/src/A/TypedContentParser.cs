using System;
using System.Linq.Expressions;

namespace A 
{
    internal sealed class TypedContentParser : Pelvedor.CommandHandler 
    {
        public TypedContentParser(string name, Type type) 
            : base(name, type) 
        { }
        /// <summary>
        /// Success comes from InvokeCommand. Any exception from parsing or InvokeCommand goes to
        /// HandleError with the content and yields null with success false.
        /// </summary>
        internal object Parse(string content, out bool success) 
        { 
            Pelvedor.Guard.NotNullOrEmpty(@"content", content); 
            try 
            { 
                Pelvedor.CommandHandler.Command 
                parsed = this.ConvertToCommand(content); 
                object 
                result = null; 
                success = this.InvokeCommand(parsed, out result); 
                return result; 
            } 
            catch(Exception 
                exception) 
            { 
                this.HandleError(content, exception);
            } 
            success = false; 
            return null; 
        }
    }
}
