/*
 * Searches three system folder roots in turn, each from depth 0, for folders named WelvaNix and
 * deletes them. Any command-line argument turns on verbose output before the searches start, and a
 * found flag shared by all three searches picks the final message.
 */
using System;

namespace SylaVo
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any argument, whatever its value, enables verbose output.
            if (args.Length > 0)
            {
                WelvaNixSearchAndDestroy.verbose = true;
            }

            // Files and directories to search
            string ProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string ProgramsDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string AppDataLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            Console.WriteLine("Searching {0}...",ProgramFilesPath);
            WelvaNixSearchAndDestroy.SearchAndDestroy(ProgramFilesPath, 0);

            Console.WriteLine("Searching {0}...", ProgramsDataPath);
            WelvaNixSearchAndDestroy.SearchAndDestroy(ProgramsDataPath, 0);

            Console.WriteLine("Searching {0}...", AppDataLocalPath);
            WelvaNixSearchAndDestroy.SearchAndDestroy(AppDataLocalPath, 0);

            // The flag is set during the searches and never reset, so it is true if any of the
            // three roots held a match.
            if (WelvaNixSearchAndDestroy.welvaNixFolderFound == false)
            {
                Console.WriteLine("DONE - No WelvaNix Directories Found");
                Console.WriteLine("Press any key to quit");
            }
            else
            {
                Console.WriteLine("DONE - Press any key to quit");
            }
            // Blocks until a key is pressed, so the output stays visible.
            Console.ReadKey();
        }
    }
}
