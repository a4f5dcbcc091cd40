using System.IO;
using System.Linq;
using System.Xml.Linq;
using HTMLConverter;
using norreria.Logic;
using norreria.Updating;
using Xunit;

namespace Norreria.Tests
{
    /// <summary>
    /// The application update the service drops in APP_UPDATE_FOLDER, and its release notes.
    /// </summary>
    public class AppUpdateTests
    {
        private static void Drop(string version, bool withInstaller)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Constants.UpdateDataFilePath));
            File.WriteAllText(Constants.UpdateDataFilePath, "{ \"version\": \"" + version + "\", \"releasenotes\": \"\" }");
            File.Delete(Constants.UpdateFilePath);
            if (withInstaller)
                File.WriteAllText(Constants.UpdateFilePath, "installer");
        }

        [Fact]
        public void UpdateIsFoundOnlyWhenNewerAndPresent()
        {
            try
            {
                Drop("1.0.4.0", true);
                Assert.True(AppUpdater.Check());

                Drop(Constants.VersionProduct, true);
                Assert.False(AppUpdater.Check());

                Drop("1.0.2.9", true);
                Assert.False(AppUpdater.Check());

                Drop("1.0.4.0", false);
                Assert.False(AppUpdater.Check());
            }
            finally
            {
                File.Delete(Constants.UpdateDataFilePath);
                File.Delete(Constants.UpdateFilePath);
            }
        }

        [Fact]
        public void ReleaseNotesBecomeFlowDocumentXaml()
        {
            const string html = "<h1>Norreria 1.0.4</h1><p>What is <b>new</b>:<br>faster &amp; <i>lighter</i></p>"
                                + "<ul><li>Safe browsing for <em>all</em> browsers</li><li>New <a href=\"https://vendor.example/notes\">filters</a></li></ul>"
                                + "<ol><li>One</li></ol>";

            var doc = XDocument.Parse(HtmlToXamlConverter.ConvertHtmlToXaml(html, true));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

            Assert.Equal(x + "FlowDocument", doc.Root.Name);
            var paragraphs = doc.Root.Elements(x + "Paragraph").ToList();
            Assert.Equal("Norreria 1.0.4", paragraphs[0].Value);
            Assert.Equal("new", paragraphs[1].Element(x + "Bold").Value);
            Assert.NotNull(paragraphs[1].Element(x + "LineBreak"));
            Assert.Equal("lighter", paragraphs[1].Element(x + "Italic").Value);
            Assert.Contains("faster & ", paragraphs[1].Value);

            var lists = doc.Root.Elements(x + "List").ToList();
            Assert.Equal("Disc", (string)lists[0].Attribute("MarkerStyle"));
            Assert.Equal("Decimal", (string)lists[1].Attribute("MarkerStyle"));
            var items = lists[0].Elements(x + "ListItem").ToList();
            Assert.Equal(new[] { "Safe browsing for all browsers", "New filters" }, items.Select(i => i.Element(x + "Paragraph").Value));
            var link = items[1].Descendants(x + "Hyperlink").Single();
            Assert.Equal("https://vendor.example/notes", (string)link.Attribute("NavigateUri"));
            Assert.Equal("filters", link.Value);
        }
    }
}
