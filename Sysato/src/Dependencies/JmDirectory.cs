/*
 * Wraps a directory path. It deletes the files directly in that directory, leaving subdirectories
 * untouched, by listing them with Directory.GetFiles and deleting each one.
 */
using System.Collections.Generic;
using System.IO;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Dependencies
{
    public class JmDirectory : IDirectory
    {
        private readonly string dirPath;

        public JmDirectory(string path)
        {
            this.dirPath = path;
        }

        public string DirPath
        {
            get
            {
                return this.dirPath;
            }
        }

        public IEnumerable<string> GetFiles()
        {
            return Directory.GetFiles(this.dirPath);
        }

        /// <summary>
        /// The file list is a complete array taken before any deletion, so deleting files does not
        /// disturb the loop.
        /// </summary>
        public void DeleteAllFile()
        {
            foreach (var path in this.GetFiles())
            {
                File.Delete(path);
            }
        }
    }
}
