/*
 * Holds a WizardStep together with a string identifier; the constructor sets both, and both stay
 * writable afterwards.
 */
using System.Web.UI.WebControls;

namespace PortalCurriculo.Util.Controls.Wizard
{
    public class NavigationBarItem
    {
        public WizardStep Step { get; set; }

        public string Id { get; set; }

        public NavigationBarItem(string id, WizardStep step)
        {
            this.Id = id;
            this.Step = step;
        }
    }
}
