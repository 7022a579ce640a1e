/*
 * Renders a one-row table of an ASP.NET Wizard's step names and styles each step by where it sits
 * relative to the wizard's active step. TargetWizard finds the wizard, and OnPreRender builds the
 * table from its steps and adds it to this control's children. Each step gives two cells: a cell
 * holding a label, then an empty cell with its own style.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PortalCurriculo.Util.Controls.Wizard
{
    public sealed class Steps : WebControl
    {
        private System.Web.UI.WebControls.Wizard parentWizard;
        /// <summary>
        /// ID of the wizard to look up through Parent.FindControl; when empty, the fourth ancestor
        /// is used instead.
        /// </summary>
        public string WizardToNavigate { get; set; }
        [DefaultValue("")]
        [CssClassProperty]
        public string ActiveStepCssClass { get; set; }
        [DefaultValue("")]
        [CssClassProperty]
        public string PreviousStepCssClass { get; set; }
        [DefaultValue("")]
        [CssClassProperty]
        public string NextStepCssClass { get; set; }
        [DefaultValue("")]
        [CssClassProperty]
        public string CellAfterActiveStepCssClass { get; set; }
        [DefaultValue("")]
        [CssClassProperty]
        public string CellAfterPreviousStepCssClass { get; set; }
        [DefaultValue("")]
        [CssClassProperty]
        public string CellAfterNextStepCssClass { get; set; }
        /// <summary>
        /// Resolves the wizard again on every access and overwrites parentWizard. If neither lookup
        /// yields a Wizard, it throws ArgumentOutOfRangeException.
        /// </summary>
        private System.Web.UI.WebControls.Wizard TargetWizard
        {
            get
            {
                if (!string.IsNullOrEmpty(WizardToNavigate))
                    parentWizard = this.Parent.FindControl(WizardToNavigate) as System.Web.UI.WebControls.Wizard;
                else
                    parentWizard = this.Parent.Parent.Parent.Parent as System.Web.UI.WebControls.Wizard;

                if (parentWizard != null)
                    return parentWizard;

                throw new ArgumentOutOfRangeException(WizardToNavigate + " could not be found");
            }

        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Table t = new Table();
            TableRow tr = new TableRow();

            // With activeIndex 2, steps 0 and 1 get PreviousStepCssClass, step 2 gets
            // ActiveStepCssClass and step 3 onward gets NextStepCssClass.
            var activeIndex = TargetWizard.ActiveStepIndex;
            var stepCounter = 0;
            foreach (WizardStep step in TargetWizard.WizardSteps)
            {
                TableCell cell = new TableCell();
                Label l = new Label { Text = step.Name, ID = step.ID };
                cell.CssClass = stepCounter < activeIndex ? PreviousStepCssClass : stepCounter == activeIndex ? ActiveStepCssClass : NextStepCssClass;
                cell.Controls.Add(l);
                tr.Cells.Add(cell);
                // The empty cell after each step, the last one included, uses the matching
                // CellAfter class, so its style can follow the step before it.
                var arrowCell = new TableCell() { CssClass = stepCounter < activeIndex ? CellAfterPreviousStepCssClass : stepCounter == activeIndex ? CellAfterActiveStepCssClass : CellAfterNextStepCssClass };
                tr.Cells.Add(arrowCell);

                stepCounter++;
            }

            t.Rows.Add(tr);
            // Building the table in PreRender, after postback events have run, means it shows the
            // wizard's ActiveStepIndex as updated by those events.
            this.Controls.Add(t);

        }
    }
}
