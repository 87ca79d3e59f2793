/*
 * On first load the control builds a four-column string table, stores it in session, fills it from
 * the SharePoint list "EmployeeList" and binds it to gvMail, five rows per page, sorted by Title.
 * Later postbacks read that session table again: paging rebuilds a view with the sort saved in
 * view state, and sorting flips the direction when the same column is chosen twice. The button
 * joins the email labels of checked rows into one comma-separated message. GetData writes into
 * Session[GridValues], so the table must be stored there before GetData runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;

namespace GridViewControl
{
    public partial class GridViewUserControl : System.Web.UI.UserControl
    {
        // Define a constant to reference the session based datatable
        private const string GridValues = "GridValues";
        /// <summary>
        /// Set only during the first load. On postbacks it is null, and the handlers read the table
        /// from Session instead.
        /// </summary>
        private DataTable dtBulkMail;

        public void Page_Load(Object Sender, EventArgs E)
        {
            

            // Rebinding on every postback would recreate the rows and drop the checkbox choices
            // that btnSelectIds_Click reads.
            if (!Page.IsPostBack)
            {
                dtBulkMail = CreateDataTable();
                // This must come before GetData, which adds its rows to the session table and has
                // no table parameter.
                Session[GridValues] = dtBulkMail;
                GetData();
               
                gvMail.PageSize = 5;
                gvMail.DataSource = ((DataTable)Session[GridValues]).DefaultView;
                // GridView.Sort raises the Sorting event, so gvMail_Sorting saves Title/asc in
                // view state and binds a sorted view before the DataBind below.
                gvMail.Sort("Title", SortDirection.Ascending);
                gvMail.DataBind();
            }
        }
        
        #region To fetch items from Sharepoint data list using SPQuery

        /// <summary>
        /// The column names must match the ones AddDataToTable writes and the grid columns bind to.
        /// Every value is stored as a string.
        /// </summary>
        private DataTable CreateDataTable()
        {
            DataTable dataTableRetVal = new DataTable();
            DataColumn dataColumns;
            dataColumns = new DataColumn();
            dataColumns.DataType = System.Type.GetType("System.String");
            dataColumns.ColumnName = "Title";
            dataTableRetVal.Columns.Add(dataColumns);

            dataColumns =new DataColumn();
            dataColumns.DataType =System.Type.GetType("System.String");
            dataColumns.ColumnName = "EmployeeName";
            dataTableRetVal.Columns.Add(dataColumns);

            dataColumns =new DataColumn();
            dataColumns.DataType =System.Type.GetType("System.String");
            dataColumns.ColumnName = "EmployeeDesignation";
            dataTableRetVal.Columns.Add(dataColumns);

            dataColumns =new DataColumn();
            dataColumns.DataType =System.Type.GetType("System.String");
            dataColumns.ColumnName = "EmployeeEmail";
            dataTableRetVal.Columns.Add(dataColumns);            

            return dataTableRetVal;
        }

        /// <summary>
        /// The id argument is stored in the Title column. The row is appended to whichever table is
        /// passed in.
        /// </summary>
        private void AddDataToTable(string EmployeeId,string EmployeeName,string EmployeeDesignation,string EmployeeEmail,DataTable dtTable)
        {
            DataRow dataRow;
            dataRow = dtTable.NewRow();
            dataRow["Title"] = EmployeeId;
            dataRow["EmployeeName"] = EmployeeName;
            dataRow["EmployeeDesignation"] = EmployeeDesignation;
            dataRow["EmployeeEmail"] = EmployeeEmail;
            dtTable.Rows.Add(dataRow);
        }

        /// <summary>
        /// Reads every item the unfiltered query returns and copies four fields into the session
        /// table, writing an empty string for any null field.
        /// </summary>
        protected void GetData()
        {
            // Runs as the current user, so the list is read only when that user has access to it.
            {
                using (SPSite site = new SPSite("http://sharepoint.example:5555"))
                {
                    using (SPWeb web = site.OpenWeb())
                    {
                        SPList spList = web.Lists["EmployeeList"];
                        SPQuery oQuery = new SPQuery();
                        SPListItemCollection items = spList.GetItems(oQuery);
                        string sTitle = string.Empty ,sEmployeeName =string.Empty , sEmployeeDesignation = string.Empty,
                            sEmployeeEmail= string.Empty;
                        // An empty list adds no rows, so the grid binds to an empty table.
                        if (items.Count > 0)
                            {
                                for (int i = 0; i < items.Count; i++)
                                {
                                    SPListItem item = items[i];
                                   // The fields are reset for each item so that a value from the
                                   // previous item is not carried into a row whose field is null.
                                   sTitle = string.Empty;
                                   sEmployeeName = string.Empty;
                                   sEmployeeDesignation = string.Empty;
                                   sEmployeeEmail = string.Empty;
                                   if (item["Title"] != null)
                                   {
                                       sTitle = item["Title"].ToString();
                                   }
                                   if (item["EmployeeName"] != null)
                                   {
                                       sEmployeeName= item["EmployeeName"].ToString();
                                   }
                                 
                                   if (item["EmployeeDesignation"] != null)
                                   {
                                       sEmployeeDesignation = item["EmployeeDesignation"].ToString();
                                   }

                                   if (item["EmployeeEmail"] != null)
                                   {
                                       sEmployeeEmail= item["EmployeeEmail"].ToString();
                                   }

                                   AddDataToTable(sTitle,
                                                  sEmployeeName,
                                                  sEmployeeDesignation,
                                                  sEmployeeEmail,
                                                  (DataTable)Session[GridValues]);
                                }
                            }
                    }
                }
            }
        }

        protected void btnSelectIds_Click(object sender, EventArgs e)
        {

            try
            {
                string strIds = string.Empty;
                // GridView.Rows holds only the rows of the page being shown, so checked rows on
                // other pages are not collected.
                foreach (GridViewRow gvr in gvMail.Rows)
                {
                    CheckBox chk = (CheckBox)gvr.FindControl("chkRow");
                    if (chk.Checked)
                    {
                        // The controls named chkRow and lblEmail come from the grid's templates.
                        // If either is missing, a cast or null access throws and the catch block
                        // reports it.
                        strIds +=  ((Label)gvr.FindControl("lblEmail")).Text+ ",";
                    }
                }
                if (strIds.Length > 2)
                {
                    lblSelectedEmails.Text = "Selected Emails are: " + strIds.Substring(0, strIds.Length - 1);
                }
            }
            catch (Exception ex)
            {
                lblErrorStatus.Text = ex.Message;
            }
        }
        protected void gvMail_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvMail.PageIndex = e.NewPageIndex;
            // Rebinds from the session copy because the grid keeps no data source across
            // postbacks.
            DataTable dt =(DataTable)Session[GridValues];
            DataView dataView = new DataView(dt);
            // The saved sort is applied only when both parts are present. Otherwise the view keeps
            // the table's row order.
            if (!(ViewState["SortExpression"] == null || ViewState["SortDirection"] == null))
                dataView.Sort = ViewState["SortExpression"] + " " + ViewState["SortDirection"];
            gvMail.DataSource = dataView;
            gvMail.DataBind();
        }

        #endregion

        protected void gvMail_Sorting(object sender, GridViewSortEventArgs e)
        {
            Sorting(e);
        }
        /// <summary>
        /// This code block of code will be used sorting the gridview
        /// </summary>
        /// <param name="e">represent the GridviewSortEvents properties</param>
        private void Sorting(GridViewSortEventArgs e)
        {
            DataTable dt = (DataTable)Session[GridValues];
            string SortExpression = string.Empty;
            string SortDirection = "asc";
            string SortOrder = "asc";
            if (ViewState["SortExpression"] != null)
                SortExpression = ViewState["SortExpression"].ToString();
            if (ViewState["SortDirection"] != null)
                SortDirection = ViewState["SortDirection"].ToString();
            // Example: after the first load stores Title/asc, clicking Title gives desc and
            // clicking it again gives asc. Clicking EmployeeName instead starts at asc.
            if (e.SortExpression == SortExpression)
                SortOrder = SortDirection == "asc" ? "desc" : "asc";
            ViewState["SortExpression"] = e.SortExpression;
            ViewState["SortDirection"] = SortOrder;
            DataView dataView = new DataView(dt);
            dataView.Sort = e.SortExpression + " " + SortOrder;
            gvMail.DataSource = dataView;
            gvMail.DataBind();
        }
    }
}
