using System;

namespace Sysato.Logic
{
    /// <summary>
    /// Shared marker object meaning no value is cached, so a cached null or false still counts as a
    /// real value.
    /// </summary>
    public abstract class Cached
    {
        protected static readonly object NullObject = new object();
    }

    /// <summary>
    /// Cache for Value of T. As it's lazily calculated, Value will be only caluclated if it's accessed by the getter.
    /// This class works without locks to avoid performance bottlenecks.
    /// </summary>
    /// <typeparam name="T">Type of the cache</typeparam>
    public class Cached<T> : Cached
    {

        private readonly Func<T> valueFactory;

        public Cached(Func<T> valueFactory)
        {
            this.valueFactory = valueFactory;
            value = NullObject;
        }

        private object value;
        public T Value
        {
            get
            {
                // Without locks, two threads reading at once may both run the factory; the last
                // result written is kept.
                return (T)(value == NullObject ? (value = valueFactory()) : value);
            }
        }

        public void Clear()
        {

            // Clearing only resets the marker; the factory runs again on the next read.
            value = NullObject;
        }
    }
}
