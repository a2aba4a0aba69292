/*
 * Checks the static FileTools helpers against a folder tree made for each test: a.txt (five bytes)
 * and b.log at the top, c.txt one level down and d.txt two levels down. The enumerators return
 * ArrayLists of FileDetails, which Names reduces to sorted file names. The other tests cover the
 * details of one file, counting, the drive type and the properties windows opened by
 * ShowWindowsProperties.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PlanetFileControl;
using Xunit;

namespace PCDViewer.Tests.PlanetFileControl
{
    public class FileToolsTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test its own folder; xUnit creates a new instance for each
        /// test, and Dispose deletes the folder recursively.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ft" + Guid.NewGuid().ToString("N"));

        public FileToolsTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub", "deep"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "12345");
            File.WriteAllText(Path.Combine(dir, "b.log"), "x");
            File.WriteAllText(Path.Combine(dir, "sub", "c.txt"), "x");
            File.WriteAllText(Path.Combine(dir, "sub", "deep", "d.txt"), "x");
        }

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Sorting the names makes the asserts independent of the order in which the files come
        /// back.
        /// </summary>
        private static string[] Names(System.Collections.ArrayList files) =>
            files.Cast<FileTools.FileDetails>().Select(f => Path.GetFileName(f.Path)).OrderBy(n => n).ToArray();

        [Fact]
        public void EnumerateFilesInAllFourForms()
        {
            // Without a flag or a pattern only the top level is listed, the same as passing false.
            Assert.Equal(new[] { "a.txt", "b.log" }, Names(FileTools.EnumerateFiles(dir)));
            Assert.Equal(new[] { "a.txt", "b.log" }, Names(FileTools.EnumerateFiles(dir, false)));
            Assert.Equal(new[] { "a.txt", "b.log", "c.txt", "d.txt" }, Names(FileTools.EnumerateFiles(dir, true)));
            Assert.Equal(new[] { "a.txt" }, Names(FileTools.EnumerateFiles(dir, "*.txt")));
            // The recursive form with a pattern finds the .txt files at every depth and leaves
            // b.log out.
            Assert.Equal(new[] { "a.txt", "c.txt", "d.txt" }, Names(FileTools.EnumerateFiles(dir, true, "*.txt")));
        }

        [Fact]
        public void EnumerateDirectoriesListsTheFirstLevel()
        {
            Assert.Equal(new[] { Path.Combine(dir, "sub") }, FileTools.EnumerateDirectories(dir));
            // A folder that does not exist gives an empty result, unlike GetFileCount below, which
            // throws.
            Assert.Empty(FileTools.EnumerateDirectories(Path.Combine(dir, "none")));
        }

        [Fact]
        public void GetFileDetailsReadsNameDatesAttributesSizeAndIcons()
        {
            File.SetAttributes(Path.Combine(dir, "a.txt"), FileAttributes.ReadOnly);
            // Size 5 matches the five characters written by the constructor, and ReadOnly matches
            // the attribute set just before.
            FileTools.FileDetails fd = FileTools.GetFileDetails(dir + "\\a.txt");
            Assert.Equal("a.txt", fd.Name);
            Assert.Equal(".txt", fd.Extension);
            Assert.Equal(5, fd.Size);
            Assert.True(fd.ReadOnly);
            Assert.False(fd.Hidden);
            Assert.Equal(File.GetLastWriteTime(Path.Combine(dir, "a.txt")), fd.ChangedDate);
            Assert.True(fd.CreatedDate > DateTime.MinValue && fd.LastAccessedDate > DateTime.MinValue);
            // Small images are 16 pixels wide and large icons 32.
            Assert.Equal(16, fd.SmallImage.Width);
            Assert.Equal(32, fd.LargeIcon.Width);
            Assert.NotNull(fd.SmallIcon);
            Assert.NotNull(fd.LargeImage);
            // A folder path is not a file, so GetFileDetails throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => FileTools.GetFileDetails(Path.Combine(dir, "sub")));
        }

        [Fact]
        public void GetFileCountCountsTheTopLevelOnly()
        {
            // The result is two because c.txt and d.txt lie in subfolders.
            Assert.Equal(2, FileTools.GetFileCount(dir));
            Assert.Throws<DirectoryNotFoundException>(() => FileTools.GetFileCount(Path.Combine(dir, "none")));
        }

        [Fact]
        public void GetDeviceTypeOfALocalDiskIsThree()
        {
            Assert.Equal(3, FileTools.GetDeviceType(Path.GetPathRoot(dir)));
            // A string that is no valid drive root gives -1.
            Assert.Equal(-1, FileTools.GetDeviceType("Q'x:"));
        }

        [Fact]
        public void ShowWindowsPropertiesShowsNameSizeAndDates()
        {
            string path = Path.Combine(dir, "a.txt");
            FileTools.ShowWindowsProperties(FileTools.GetFileDetails(path));
            FileTools.ShowWindowsProperties(path);
            // The windows are found among the open forms by their title, one for each of the two
            // overloads.
            Form[] shown = Application.OpenForms.Cast<Form>().Where(f => f.Text == "Eigenschaften von a.txt").ToArray();
            Assert.Equal(2, shown.Length);
            foreach (Form f in shown)
            {
                // The first control holds the text, and its date must match the file's write time
                // in the current culture's default format.
                Assert.Contains("5 Bytes", f.Controls[0].Text);
                Assert.Contains("Geändert: " + File.GetLastWriteTime(path), f.Controls[0].Text);
                f.Close();
            }
        }
    }
}
