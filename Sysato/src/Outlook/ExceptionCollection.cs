/*
 * Exposes an Outlook Exceptions collection through RcwCollection by passing the base its Count and
 * a lambda that reads one Exception by index.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Linq;
using Exception = Microsoft.Office.Interop.Outlook.Exception;
namespace Sysato.Outlook
{
    internal class ExceptionCollection : RcwCollection<Exception>
    {
        public ExceptionCollection(Microsoft.Office.Interop.Outlook.Exceptions exceptions)
            : base(exceptions.Count, index => exceptions[index])
        {
        }
    }
}
