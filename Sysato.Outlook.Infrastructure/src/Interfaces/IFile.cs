/*
 * A file at Path that can be checked for existence, read whole as text, or deleted.
 */
namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IFile
    {
        string Path { get; }
        bool Exists();
        string ReadAllText();
        void Delete();
    }
}
