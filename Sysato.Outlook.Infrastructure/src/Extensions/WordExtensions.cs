/*
 * Reads a named bookmark from a Word document without letting failures escape, and logs why no
 * bookmark came back.
 */
using System;
using Sysato.Outlook.Infrastructure.Interfaces;
using Microsoft.Office.Interop.Word;
using Category = Microsoft.Practices.Prism.Logging.Category;
using Priority = Microsoft.Practices.Prism.Logging.Priority;

namespace Sysato.Outlook.Infrastructure.Extensions
{
    public static class WordExtensions
    {
        /// <summary>
        /// The named bookmark, or null when the document has none of that name.
        /// </summary>
        public static Bookmark Get(this Bookmarks bookmarks, string name, ILogger logger)
        {
            try
            {
                // Checking Exists first means an absent name gets a plain info log rather than an
                // error.
                if (bookmarks.Exists(name))
                {
                    // Item takes its index by ref as an object, so the name is boxed into a local
                    // first.
                    object index = name;
                    return bookmarks.Item(ref index);
                }
            }
            catch (Exception exception)
            {
                logger.Log("Bookmark " + name + " could not be read", exception);
                return null;
            }

            logger.Log("No bookmark " + name, Category.Info, Priority.None);
            return null;
        }
    }
}
