/*
 * Search panel settings for the MVC vertical grid; the public constructor passes no grid, and
 * CustomEditorName reads and writes the base CustomEditorID, which is hidden from designers.
 */
using System.ComponentModel;

namespace DevExpress.Web.Mvc {
	public class MVCxVerticalGridSearchPanelSettings : ASPxVerticalGridSearchPanelSettings {
		public MVCxVerticalGridSearchPanelSettings()
			: base(null) {
		}

		protected internal MVCxVerticalGridSearchPanelSettings(MVCxVerticalGrid grid)
			: base(grid) {
		}

		public string CustomEditorName {
			get { return CustomEditorID; }
			set { CustomEditorID = value; }
		}
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false)
		]
		public string CustomEditorID {
			get { return base.CustomEditorID; }
			set { base.CustomEditorID = value; }
		}
	}
}
