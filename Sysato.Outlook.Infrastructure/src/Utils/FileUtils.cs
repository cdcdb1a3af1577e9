/*
 * Copies a folder's files with plain System.IO calls, and recurses into each sub-folder when
 * asked.
 */
using System.IO;

namespace Sysato.Outlook.Infrastructure.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// Copies the folder's files into destination (created when missing), and its sub-folders
        /// too when copySubDirs is set.
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            var source = new DirectoryInfo(sourceDirName);
            // Checked first, so nothing is created at the destination when the source is missing.
            if (!source.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist: " + sourceDirName);
            }

            // CreateDirectory does nothing for a folder that already exists, so copying into an
            // existing folder works.
            Directory.CreateDirectory(destDirName);
            foreach (var file in source.GetFiles())
            {
                // With overwrite false, a file of the same name already at the destination makes
                // CopyTo throw, and the copy stops partway.
                file.CopyTo(Path.Combine(destDirName, file.Name), false);
            }

            if (copySubDirs)
            {
                foreach (var subDir in source.GetDirectories())
                {
                    // The recursive call passes true, so every level below is copied, each
                    // sub-folder under its own name inside the destination.
                    DirectoryCopy(subDir.FullName, Path.Combine(destDirName, subDir.Name), true);
                }
            }
        }
    }
}
