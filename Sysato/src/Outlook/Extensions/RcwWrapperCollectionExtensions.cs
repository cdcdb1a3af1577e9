/*
 * Finds the last wrapper in a collection that matches a predicate and disposes every other wrapper
 * it walks past. Only the returned wrapper is left for the caller to dispose.
 */
using System;
using Sysato.Outlook.Infrastructure.Wrappers;

namespace Sysato.Outlook.Extensions
{
    internal static class RcwWrapperCollectionExtensions
    {
        public static RcwWrapper<T> LastOrDefault<T>(this RcwWrapperCollection<T> collection, Func<RcwWrapper<T>, bool> predicate)
        {
            RcwWrapper<T> retVal = null;
            foreach (var item in collection)
            {
                bool disposeItem = true;
                try
                {
                    if (predicate(item))
                    {
                        // An earlier match is disposed when a later match replaces it.
                        if (retVal != null)
                            retVal.Dispose();
                        retVal = item;
                        disposeItem = false;
                    }
                }
                finally
                {
                    // Items that do not match are disposed here, even when the predicate throws.
                    if (disposeItem)
                        item.Dispose();
                }
            }
            return retVal;
        }
    }
}
