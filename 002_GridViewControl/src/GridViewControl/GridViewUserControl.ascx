<%@ Control Language="C#" AutoEventWireup="true" Inherits="GridViewControl.GridViewUserControl" %>
<asp:Label ID="lblErrorStatus" runat="server" />
<asp:GridView ID="gvMail" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowSorting="true"
    OnPageIndexChanging="gvMail_PageIndexChanging" OnSorting="gvMail_Sorting">
    <Columns>
        <asp:TemplateField>
            <ItemTemplate><asp:CheckBox ID="chkRow" runat="server" /></ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="Title" HeaderText="Employee Id" SortExpression="Title" />
        <asp:BoundField DataField="EmployeeName" HeaderText="Name" SortExpression="EmployeeName" />
        <asp:BoundField DataField="EmployeeDesignation" HeaderText="Designation" SortExpression="EmployeeDesignation" />
        <asp:TemplateField HeaderText="Email" SortExpression="EmployeeEmail">
            <ItemTemplate><asp:Label ID="lblEmail" runat="server" Text='<%# Eval("EmployeeEmail") %>' /></ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<asp:Button ID="btnSelectIds" runat="server" Text="Select Emails" OnClick="btnSelectIds_Click" />
<asp:Label ID="lblSelectedEmails" runat="server" />
