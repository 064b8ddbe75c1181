/*
 * Supplies a DevExpress grid cell template and a cell-styling helper that both show content on one
 * line, clipped with an ellipsis. It also renames or hides grid columns bound to numbered
 * user-table fields, using the global UserTableInfoList.
 */
namespace PrireZa.Web.Base.UI.Templates
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using DevExpress.Web;
    using ValviVik.CribMaster.Data.Util;

    public class GridViewTemplate : ITemplate
    {
        /// <summary>
        /// Set through ColumnFieldName before the grid instantiates the template; it names the row
        /// field whose value is shown.
        /// </summary>
        private string _columnFieldName;
        public string ColumnFieldName
        {
            set { _columnFieldName = value; }
        }
        void ITemplate.InstantiateIn(Control container)
        {
            // The cast throws InvalidCastException if the template is used anywhere other than a
            // data-item cell.
            GridViewDataItemTemplateContainer templateContainer =
                (GridViewDataItemTemplateContainer)container;
            HtmlGenericControl div = new HtmlGenericControl();
            div.TagName = "div";
            div.Style["text-overflow"] = "ellipsis";
            div.Style["overflow"] = "hidden";
            div.Style["white-space"] = "nowrap";
            object columnValue = templateContainer.Grid.GetRowValues(templateContainer.ItemIndex, _columnFieldName);
            // A null row value leaves the div empty instead of writing text.
            if (columnValue != null)
                div.InnerText = columnValue.ToString();
            container.Controls.Add(div);
        }
        public static void SetStyle(TableCell cell)
        {
            cell.Style[HtmlTextWriterStyle.TextOverflow] = "ellipsis";
            cell.Style[HtmlTextWriterStyle.Overflow] = "hidden";
            cell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
        }
        /// <summary>
        ///  Change user table columns to UserTableInfo name
        /// </summary>
        /// <param name="gridViewDataColumn"></param>
        /// <remarks>
        /// If the UserTable is not used, the column remains hidden. If its name field is empty, the UserTable# name is preserved.
        /// </remarks>
        public static void PatchUserTableColumns(GridViewDataColumn gridViewDataColumn)
        {
            // make sure the column name fits "[anyvalue]User[1-9]"
            int findpos = gridViewDataColumn.FieldName.Length - ("User".Length + 1);
            // findpos is where "User" must start for a name made of "User" plus one trailing
            // character; for "ItemUser3" (length 9) it is 4, and names shorter than five
            // characters return here.
            if (findpos < 0)
                return;
            int userpos = gridViewDataColumn.FieldName.IndexOf("User", findpos);
            // A match one place later means the name ends in "User" with no number, and that
            // column is skipped; for "ItemUser3" userpos is 4, so the column matches.
            if (userpos == findpos)
            {
                // The last character is parsed as the user-table number, so "ItemUser3" reads 3
                // and looks up GlobalList[2]; a non-digit last character makes Convert.ToInt32
                // throw FormatException.
                int userno = Convert.ToInt32(gridViewDataColumn.FieldName.Substring(gridViewDataColumn.FieldName.Length - 1));
                UserTableInfo info = UserTableInfoList.GlobalList[userno - 1];
                if (info.IsUsed())
                {
                    gridViewDataColumn.Caption = info.Name;
                }
                else
                {
                    gridViewDataColumn.Caption = "User" + userno.ToString();
                    gridViewDataColumn.Visible = false;
                }
            }
        }
    }
}
