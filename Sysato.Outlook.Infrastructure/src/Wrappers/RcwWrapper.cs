using System;
using Sysato.Outlook.Infrastructure.Wrappers;

namespace Sysato.Outlook
{
    public static class RcwWrapper
    {
        /// <summary>
        /// Always a wrapper, also for a null value.
        /// </summary>
        public static RcwWrapper<T> Create<T>(T value)
        {
            return new RcwWrapper<T>(value);
        }
    }

    /// <summary>
    /// Holds an Outlook or Word object for a using block and releases it on Dispose.
    /// </summary>
    public class RcwWrapper<T> : IDisposable
    {
        public RcwWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; protected set; }

        public virtual void Dispose()
        {
            ComObjects.Release(Value);
        }
    }
}
