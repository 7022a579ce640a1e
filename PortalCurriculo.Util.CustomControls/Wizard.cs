/*
 * Moves input focus to a text box each time the wizard enters a step.
 */
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PortalCurriculo.Util.CustomControls
{
    public class Wizard : System.Web.UI.WebControls.Wizard
    {
        protected override void OnActiveStepChanged(object source, System.EventArgs e)
        {
            base.OnActiveStepChanged(source, e);
            // Only direct children of the step whose exact type is TextBox are considered, so
            // nested or derived text boxes are skipped. The lowest TabIndex wins, and ties go to
            // the earliest in control order because OrderBy is stable.
            var controlsOnActiveStep = WizardSteps[ActiveStepIndex].Controls.Cast<Control>().Where(control => control.GetType().Equals(typeof(TextBox))).ToList();
            if (controlsOnActiveStep.Count == 0)
                return;
            var textBoxToFocus = controlsOnActiveStep.Cast<TextBox>().OrderBy(textBox => textBox.TabIndex).FirstOrDefault();
            if (textBoxToFocus != null)
                textBoxToFocus.Focus();
        }
    }
}
