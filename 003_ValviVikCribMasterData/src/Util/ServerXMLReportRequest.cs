/*
 * Builds the XML request that asks a server to run a named report and optionally email the result.
 * The static Create factory fills the properties with LoadProperty and sets a Description naming
 * the report. CreateXML then writes those properties into a report element under a serverrequest
 * root, skipping any optional value that is null or empty. Subject is not a factory parameter, so
 * it reaches the XML only if it is set on the instance after Create.
 */
using System;
using System.ComponentModel;

namespace ValviVik.CribMaster.Data.Util {
	[Serializable]
	public class ServerXMLReportRequest : ServerXMLRequest<ServerXMLReportRequest> {
		#region Properties

		/// <summary>
		/// Builds a new document on each call; the child elements of report always come in the same
		/// order: filename, then selection formula, email address, message and subject.
		/// </summary>
		protected override System.Xml.XmlDocument CreateXML() {
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

			// The document is still empty here, so DocumentElement is null and the declaration
			// goes in as the first node, ahead of the root appended next.
			xmlDoc.InsertBefore(
				xmlDoc.CreateXmlDeclaration( "1.0", "utf-8", null ), xmlDoc.DocumentElement );

			System.Xml.XmlElement docElement = xmlDoc.CreateElement( "serverrequest" );
			xmlDoc.AppendChild( docElement );

			System.Xml.XmlElement requestElement = xmlDoc.CreateElement( "report" );
			// The root has no children yet, so prepending here has the same effect as appending.
			xmlDoc.DocumentElement.PrependChild( requestElement );

			System.Xml.XmlElement element = xmlDoc.CreateElement( "filename" );
			requestElement.AppendChild( element );
			// filename is written unconditionally, unlike every later element, which is written
			// only when its value is non-empty.
			element.AppendChild( xmlDoc.CreateTextNode( this.ReportName ) );
			if( !string.IsNullOrEmpty( this.SelectionFormula ) ) {
				element = xmlDoc.CreateElement( "crystalselectionformula" );
				requestElement.AppendChild( element );
				element.AppendChild( xmlDoc.CreateTextNode( this.SelectionFormula ) );
			}
			if( !string.IsNullOrEmpty( this.EmailAddresss ) ) {
				element = xmlDoc.CreateElement( "emailaddress" );
				requestElement.AppendChild( element );
				// The format is a prefix inside the email text, so it is dropped when there is no
				// address; e.g. format "PDF" with address "ops" gives "PDF:ops", and address "ops"
				// alone gives "ops".
				if( !string.IsNullOrEmpty( this.ReportFormat ) )
					element.AppendChild( xmlDoc.CreateTextNode( ( this.ReportFormat + ":" ) + this.EmailAddresss ) );
				else
					element.AppendChild( xmlDoc.CreateTextNode( this.EmailAddresss ) );
			}
			if( !string.IsNullOrEmpty( this.Message ) ) {
				element = xmlDoc.CreateElement( "message" );
				requestElement.AppendChild( element );
				element.AppendChild( xmlDoc.CreateTextNode( this.Message ) );
			}
			if( !string.IsNullOrEmpty( this.Subject ) ) {
				element = xmlDoc.CreateElement( "subject" );
				requestElement.AppendChild( element );
				element.AppendChild( xmlDoc.CreateTextNode( this.Subject ) );
			}
			return xmlDoc;
		}

		#endregion

		#region Construction

		/// <summary>
		/// Protected, so callers get instances through the static Create factory.
		/// </summary>
		protected ServerXMLReportRequest ( ) : base () {
		}

		/// <summary>
		/// RunLocal makes CSLA run this create on the calling side without a data portal round
		/// trip.
		/// </summary>
		[Csla.RunLocal]
		protected override void DataPortal_Create ( ) { base.DataPortal_Create (); }

		#endregion

		#region Factory

		public static ServerXMLReportRequest Create (string reportName, string selectionFormula, string emailAddress, string format, string message) {
			ServerXMLReportRequest serverRequest = TransactionableObject<ServerXMLReportRequest>.Create();

			// LoadProperty stores the value directly, without the business-rule checks and dirty
			// tracking that SetProperty performs.
			serverRequest.LoadProperty( ServerXMLReportRequest.ReportNameProperty, reportName );
			serverRequest.LoadProperty( ServerXMLReportRequest.SelectionFormulaProperty, selectionFormula );
			serverRequest.LoadProperty( ServerXMLReportRequest.EmailAddresssProperty, emailAddress );
			serverRequest.LoadProperty( ServerXMLReportRequest.ReportFormatProperty, format );
			serverRequest.LoadProperty( ServerXMLReportRequest.MessageProperty, message );

			// Description uses reportName as passed, so a null name leaves the text ending after
			// "report ".
			serverRequest.Description = "XML report request for report " + reportName;
			return serverRequest;
		}
		#endregion

		#region Properties

		private static readonly Csla.PropertyInfo<string> ReportNameProperty =
			RegisterProperty<string> (new Csla.PropertyInfo<string> ("ReportName"));
		public string ReportName {
			get { return GetProperty<string> (ReportNameProperty); }
			set { SetProperty<string> (ReportNameProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> SelectionFormulaProperty =
			RegisterProperty<string> (new Csla.PropertyInfo<string> ("SelectionFormula"));
		public string SelectionFormula {
			get { return GetProperty<string> (SelectionFormulaProperty); }
			set { SetProperty<string> (SelectionFormulaProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> EmailAddresssProperty =
			RegisterProperty<string> (new Csla.PropertyInfo<string> ("EmailAddresss"));
		public string EmailAddresss {
			get { return GetProperty<string> (EmailAddresssProperty); }
			set { SetProperty<string> (EmailAddresssProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> ReportFormatProperty =
			RegisterProperty<string> (new Csla.PropertyInfo<string> ("ReportFormat"));
		public string ReportFormat {
			get { return GetProperty<string> (ReportFormatProperty); }
			set { SetProperty<string> (ReportFormatProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> MessageProperty =
			RegisterProperty<string> (new Csla.PropertyInfo<string> ("Message"));
		/// <summary>
		/// This is the Email message body.
		/// </summary>
		public string Message {
			get { return GetProperty<string> (MessageProperty); }
			set { SetProperty<string> (MessageProperty, value); }
		}

		private static readonly Csla.PropertyInfo<string> SubjectProperty =
			RegisterProperty<string>( new Csla.PropertyInfo<string>( "Subject" ) );
		public string Subject {
			get { return GetProperty<string>( SubjectProperty ); }
			set { SetProperty<string>( SubjectProperty, value ); }
		}

		#endregion
	} // ServerXMLReportRequest
}
