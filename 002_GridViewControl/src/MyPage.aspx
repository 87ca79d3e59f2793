<%@ Page Language="C#" AutoEventWireup="true" Inherits="TestPage" %>
<%@ Register TagPrefix="uc" TagName="GridViewUserControl" Src="~/GridViewControl/GridViewUserControl.ascx" %>
<html>
<body>
    <form id="form1" runat="server">
        <uc:GridViewUserControl ID="GridViewUserControl1" runat="server" />
    </form>
</body>
</html>
