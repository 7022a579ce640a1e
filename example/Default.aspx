<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="DefaultPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>PortalCurriculo.Util</title>
    <style>
        .previous { color: #888; } .active { font-weight: bold; background: #def; } .next { color: #bbb; }
        .afterPrevious:after, .afterActive:after, .afterNext:after { content: " > "; }
        .popupOut { border-top: 1px solid #888; } .popupIn { padding: 4px; background: #ffd; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <h1><asp:Label ID="title" runat="server" /></h1>

        <pcw:Steps ID="steps" runat="server" WizardToNavigate="wizard"
            PreviousStepCssClass="previous" ActiveStepCssClass="active" NextStepCssClass="next"
            CellAfterPreviousStepCssClass="afterPrevious" CellAfterActiveStepCssClass="afterActive" CellAfterNextStepCssClass="afterNext" />
        <pc:Wizard ID="wizard" runat="server" DisplaySideBar="false">
            <WizardSteps>
                <asp:WizardStep ID="personal" runat="server">
                    <asp:TextBox ID="txtSurname" runat="server" TabIndex="2" />
                    <asp:TextBox ID="txtName" runat="server" TabIndex="1" />
                </asp:WizardStep>
                <asp:WizardStep ID="contact" runat="server">
                    <asp:TextBox ID="txtPhone" runat="server" TabIndex="4" />
                    <asp:TextBox ID="txtEmail" runat="server" TabIndex="3" />
                </asp:WizardStep>
                <asp:WizardStep ID="finish" runat="server">
                    <asp:TextBox ID="txtNotes" runat="server" TabIndex="5" />
                </asp:WizardStep>
            </WizardSteps>
        </pc:Wizard>

        <p>
            <asp:Label ID="lblCpf" runat="server" AssociatedControlID="txtCpf" />
            <asp:TextBox ID="txtCpf" runat="server" />
            <pc:MaskedEdit ID="maskCpf" runat="server" Type="CPF" OnInvalidCssClass="invalid" />
            <pc:MaskEditValidator ID="valCpf" runat="server" ControlExtender="maskCpf" ControlToValidate="txtCpf"
                IsValidEmpty="false" ValidationGroup="documents" />
            <asp:Label ID="lblBirthday" runat="server" AssociatedControlID="txtBirthday" />
            <asp:TextBox ID="txtBirthday" runat="server" />
            <pc:MaskedEdit ID="maskBirthday" runat="server" Type="Birthday" Culture="pt-BR" OnInvalidCssClass="invalid" />
            <pc:MaskEditValidator ID="valBirthday" runat="server" ControlExtender="maskBirthday" ControlToValidate="txtBirthday"
                ValidationGroup="documents" OnMaskedEditServerValidator="AtLeastFourteen" />
            <asp:Button ID="btnCheck" runat="server" ValidationGroup="documents" />
        </p>

        <pc:ListView ID="people" runat="server">
            <LayoutTemplate>
                <table>
                    <tr><th><asp:LinkButton ID="sortCity" runat="server" OnClick="SortByCity" /></th><th><asp:Label ID="lblPersonName" runat="server" /></th></tr>
                    <asp:PlaceHolder ID="itemPlaceholder" runat="server" />
                </table>
            </LayoutTemplate>
            <ItemTemplate>
                <tr><td><%# Eval("Address.City") %></td><td><%# Eval("Name") %></td></tr>
            </ItemTemplate>
        </pc:ListView>

        <pc:Popup ID="popup" runat="server" CssClassDivOut="popupOut" CssClassDivInside="popupIn" EnableViewState="false">
            <asp:Label ID="lblPopup" runat="server" />
        </pc:Popup>

        <p>
            <asp:TextBox ID="txtUser" runat="server" />
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            <asp:Button ID="btnPassword" runat="server" OnClick="CheckPassword" />
            <asp:Label ID="lblPassword" runat="server" />
        </p>
    </form>
</body>
</html>
