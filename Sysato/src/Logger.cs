using System;
using System.IO;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato
{
    /// <summary>
    /// Writes the add-in's log file in its data folder; Debug entries only when the settings
    /// ask for debugging. Sign-in state changes are logged too.
    /// </summary>
    public class Logger : ILogger
    {
        private readonly object sync = new object();
        private readonly ISysatoConfig config;

        public Logger(ISysatoConfig config, IEventAggregator eventAggregator)
        {
            this.config = config;
            eventAggregator.GetEvent<UserStateChangedEvent>().Subscribe(user =>
                Log(string.Format("User state {0} ({1})", user.UserState, user.SysatoEmail), Category.Info, Priority.None));
        }

        /// <summary>
        /// A null exception is logged as an empty entry.
        /// </summary>
        public void Log(Exception exception)
        {
            Write(Category.Exception, Convert.ToString(exception));
        }

        public void Log(string message, Exception exception)
        {
            Write(Category.Exception, message + Environment.NewLine + exception);
        }

        public void Log(string message, Category category, Priority priority)
        {
            if (category != Category.Debug || config.IsDebug)
            {
                Write(category, message);
            }
        }

        private void Write(Category category, string text)
        {
            lock (sync)
            {
                var path = Path.Combine(AddinModule.DataFolder, "Sysato.log");
                Directory.CreateDirectory(AddinModule.DataFolder);
                File.AppendAllText(path, string.Format("{0:u} {1}: {2}{3}", DateTime.Now, category, text, Environment.NewLine));
            }
        }
    }
}
