/*
 * Copies a single file or a whole directory tree, overwriting existing target files and merging
 * into existing target folders. A missing source is skipped without error. CopyDirectory wraps
 * both paths and hands them to CopyAll, which copies the files at each level and then recurses
 * into every subdirectory.
 */
using System.Collections.Generic;
using System;
using System.IO;

namespace Patch.Helpers
{
    public class CopyHelper
    {
        public static void CopyFile(string sourceFile, string targetDirectory)
        {
            if (File.Exists(sourceFile))
            {
                Directory.CreateDirectory(targetDirectory);
                // The copy keeps the source file name, and true overwrites any file already there.
                File.Copy(sourceFile, Path.Combine(targetDirectory, Path.GetFileName(sourceFile)), true);
            }
        }

        public static void CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            if (Directory.Exists(sourceDirectory))
            {
                DirectoryInfo source = new DirectoryInfo(sourceDirectory);
                DirectoryInfo target = new DirectoryInfo(targetDirectory);
                CopyAll(source, target);
            }
        }

        private static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }
    }
}
