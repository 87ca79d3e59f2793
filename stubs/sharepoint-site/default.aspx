<%-- Stand-in for a SharePoint web part page, which can't be had here: one GridViewWebpartClass in a
     server form. Mono's System.Web has no web part zones, so the page does what a zone's chrome does
     and no more: it renders the part's contents. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Reflection" %>
<%@ Register TagPrefix="wp" Namespace="GridViewWebpart" Assembly="GridViewWebpart" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        zone.SetRenderMethodDelegate(delegate(HtmlTextWriter writer, Control container)
        {
            typeof(WebControl).GetMethod("RenderContents", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(part, new object[] { writer });
        });
    }
</script>
<html>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="zone" runat="server"><wp:GridViewWebpartClass ID="part" runat="server" /></asp:PlaceHolder>
    </form>
</body>
</html>
