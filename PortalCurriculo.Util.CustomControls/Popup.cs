using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PortalCurriculo.Util.CustomControls
{
    /// <summary>
    /// Panel that on load moves its children into an inner panel and puts an empty outer panel
    /// before it, each with its own CSS class.
    /// </summary>
    public class Popup : Panel
    {
        public string CssClassDivOut { private get; set; }
        public string CssClassDivInside { private get; set; }

        protected override void OnLoad(System.EventArgs e)
        {
            var outPanel = new Panel { CssClass = CssClassDivOut };
            var insidePanel = new Panel { CssClass = CssClassDivInside };

            // Copied to a list first, because adding a control elsewhere removes it from Controls
            // during enumeration.
            var childControls = Controls.Cast<Control>().Where(control => control != null).ToList();

            foreach (Control c in childControls)
            {
                insidePanel.Controls.Add(c);
            }

            Controls.Clear();
            Controls.Add(outPanel);
            Controls.Add(insidePanel);

            base.OnLoad(e);
        }

        public void ApplyStyle()
        {
            // Valid only after OnLoad, when Controls[0] is the outer panel. Its Width's number is
            // used for both negative margins, since Width itself already ends in its unit.
            var panel = (Panel)Controls[0];
            panel.Attributes.Add("style", "margin-top:-" + panel.Width.Value + "px;margin-left:-" + panel.Width.Value + "px");
        }
    }
}
