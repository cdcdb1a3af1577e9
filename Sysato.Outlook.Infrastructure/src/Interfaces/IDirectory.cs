/*
 * Directory at DirPath whose files can be listed or all deleted.
 */
using System.Collections.Generic;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IDirectory
    {
        string DirPath { get; }
        IEnumerable<string> GetFiles();
        void DeleteAllFile();
    }
}
