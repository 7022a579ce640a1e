/*
 * xUnit tests that run the library's ListView, MaskedEdit, MaskEditValidator and Popup controls
 * inside a TestPage and check their state or rendered HTML. Helpers build each page:
 * RenderListView adds a ListView whose items print each city followed by a semicolon,
 * RunMaskedEdit adds a text box and an extender, and RunValidator wires a validator to a pt-BR
 * masked field and validates on LoadComplete. Each test builds fresh controls and data, so no test
 * depends on another's page.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using PortalCurriculo.Util.CustomControls;
using Xunit;
using ListView = PortalCurriculo.Util.CustomControls.ListView;

namespace PortalCurriculo.Util.Tests
{
    public class CustomControlsTests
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

        private static List<Person> People()
        {
            // The cities start out of alphabetical order, so an ascending sort must move them to
            // Curitiba, Natal, Recife. The names follow the same order as the cities.
            return new[] { "Recife", "Curitiba", "Natal" }.Select(city => new Person { Name = "From " + city, Address = new Address { City = city } }).ToList();
        }

        /// <summary>
        /// Runs a page with a ListView that lists each person's city after a "sortCity" header
        /// link, sorting it on load, and returns the HTML.
        /// </summary>
        private static string RenderListView(System.Action<ListView> sort)
        {
            return new TestPage(page =>
            {
                var listView = new ListView
                {
                    ID = "people",
                    LayoutTemplate = new Template(container =>
                    {
                        container.Controls.Add(new LinkButton { ID = "sortCity", Text = "City" });
                        container.Controls.Add(new PlaceHolder { ID = "itemPlaceholder" });
                    }),
                    ItemTemplate = new Template(container =>
                    {
                        var city = new Literal();
                        // Each item writes its city and a ';', so the rendered order reads as one
                        // string such as "Curitiba;Natal;Recife;".
                        city.DataBinding += (sender, e) => city.Text = DataBinder.Eval(((ListViewDataItem)container).DataItem, "Address.City") + ";";
                        container.Controls.Add(city);
                    })
                };
                page.Form1.Controls.Add(listView);
                // Sorting on Load runs after OnInit has added the control, as a page's own
                // Page_Load would.
                page.Load += (sender, e) => sort(listView);
            }).Run();
        }

        [Fact]
        public void ListViewOrderBySortsByANestedPropertyBothWays()
        {
            Assert.Contains("Curitiba;Natal;Recife;", RenderListView(listView => listView.OrderBy(People(), ListView.Order.Ascending, "Address.City")));
            // All three cities differ, so descending is the exact reverse of ascending.
            Assert.Contains("Recife;Natal;Curitiba;", RenderListView(listView => listView.OrderBy(People(), ListView.Order.Descending, "Address.City")));
        }

        [Fact]
        public void ListViewOrderByLinkSortsDescendingFirstThenTogglesTheOrderKeptInTheLink()
        {
            var orders = new List<string>();
            var html = RenderListView(listView =>
            {
                // The name sort comes first. The two link sorts that follow must give desc and
                // then asc, with the order attribute read back from the link after each.
                listView.OrderBy(People(), ListView.Order.Ascending, "Name");
                var link = (LinkButton)listView.FindControl("sortCity");
                listView.OrderBy(People(), "sortCity", "Address.City");
                // DataSource is read straight after the first link sort, before data binding, to
                // see the list that call set: descending by city.
                orders.Add(link.Attributes["order"] + ":" + string.Join(";", ((List<Person>)listView.DataSource).Select(person => person.Address.City)));
                listView.OrderBy(People(), "sortCity", "Address.City");
                orders.Add(link.Attributes["order"]);
            });

            Assert.Equal(new[] { "desc:Recife;Natal;Curitiba", "asc" }, orders);
            // The rendered page keeps the last order on the link and the list sorted ascending.
            Assert.Contains("order=\"asc\"", html);
            Assert.Contains("Curitiba;Natal;Recife;", html);
        }

        private static MaskedEdit RunMaskedEdit(MaskedEdit maskedEdit)
        {
            new TestPage(page =>
            {
                page.Form1.Controls.Add(new TextBox { ID = "field" });
                page.Form1.Controls.Add(maskedEdit);
            }).Run();
            return maskedEdit;
        }

        [Fact]
        public void MaskedEditFillsMaskMaskTypeAndCultureNameFromTypeOnLoad()
        {
            // CPF is expected to get the mask "999999999-99", no mask type and no culture name.
            var cpf = RunMaskedEdit(new MaskedEdit { Type = MaskedEdit.MaskedEditType.CPF });
            Assert.Equal("999999999-99", cpf.Mask);
            Assert.Equal(MaskedEditType.None, ((MaskedEditExtender)cpf).MaskType);
            Assert.Null(((MaskedEditExtender)cpf).CultureName);

            // Birthday with a pt-BR culture yields a date mask and copies the culture's name into
            // CultureName.
            var birthday = RunMaskedEdit(new MaskedEdit { Type = MaskedEdit.MaskedEditType.Birthday, Culture = new CultureInfo("pt-BR") });
            Assert.Equal("99/99/9999", birthday.Mask);
            Assert.Equal(MaskedEditType.Date, ((MaskedEditExtender)birthday).MaskType);
            Assert.Equal("pt-BR", ((MaskedEditExtender)birthday).CultureName);

            // A mask set by hand is kept instead of the type's default.
            Assert.Equal("99-99", RunMaskedEdit(new MaskedEdit { Type = MaskedEdit.MaskedEditType.CPF, Mask = "99-99" }).Mask);
        }

        /// <summary>
        /// Validates the text of a field masked as the given type in pt-BR, as a page does on
        /// postback, and returns the HTML.
        /// </summary>
        private static string RunValidator(MaskEditValidator validator, MaskedEdit.MaskedEditType type, string text)
        {
            validator.ID = "validator";
            validator.ControlToValidate = "field";
            // ControlExtender names the MaskedEdit that RunValidator adds to the page with the ID
            // "mask".
            validator.ControlExtender = "mask";
            validator.EmptyValueMessage = "Required";
            validator.InvalidValueMessage = "Invalid";
            return new TestPage(page =>
            {
                // AJAX Control Toolkit extenders need a ScriptManager on the page.
                page.Form1.Controls.Add(new ScriptManager());
                page.Form1.Controls.Add(new TextBox { ID = "field", Text = text });
                page.Form1.Controls.Add(new MaskedEdit { ID = "mask", Type = type, Culture = new CultureInfo("pt-BR"), OnInvalidCssClass = "invalid" });
                page.Form1.Controls.Add(validator);
                // Validating on LoadComplete lets every control finish loading before the
                // validator reads the field's text.
                page.LoadComplete += (sender, e) => page.Validate();
            }).Run();
        }

        private static MaskEditValidator Validated(MaskedEdit.MaskedEditType type, string text, bool isValidEmpty = true)
        {
            // IsValidEmpty defaults to true here, so only callers that pass false test an empty
            // required value.
            var validator = new MaskEditValidator { IsValidEmpty = isValidEmpty };
            RunValidator(validator, type, text);
            return validator;
        }

        [Fact]
        public void MaskEditValidatorChecksCpfAndCnpjCheckDigits()
        {
            var validator = new MaskEditValidator { InvalidValueBlurredMessage = "*" };
            // By the standard CPF rule the check digits after 111444777 are 3 and 5 (162 mod 11 =
            // 8, and 11 - 8 = 3; 204 mod 11 = 6, and 11 - 6 = 5), so "-36" must fail. The
            // validator is then expected to report InvalidValueMessage as ErrorMessage and
            // InvalidValueBlurredMessage as Text, and to render a script that sets the field's
            // invalid CSS class.
            var html = RunValidator(validator, MaskedEdit.MaskedEditType.CPF, "111.444.777-36");
            Assert.False(validator.IsValid);
            Assert.Equal("Invalid", validator.ErrorMessage);
            Assert.Equal("*", validator.Text);
            Assert.Contains("MaskedEditSetCssClass(validator,'invalid');", html);

            Assert.True(Validated(MaskedEdit.MaskedEditType.CPF, "111.444.777-35").IsValid);
            Assert.True(Validated(MaskedEdit.MaskedEditType.CNPJ, "11.222.333/0001-81").IsValid);
            // Swapping the two check digits of a valid CNPJ must make it fail.
            Assert.False(Validated(MaskedEdit.MaskedEditType.CNPJ, "11.222.333/0001-18").IsValid);
        }

        [Fact]
        public void MaskEditValidatorRejectsAnEmptyRequiredValueAndAcceptsAnOptionalOne()
        {
            // Text of only spaces counts as empty, so with IsValidEmpty false the validator fails
            // and shows EmptyValueMessage.
            var required = Validated(MaskedEdit.MaskedEditType.CPF, "  ", false);
            Assert.False(required.IsValid);
            Assert.Equal("Required", required.Text);

            Assert.True(Validated(MaskedEdit.MaskedEditType.CPF, "").IsValid);
        }

        [Fact]
        public void MaskEditValidatorChecksDatesAndBirthdaysInTheCulture()
        {
            Assert.True(Validated(MaskedEdit.MaskedEditType.Birthday, "25/12/1990").IsValid);
            // A birthday in 1990 passes, while one in 1900 and one tomorrow must both fail.
            // Tomorrow's date is formatted as dd/MM/yyyy to match the pt-BR field.
            Assert.False(Validated(MaskedEdit.MaskedEditType.Birthday, "25/12/1900").IsValid);
            Assert.False(Validated(MaskedEdit.MaskedEditType.Birthday, System.DateTime.Today.AddDays(1).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)).IsValid);
            // 31 February is not a real day, so even a plain date fails.
            Assert.False(Validated(MaskedEdit.MaskedEditType.Date, "31/02/2000").IsValid);
        }

        [Fact]
        public void MaskEditValidatorAppliesTheExpressionThenTheServerValidatorEvent()
        {
            var pattern = new MaskEditValidator { ValidationExpression = @"^\d{3}\.\d{3}\.\d{3}-\d{2}$" };
            // The same digits without the dots and dash fail the expression.
            RunValidator(pattern, MaskedEdit.MaskedEditType.CPF, "11144477735");
            Assert.False(pattern.IsValid);

            var sender = "";
            var server = new MaskEditValidator();
            // The handler receives the text box as sender and the field's text as args.Value.
            // Setting IsValid to false must make the validator fail and show InvalidValueMessage
            // as its text.
            server.MaskedEditServerValidator += (textBox, args) =>
            {
                sender = ((TextBox)textBox).ID;
                args.IsValid = args.Value != "111.444.777-35";
            };
            RunValidator(server, MaskedEdit.MaskedEditType.CPF, "111.444.777-35");
            Assert.False(server.IsValid);
            Assert.Equal("field", sender);
            Assert.Equal("Invalid", server.Text);
        }

        [Fact]
        public void MaskEditValidatorLeavesNumbersToTheToolkitCheck()
        {
            // A letter in a Number field must still fail.
            Assert.False(Validated(MaskedEdit.MaskedEditType.Number, "12a").IsValid);
        }

        [Fact]
        public void PopupMovesItsChildrenIntoAnInnerPanelAfterAnEmptyOuterOneThatApplyStyleShifts()
        {
            var html = new TestPage(page =>
            {
                var popup = new Popup { ID = "popup", CssClassDivOut = "out", CssClassDivInside = "in" };
                popup.Controls.Add(new Literal { Text = "content" });
                page.Form1.Controls.Add(popup);
                page.LoadComplete += (sender, e) =>
                {
                    ((Panel)popup.Controls[0]).Width = Unit.Pixel(300);
                    // The Popup's first child is treated as its outer Panel. A width of 300 px is
                    // set before ApplyStyle, and the asserted HTML shows negative top and left
                    // margins of the same 300 px.
                    popup.ApplyStyle();
                };
            }).Run();

            // Carriage returns are removed so the expected markup matches whatever line endings
            // are rendered. The empty outer div comes before the inner div that now holds the
            // content.
            Assert.Contains("<div id=\"popup\">\n\t<div class=\"out\" style=\"width:300px;margin-top:-300px;margin-left:-300px\">\n\n\t</div><div class=\"in\">\n\t\tcontent\n\t</div>", html.Replace("\r", ""));
        }
    }
}
