/*
 * Logs an exception, a message with an exception, or a message with a Prism Category and Priority.
 */
using System;
using Microsoft.Practices.Prism.Logging;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface ILogger
    {
        void Log(Exception exception);
        void Log(string message,Exception exception);
        void Log(string message, Category category, Priority priority);
    }
}
