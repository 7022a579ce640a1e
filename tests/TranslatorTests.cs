/*
 * xUnit tests of Translator, run inside a TestPage with resource files read from the Resources
 * folder under the test output. Run builds a page with a label, a text box, a drop-down list, a
 * grid view and a user control, calls the given translation on Load, and returns the page once the
 * request ends. It keeps the title label in a static field for the checks. The tests cover which
 * control properties the keys fill, how the browser's Accept-Language picks the language, and
 * message and variable lookups by page or by path.
 */
using System;
using System.IO;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using PortalCurriculo.Util.Translation;
using Xunit;

namespace PortalCurriculo.Util.Tests
{
    public class MenuBase : UserControl
    {
    }

    /// <summary>
    /// Stands where ASP.NET puts the class that it compiles from Controls/Menu.ascx, which derives
    /// from the control's code-behind class.
    /// </summary>
    public class Menu : MenuBase
    {
        public Menu()
        {
            // The virtual path and the home label let the tests check that controls inside a user
            // control are translated too.
            AppRelativeVirtualPath = "~/Controls/Menu.ascx";
            Controls.Add(new Label { ID = "home" });
        }
    }

    public class TranslatorTests
    {
        public TranslatorTests()
        {
            // This constructor runs before each test and points the translator's static resource
            // folder at the copied Resources folder.
            Translator.folderResource = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
        }

        /// <summary>
        /// Static so the tests can read the label created inside the build callback after Run
        /// returns. Each Run replaces it.
        /// </summary>
        private static Label title;

        /// <summary>
        /// Runs a page whose controls hold keys of the test resource files, calling translate on
        /// load, and returns the page.
        /// </summary>
        private static TestPage Run(Action<TestPage> translate, string acceptLanguage = "en-US")
        {
            var page = new TestPage(p =>
            {
                title = new Label { ID = "title" };
                p.Form1.Controls.Add(title);
                p.Form1.Controls.Add(new TextBox { ID = "name" });
                p.Form1.Controls.Add(new Label { ID = "greeting" });
                var colors = new DropDownList { ID = "colors" };
                colors.Items.Add("Red");
                colors.Items.Add("Blue");
                p.Form1.Controls.Add(colors);
                var grid = new GridView { ID = "grid", AutoGenerateColumns = false };
                grid.Columns.Add(new BoundField { HeaderText = "Column" });
                p.Form1.Controls.Add(grid);
                p.Form1.Controls.Add(new Menu { ID = "menu" });
                p.Load += (sender, e) => translate(p);
            });
            page.Run(acceptLanguage);
            return page;
        }

        [Fact]
        public void TranslatePageSetsEachControlFromItsKey()
        {
            var page = Run(Translator.TranslatePage);

            Assert.Equal("Welcome", title.Text);
            Assert.Equal("Your name", ((TextBox)page.FindControl("name")).ToolTip);
            Assert.Equal("Curriculum Portal", ((Label)page.FindControl("greeting")).Text);
            // List items are translated by their text: the second item, added as "Blue", must read
            // "Green".
            Assert.Equal("Red,Green", ((DropDownList)page.FindControl("colors")).Items[0].Text + "," + ((DropDownList)page.FindControl("colors")).Items[1].Text);
            Assert.Equal("City", ((GridView)page.FindControl("grid")).Columns[0].HeaderText);
            Assert.Equal("Home", ((Label)page.FindControl("menu").FindControl("home")).Text);
        }

        [Fact]
        public void TranslatePageTakesTheBrowserLanguageThenItsParentThenEnglish()
        {
            // The first entry, pt-BR, is used. The "pt;q=0.8" entry is a lower-priority choice.
            Run(Translator.TranslatePage, "pt-BR,pt;q=0.8");
            Assert.Equal("Bem-vindo", title.Text);

            // A later visitor's browser picks that visitor's language.
            Run(Translator.TranslatePage, "fr-FR");
            // fr-FR falls back to English. The language follows each request, not the one before
            // it.
            Assert.Equal("Welcome", title.Text);

            Run(Translator.TranslatePage, "");
            // An empty Accept-Language leaves Translator.Language at en-US.
            Assert.Equal("en-US", Translator.Language.Name);
        }

        [Fact]
        public void TranslatePageRunsBesideAnotherRequest()
        {
            // Another request, on its own thread, has set its category and is reading the file.
            var other = new Thread(() => Translator.Category = "Messages");
            other.Start();
            other.Join();

            // The resource file is held open with FileShare.Read, so the translation must still be
            // able to read it while another handle is open.
            using (File.Open(Path.Combine(Translator.folderResource, "en-US", "Components.resx"), FileMode.Open, FileAccess.Read, FileShare.Read))
                Run(Translator.TranslatePage);
            Assert.Equal("Welcome", title.Text);
        }

        [Fact]
        public void TranslateControlSetsOnlyThatControl()
        {
            // Only the control passed to TranslateControl changes. The text box keeps its empty
            // tooltip.
            var page = Run(p => Translator.TranslateControl(p, title));

            Assert.Equal("Welcome", title.Text);
            Assert.Equal("", ((TextBox)page.FindControl("name")).ToolTip);
        }

        [Fact]
        public void TranslateMessageAndVariableReadTheirFiles()
        {
            string saved = null, pageError = null, pathError = null, otherPathError = null, variable = null;
            Run(p =>
            {
                saved = Translator.TranslateMessage("saved", p);
                pageError = Translator.TranslateMessage("error", p);
                pathError = Translator.TranslateMessage("error", "~/Default.aspx");
                // A lookup by path finds the page's message for ~/Default.aspx, the path TestPage
                // runs under, and must return null for another path.
                otherPathError = Translator.TranslateMessage("error", "~/Other.aspx");
                variable = Translator.TranslateVariable("[Name]", p);
            });

            Assert.Equal(new[] { "Saved", "Page error", "Page error", null, "Curriculum Portal" }, new[] { saved, pageError, pathError, otherPathError, variable });
        }
    }
}
