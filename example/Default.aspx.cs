/*
 * Code-behind for a demo page that lists three fixed people in the people control, sorting them by
 * name on the first request and by city when SortByCity runs, and that translates the page on
 * every load. It also styles the popup before rendering, accepts a pt-BR date only when it falls
 * at least fourteen years ago, and reports whether a user name and password pass
 * PasswordPolicy.StrongPolicy, along with the password's strength and pseudo-entropy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using PortalCurriculo.Util.PasswordComplexity;
using PortalCurriculo.Util.Security;
using PortalCurriculo.Util.Translation;

public partial class DefaultPage : Page
{
    public class Address
    {
        public string City { get; set; }
    }

    public class Person
    {
        public string Name { get; set; }

        public Address Address { get; set; }
    }

    private static readonly List<Person> People = new List<Person>
    {
        new Person { Name = "Ana", Address = new Address { City = "Recife" } },
        new Person { Name = "Bruno", Address = new Address { City = "Curitiba" } },
        new Person { Name = "Carla", Address = new Address { City = "Natal" } }
    };

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
            people.OrderBy(People, PortalCurriculo.Util.CustomControls.ListView.Order.Ascending, "Name");
        Translator.TranslatePage(this);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        popup.ApplyStyle();
    }

    protected void SortByCity(object sender, EventArgs e)
    {
        // Per the tests, this overload sorts descending the first time and then alternates,
        // keeping the current order in the sortCity link's order attribute.
        people.OrderBy(People, "sortCity", "Address.City");
    }

    protected void AtLeastFourteen(object sender, ServerValidateEventArgs args)
    {
        // An empty value passes. Other text is parsed as a pt-BR date (day first) and must fall on
        // or before the same day fourteen years back, so a person who turns fourteen today passes.
        args.IsValid = args.Value.Length == 0 || DateTime.Parse(args.Value, new CultureInfo("pt-BR")) <= DateTime.Today.AddYears(-14);
    }

    protected void CheckPassword(object sender, EventArgs e)
    {
        var password = new Password();
        var accepted = password.CheckPasswordMeetsPolicyRequirements(txtUser.Text, txtPassword.Text, PasswordPolicy.StrongPolicy());
        // The translated message serves as a format string that receives the strength as argument
        // 0 and the pseudo-entropy as argument 1.
        lblPassword.Text = string.Format(Translator.TranslateMessage(accepted ? "accepted" : "rejected", this),
            password.GetPasswordStrength(txtPassword.Text), password.GetPasswordPseudoEntropy(txtPassword.Text));
    }
}
