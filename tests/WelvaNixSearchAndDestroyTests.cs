/*
 * Tests WelvaNixSearchAndDestroy.SearchAndDestroy against a fresh directory tree under the system
 * temp folder. Each test builds files and folders, calls the search from depth 0, then checks what
 * is left on disk, the static welvaNixFolderFound flag and the captured console text. The
 * constructor and Dispose bracket every test: they redirect and restore Console.Out and reset the
 * shared static fields, so no test sees state left by another.
 */
using System;
using System.IO;
using Xunit;

namespace SylaVo.Tests
{
    // The fields of WelvaNixSearchAndDestroy and Console are shared, so every test stays in this
    // one class, where xunit runs them one at a time.
    public class WelvaNixSearchAndDestroyTests : IDisposable
    {
        /// <summary>
        /// The Guid gives each test instance its own root, so leftovers from one test never collide
        /// with another.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "SylaVo-" + Guid.NewGuid());
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Captured before SetOut replaces it, so Dispose can put the real console back.
        /// </summary>
        private readonly TextWriter originalOut = Console.Out;

        public WelvaNixSearchAndDestroyTests()
        {
            Directory.CreateDirectory(root);
            Console.SetOut(output);
            // Static fields outlive a test, so both are reset here rather than trusted to hold
            // their defaults.
            WelvaNixSearchAndDestroy.verbose = false;
            WelvaNixSearchAndDestroy.welvaNixFolderFound = false;
        }

        public void Dispose()
        {
            Console.SetOut(originalOut);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Creates any missing parent folders first and returns the full path, so callers can set
        /// attributes on the file or match it in output.
        /// </summary>
        private string MakeFile(params string[] parts)
        {
            string path = Path.Combine(root, Path.Combine(parts));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "data");
            return path;
        }

        [Fact]
        public void RemovesWelvaNixFoldersInAnyCaseWithAllTheyHold()
        {
            MakeFile("WelvaNix", "sub", "deep", "file.txt");
            // The read-only file and the symbolic link must both go with the folder, while the
            // link's target, keep, must survive.
            File.SetAttributes(MakeFile("WelvaNix", "readonly.txt"), FileAttributes.ReadOnly);
            MakeFile("a", "welvanix", "file.txt");
            Directory.CreateDirectory(Path.Combine(root, "b", "WELVANIX"));
            MakeFile("keep", "file.txt");
            MakeFile("keep.txt");
            Directory.CreateSymbolicLink(Path.Combine(root, "WelvaNix", "link"), Path.Combine(root, "keep"));

            WelvaNixSearchAndDestroy.SearchAndDestroy(root, 0);

            Assert.False(Directory.Exists(Path.Combine(root, "WelvaNix")));
            Assert.False(Directory.Exists(Path.Combine(root, "a", "welvanix")));
            Assert.False(Directory.Exists(Path.Combine(root, "b", "WELVANIX")));
            Assert.True(File.Exists(Path.Combine(root, "keep", "file.txt")));
            Assert.True(File.Exists(Path.Combine(root, "keep.txt")));
            // Only the matched folder is removed, not its parent.
            Assert.True(Directory.Exists(Path.Combine(root, "a")));
            Assert.True(WelvaNixSearchAndDestroy.welvaNixFolderFound);
            Assert.Contains("WelvaNix directory found and removed: " + Path.Combine(root, "a", "welvanix"), output.ToString());
        }

        [Fact]
        public void SearchesFiveLevelsBelowTheRootAndNoDeeper()
        {
            // The WelvaNix folder here sits six levels below root, counting "1" as level one.
            string sixLevelsDown = Path.Combine(root, "1", "2", "3", "4", "5", "WelvaNix");
            Directory.CreateDirectory(sixLevelsDown);

            WelvaNixSearchAndDestroy.SearchAndDestroy(root, 0);

            Assert.True(Directory.Exists(sixLevelsDown));
            Assert.False(WelvaNixSearchAndDestroy.welvaNixFolderFound);

            string fiveLevelsDown = Path.Combine(root, "1", "2", "3", "4", "WelvaNix");
            Directory.CreateDirectory(fiveLevelsDown);

            // The flag is not reset between the two calls, so it can be true here only if this
            // second call sets it.
            WelvaNixSearchAndDestroy.SearchAndDestroy(root, 0);

            Assert.False(Directory.Exists(fiveLevelsDown));
            Assert.True(Directory.Exists(sixLevelsDown));
            Assert.True(WelvaNixSearchAndDestroy.welvaNixFolderFound);
        }

        [Fact]
        public void VerboseTracesEachFolderSearchedAndFileDeleted()
        {
            string file = MakeFile("a", "WelvaNix", "file.txt");
            WelvaNixSearchAndDestroy.verbose = true;

            WelvaNixSearchAndDestroy.SearchAndDestroy(root, 0);

            Assert.Contains("Searching " + Path.Combine(root, "a"), output.ToString());
            Assert.Contains("Deleting file " + file, output.ToString());
        }

        /// <summary>
        /// Passes only if the call returns without throwing and finds nothing.
        /// </summary>
        [Fact]
        public void SkipsARootThatCannotBeListed()
        {
            // On Linux, Program Files is the empty string.
            WelvaNixSearchAndDestroy.SearchAndDestroy("", 0);

            Assert.False(WelvaNixSearchAndDestroy.welvaNixFolderFound);
        }
    }
}
