/*
 * Checks MediaItemInfo.GetAll and IsMediaFileExist against real paths under the temp folder.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace DAXDemo.Tests
{
    public class MediaItemInfoTests
    {
        [Fact]
        public void ClipListRunsFromOneToEightInTheGivenFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "clips");
            var items = MediaItemInfo.GetAll(folder);

            Assert.Equal(Enumerable.Range(1, 8), items.Select(t => t.Index));
            // GetAll only combines paths, so the folder need not exist for this check.
            Assert.All(items, t => Assert.Equal(folder, Path.GetDirectoryName(t.MediaFileFullPath)));
        }

        [Fact]
        public void IsMediaFileExistFollowsTheFile()
        {
            // A random folder name keeps runs apart, and the finally block deletes it with
            // everything written in it.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var items = MediaItemInfo.GetAll(folder);
                // Creating only the first clip's file shows that IsMediaFileExist checks each
                // item's own path.
                File.WriteAllText(items[0].MediaFileFullPath, "");

                Assert.True(items[0].IsMediaFileExist);
                Assert.False(items[1].IsMediaFileExist);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
