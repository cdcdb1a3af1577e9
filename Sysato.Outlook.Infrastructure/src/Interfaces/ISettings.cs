/*
 * Persists settings of a reference type T; getCached in Load defaults to null.
 */
namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface ISettings<T> where T : class
    {
        void Save(T item);
        T Load(bool? getCached =  null);
        void Clear();
        T Item { get; }
    }
}
