/*
 * Clears cookies by deleting every file directly inside the wrapped directory, after checking that
 * the directory exists.
 */
using System.IO;

using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Dependencies
{
    public class JmCookie : ICookie
    {
        private readonly IDirectory directory;

        public JmCookie(IDirectory directoryImpl)
        {
            this.directory = directoryImpl;
        }

        public string DirPath
        {
            get
            {
                return this.directory.DirPath;
            }
        }

        public void Delete()
        {
        }

        public void DeleteAll()
        {
            // Without this check, listing the files would throw for a missing directory.
            if (!Directory.Exists(this.directory.DirPath))
                return;

            this.directory.DeleteAllFile();
        }
    }
}
