using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GridViewWebpart
{
    ///<summary>
    /// Class for the WebPart hosting the grid view user control
    ///</summary>
    public class GridViewWebpartClass : WebPart
    {
        #region class variables

        //declare a usercontrol object
        UserControl WebUserControl;

        #endregion

        #region overriden webpart methods

        protected override void CreateChildControls()
        {
            // Any load failure is discarded here, so the part renders with no children instead of
            // breaking the page.
            try
            {
                AddUserControl();
            }
            catch (Exception)
            {
            }
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            try
            {
                // Errors thrown while children render are discarded, so the part may output
                // partial or no markup.
                RenderChildren(output);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Load the grid view usercontrol and add it to the webpart controls
        /// </summary>
        private void AddUserControl()
        {
            // The cast throws if the loaded control is not a UserControl, and a missing template
            // makes LoadControl throw rather than return null; either exception is swallowed by
            // CreateChildControls, leaving the part empty.
            WebUserControl = (UserControl)Page.LoadControl("/_controltemplates/GridViewUserControl.ascx");
            if (WebUserControl == null)
                Page.Response.Write("usercontrol null");
            else
                Controls.Add(WebUserControl);
        }
        #endregion
    }

}
