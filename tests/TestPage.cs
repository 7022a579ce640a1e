using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Xunit;

// The translator keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PortalCurriculo.Util.Tests
{
    /// <summary>
    /// A page whose controls are built in code, run through its whole lifecycle by
    /// Page.ProcessRequest as ASP.NET runs Default.aspx, with no web server.
    /// </summary>
    public class TestPage : Page
    {
        public readonly HtmlForm Form1 = new HtmlForm { ID = "form1" };
        private readonly Action<TestPage> build;

        static TestPage()
        {
            // What a web host tells ASP.NET about the application: its folder and virtual root.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
        }

        public TestPage(Action<TestPage> build)
        {
            this.build = build;
            AppRelativeVirtualPath = "~/Default.aspx";
        }

        protected override void OnInit(EventArgs e)
        {
            Controls.Add(Form1);
            build(this);
            base.OnInit(e);
        }

        /// <summary>
        /// Runs a GET of Default.aspx from a browser that sends the given Accept-Language, and
        /// returns the HTML.
        /// </summary>
        public string Run(string acceptLanguage = "")
        {
            var writer = new StringWriter();
            var context = new HttpContext(new BrowserRequest(acceptLanguage, writer));
            HttpContext.Current = context;
            ProcessRequest(context);
            context.Response.Flush();
            HttpContext.Current = null;
            return writer.ToString();
        }

        private class BrowserRequest : SimpleWorkerRequest
        {
            private readonly string acceptLanguage;

            public BrowserRequest(string acceptLanguage, TextWriter output) : base("Default.aspx", "", output)
            {
                this.acceptLanguage = acceptLanguage;
            }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderUserAgent ? "Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0"
                    : index == HeaderAcceptLanguage ? acceptLanguage : base.GetKnownRequestHeader(index);
            }
        }
    }

    /// <summary>
    /// A template built by a delegate, as a page's markup builds one.
    /// </summary>
    public class Template : ITemplate
    {
        private readonly Action<Control> instantiateIn;

        public Template(Action<Control> instantiateIn)
        {
            this.instantiateIn = instantiateIn;
        }

        public void InstantiateIn(Control container)
        {
            instantiateIn(container);
        }
    }
}
