/*
 * One flat tree node: its id, its parent's id and the text to show.
 */
using System.Web;

namespace CMWeb.Models
{
    public class TreeViewItem
    {
        public int ID { get; set; }
        public int ParentID { get; set; }
        public string DisplayText { get; set; }
    }
}
