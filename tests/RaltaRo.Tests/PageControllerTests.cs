/*
 * Tests PageController's page files in a folder path ending in "/". CreatePage writes an empty
 * InkCanvas document or an empty Markdown file, and leaves an existing file alone. SavePages and
 * LoadPages round-trip page lists with their config, and RenamePage and DeletePage move and remove
 * .nts files.
 */
using System.Xml.Linq;
using RaltaRo.Controller;
using RaltaRo.ListContent;
using Xunit;

namespace RaltaRo.Tests
{
    public class PageControllerTests : TestData
    {
        /// <summary>
        /// The trailing slash is needed because PageController builds paths by concatenating folder
        /// and file name.
        /// </summary>
        private string Folder => root + "/";

        [Fact]
        public void CreatePage_WritesEmptyInkCanvasOrEmptyMarkdown_LeavesExistingFile()
        {
            // True makes a drawing page, named with .nts and holding an InkCanvas element without
            // children; false makes a .md file.
            string nts = PageController.CreatePage("P", Folder, true);
            Assert.Equal(Folder + "P.nts", nts);
            XElement canvas = XElement.Load(nts);
            Assert.Equal("InkCanvas", canvas.Name.LocalName);
            Assert.Empty(canvas.Nodes());

            string md = PageController.CreatePage("Text", Folder, false);
            Assert.Equal(Folder + "Text.md", md);
            Assert.Equal("", File.ReadAllText(md));

            File.WriteAllText(nts, "drawn");
            // Creating a page that already exists must keep the drawn content.
            PageController.CreatePage("P", Folder, true);
            Assert.Equal("drawn", File.ReadAllText(nts));
        }

        [Fact]
        public void Pages_RoundTripWithConfig_NoneSavedGivesEmptyList()
        {
            // With nothing saved, loading gives an empty list rather than an error.
            Assert.Empty(PageController.LoadPages(Folder));

            PageData page = PageController.GetFirstPage(Folder);
            page.Config = new PageConfig { BackgroundMode = "2", BgColor = "#FF112233" };
            PageController.SavePages([page], Folder);

            PageData loaded = Assert.Single(PageController.LoadPages(Folder));
            Assert.Equal((page.Name, Folder + "Page1.nts"), (loaded.Name, loaded.File));
            Assert.Equal(("2", "#FF112233"), (loaded.Config.BackgroundMode, loaded.Config.BgColor));
        }

        [Fact]
        public void RenamePage_MovesTheFile_DeletePage_RemovesIt()
        {
            PageData page = PageController.GetFirstPage(Folder);
            Assert.DoesNotContain(" ", page.Name);

            // The returned path is the moved file's new location, built from the new name and
            // .nts.
            string moved = PageController.RenamePage(page.Name, "Renamed", Folder);
            Assert.Equal(Folder + "Renamed.nts", moved);
            Assert.False(File.Exists(page.File));
            Assert.True(File.Exists(moved));

            PageController.DeletePage(Folder, "Renamed");
            Assert.False(File.Exists(moved));
        }
    }
}
