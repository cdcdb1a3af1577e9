/*
 * Cookie storage rooted at DirPath, with Delete and DeleteAll operations.
 */
namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface ICookie
    {
        string DirPath { get; }
        void Delete();
        void DeleteAll();
    }
}
