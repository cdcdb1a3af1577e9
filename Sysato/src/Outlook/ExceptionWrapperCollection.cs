/*
 * Adapts an Outlook Exceptions collection to RcwWrapperCollection by passing the base its Count
 * and a lambda that reads one Exception by index.
 */
using System;
namespace Sysato.Outlook
{
    internal class ExceptionWrapperCollection : RcwWrapperCollection<Microsoft.Office.Interop.Outlook.Exception>
    {
        public ExceptionWrapperCollection(Microsoft.Office.Interop.Outlook.Exceptions exceptions)
            : base(exceptions.Count, index => exceptions[index])
        {
        }
    }
}
