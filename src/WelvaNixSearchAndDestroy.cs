using System;
using System.IO;

namespace SylaVo
{
    public static class WelvaNixSearchAndDestroy
    {
        /// <summary>
        /// Shared by all calls, so welvaNixFolderFound covers every root searched in one run.
        /// </summary>
        public static bool verbose = false;
        public static bool welvaNixFolderFound = false;
        public static int maxLevels = 4;
        public static void SearchAndDestroy(string path, int currentLevel)
        {
            DirectoryInfo[] dirs = null;

            bool accessBlocked = false;
            try
            {
                // A folder that cannot be listed is skipped. The catch takes every exception, so
                // the admin hint below never shows for it.
                dirs = new DirectoryInfo(path).GetDirectories("*.*");
            }
            catch
            {
                if (verbose)
                {
                    Console.WriteLine("Couldn't access directory {0}", path);
                }
                accessBlocked = true;
            }

            try
            {
                if (accessBlocked==false)
                {
                    if (verbose)
                    {
                        Console.WriteLine("Total number of directories: {0}", dirs.Length);
                    }
                    foreach (DirectoryInfo di in dirs)
                    {
                        // Recursively search the first levels of all directories
                        String pathToCheck = Path.Combine(path, di.Name);
                        if (verbose)
                        {
                            Console.WriteLine("Searching {0}", pathToCheck);
                        }

                        // Matching ignores case, so "WelvaNix" and "welvanix" both count. A matching
                        // folder is never searched into, only emptied and removed.
                        if (di.Name.ToUpper()=="WELVANIX")
                        {
                            welvaNixFolderFound = true;
                            Console.WriteLine("WelvaNix directory found and removed: {0}", pathToCheck);
                            Destroy(pathToCheck);
                            try
                            {
                                // Destroy empties the folder first, because Directory.Delete
                                // without the recursive flag fails on a non-empty folder.
                                Directory.Delete(pathToCheck);
                            }
                            catch
                            {
                                Console.WriteLine("***ERROR*** Unable to remove directory {0}", pathToCheck);
                            }
                            continue;
                        }

                        // A root is level 0, so folders up to five levels below it are checked by
                        // name. Folders at the deepest level are compared but not opened.
                        if (currentLevel<maxLevels)
                        {
                            SearchAndDestroy(pathToCheck, currentLevel+1);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                Console.WriteLine("***ERROR*** You need to run this program as administrator (right click then select \"Run As Administrator\"");
            }
        }

        /// <summary>
        /// Deletes everything below path and leaves path itself as an empty folder, which the
        /// caller removes.
        /// </summary>
        public static void Destroy(String path)
        {
            if (verbose)
            {
                Console.WriteLine("Deleting directory {0}", path);
            }
            DirectoryInfo di = new DirectoryInfo(path);
            DirectoryInfo[] dirs;
            try
            {
                // A folder that cannot be listed is left; the caller reports that it can't remove it.
                dirs = di.GetDirectories("*.*");
            }
            catch
            {
                if (verbose)
                {
                    Console.WriteLine("Couldn't access directory {0}", path);
                }
                return;
            }
            if (verbose)
            {
                Console.WriteLine("Total number of directories: {0}", dirs.Length);
            }
            // First remove all the folders below
            foreach (DirectoryInfo d in dirs)
            {
                String pathToCheck = Path.Combine(path, d.Name);
                // A link to a folder is only removed below, so nothing outside path is deleted.
                if (d.LinkTarget == null)
                {
                    Destroy(pathToCheck);
                }
            }

            // Then remove them when we're back up here
            foreach (DirectoryInfo s in dirs)
            {
                String pathToRemove = Path.Combine(path, s.Name);
                if (verbose)
                {
                    Console.WriteLine("Removing directory {0}", pathToRemove);
                }
                try
                {
                    Directory.Delete(pathToRemove);
                }
                catch
                {
                    Console.WriteLine("***ERROR*** Unable to remove directory {0}", pathToRemove);
                }
            }

            // Then remove the files in this directory
            FileInfo[] files = di.GetFiles("*.*");
            if (verbose)
            {
                Console.WriteLine("Total number of files: {0}", files.Length);
            }
            foreach (FileInfo f in files)
            {
                String pathToDelete = Path.Combine(path, f.Name);
                if (verbose)
                {
                    Console.WriteLine("Deleting file {0}", pathToDelete);
                }
                try
                {
                    // Clears read-only and other attributes that would make File.Delete fail.
                    File.SetAttributes(pathToDelete, FileAttributes.Normal);
                    File.Delete(pathToDelete);
                }
                catch
                {
                    Console.WriteLine("***ERROR*** Unable to remove file {0}", pathToDelete);
                }
            }
        }
    }
}
