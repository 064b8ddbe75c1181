/*
 * Holds vertical grid export options: a before-export callback, file name, right-to-left mode
 * starting at Default, and a read-only styles object created once with a null owner.
 */
using DevExpress.Utils;
using System;

namespace DevExpress.Web.Mvc {
	public class MVCxVerticalGridExportSettings {
		VerticalGridExportStyles styles;
		public MVCxVerticalGridExportSettings() {
			styles = new VerticalGridExportStyles(null);
			RightToLeft = DefaultBoolean.Default;
		}
		public EventHandler BeforeExport { get; set; }
		public string FileName { get; set; }
		public DefaultBoolean RightToLeft { get; set; }
		public VerticalGridExportStyles Styles { get { return styles; } }
		static readonly object renderBrick = new object();
	}
}
