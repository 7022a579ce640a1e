/*
 * xUnit tests of the library's Wizard and Steps controls, run inside TestPage. AddWizard builds a
 * three-step wizard in which each step holds text boxes with tab indexes 2 and 1, plus one with
 * index 0 inside a panel. NewSteps builds a Steps control with a CSS class for each position and
 * for the cell after it. The tests check the classes in the rendered step strip, how Steps finds
 * its wizard by ID or through its parents, the error for a wrong ID, and which text box gets focus
 * after a move.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using PortalCurriculo.Util.Controls.Wizard;
using Xunit;

namespace PortalCurriculo.Util.Tests
{
    public class WizardTests
    {
        private static CustomControls.Wizard AddWizard(TestPage page)
        {
            var wizard = new CustomControls.Wizard { ID = "wizard" };
            for (int i = 0; i < 3; i++)
            {
                var step = new WizardStep { ID = "step" + i, Title = "Step " + i };
                step.Controls.Add(new TextBox { ID = "late" + i, TabIndex = 2 });
                step.Controls.Add(new TextBox { ID = "early" + i, TabIndex = 1 });
                // The nested box has the lowest tab index but sits inside a panel, so it tests
                // whether focus looks only at a step's direct text boxes.
                var panel = new Panel { ID = "box" + i };
                panel.Controls.Add(new TextBox { ID = "nested" + i, TabIndex = 0 });
                step.Controls.Add(panel);
                wizard.WizardSteps.Add(step);
            }
            page.Form1.Controls.Add(wizard);
            return wizard;
        }

        private static Steps NewSteps(string wizardToNavigate)
        {
            return new Steps
            {
                WizardToNavigate = wizardToNavigate,
                PreviousStepCssClass = "prev", ActiveStepCssClass = "active", NextStepCssClass = "next",
                CellAfterPreviousStepCssClass = "afterPrev", CellAfterActiveStepCssClass = "afterActive", CellAfterNextStepCssClass = "afterNext"
            };
        }

        [Fact]
        public void StepsBesideTheWizardMarksEachStepByItsPositionAgainstTheActiveOne()
        {
            var html = new TestPage(page =>
            {
                var wizard = AddWizard(page);
                // With step 1 active, step 0 comes before it and step 2 after it, which gives the
                // prev, active and next classes.
                wizard.ActiveStepIndex = 1;
                page.Form1.Controls.Add(NewSteps("wizard"));
            }).Run();

            // Each step's cell is followed by an empty cell classed by the same position.
            Assert.Contains("<tr>\n\t\t<td class=\"prev\"><span id=\"step0\">Step 0</span></td><td class=\"afterPrev\"></td>"
                + "<td class=\"active\"><span id=\"step1\">Step 1</span></td><td class=\"afterActive\"></td>"
                + "<td class=\"next\"><span id=\"step2\">Step 2</span></td><td class=\"afterNext\"></td>\n\t</tr>", html.Replace("\r", ""));
        }

        [Fact]
        public void StepsFourLevelsInsideTheWizardFindItWithoutAnId()
        {
            var html = new TestPage(page =>
            {
                var wizard = AddWizard(page);
                wizard.DisplaySideBar = false;
                // Two panels in the layout hold the Steps, so the wizard is four levels above it.
                wizard.LayoutTemplate = new Template(container =>
                {
                    var outer = new Panel();
                    var inner = new Panel();
                    // With no ID to navigate, Steps must find the wizard among its parents.
                    inner.Controls.Add(NewSteps(null));
                    outer.Controls.Add(inner);
                    container.Controls.Add(outer);
                    container.Controls.Add(new PlaceHolder { ID = "WizardStepPlaceHolder" });
                    container.Controls.Add(new PlaceHolder { ID = "NavigationPlaceHolder" });
                });
                wizard.ActiveStepIndex = 2;
            }).Run();

            Assert.Contains("<td class=\"prev\"><span id=\"wizard_step1\">Step 1</span></td><td class=\"afterPrev\"></td><td class=\"active\">", html);
        }

        [Fact]
        public void StepsWithAWrongWizardToNavigateThrowsDuringPreRender()
        {
            var page = new TestPage(p =>
            {
                AddWizard(p);
                p.Form1.Controls.Add(NewSteps("missing"));
            });

            // The wrong ID surfaces as an ArgumentOutOfRangeException, which Page.ProcessRequest
            // wraps in an HttpUnhandledException.
            var error = Assert.Throws<HttpUnhandledException>(() => page.Run());
            Assert.IsType<ArgumentOutOfRangeException>(error.InnerException);
        }

        [Fact]
        public void WizardFocusesTheDirectTextBoxWithTheLowestTabIndexOfTheNewStep()
        {
            var html = new TestPage(page =>
            {
                var wizard = AddWizard(page);
                // After the move, focus is expected on early1 (tab index 1) rather than on nested1
                // (tab index 0), which sits inside a panel.
                page.Load += (sender, e) => wizard.MoveTo(wizard.WizardSteps[1]);
            }).Run();

            Assert.Contains("WebForm_AutoFocus('wizard_early1')", html);
        }
    }
}
