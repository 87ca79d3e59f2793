/*
 * Declares a bare page class whose Page_Load handler is empty, so loading it runs nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class TestPage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
