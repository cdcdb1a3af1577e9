/*
 * Wraps one file path and forwards existence checks, whole-file text reads and deletion to
 * System.IO.File, so callers work with the file through the IFile interface.
 */
using System.IO;

namespace Sysato.Dependencies
{
    using Sysato.Outlook.Infrastructure.Interfaces;

    public class JmFileSystem : IFile
    {
        private readonly string path;

        public JmFileSystem(string filePath)
        {
            this.path = filePath;
        }

        public string Path
        {
            get
            {
                return this.path;
            }
        }

        public bool Exists()
        {
            return File.Exists(this.path);
        }

        public string ReadAllText()
        {
            return File.ReadAllText(this.path);
        }

        public void Delete()
        {
            File.Delete(this.path);
        }
    }
}
