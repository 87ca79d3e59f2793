namespace GridViewControl
{
    public partial class GridViewUserControl
    {
        protected global::System.Web.UI.WebControls.Label lblErrorStatus;

        protected global::System.Web.UI.WebControls.GridView gvMail;

        protected global::System.Web.UI.WebControls.Button btnSelectIds;

        protected global::System.Web.UI.WebControls.Label lblSelectedEmails;
    }
}
