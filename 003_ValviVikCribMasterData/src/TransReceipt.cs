/*
 * Defines a persistable credit card transaction receipt holding the recipient, dates, tax amounts
 * and labels, total and card details, each kept in a backing field with a change-notifying setter.
 * The mapping layer moves those fields to and from storage through the string-keyed IObjectHelper
 * indexer, and the key names match the names given to OnPropertyChanging and GetPrimaryKeyMember.
 * AutoSend is a separate managed property that is absent from that indexer. After each save it
 * decides whether a report request that emails the receipt as PDF is written in the same
 * transaction. The date setters pass the new value through Utilities.StripMilliseconds before
 * announcing the change.
 */
using System;
using Wilson.ORMapper;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using System.Xml.Serialization;
using System.ComponentModel;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data {
  ///<summary>
  ///This is a bussiness object class for the view named <i>TransReceiptView</i>
  ///</summary> 
  [Serializable]
  [DataObject(true)]
  public class TransReceipt : PersistBase<TransReceipt>, IObjectHelper, IComparable<TransReceipt> {
    #region Business Methods
    /// <summary>
    /// Registered as a managed property and kept in the base class's field storage rather than in
    /// one of the mapped backing fields below, so the IObjectHelper indexer never reads or writes
    /// it.
    /// </summary>
    private static PropertyInfo<bool> AutoSendProperty = RegisterProperty<bool>(new PropertyInfo<bool>("AutoSend"));

    public bool AutoSend {
      get { return GetProperty<bool>(AutoSendProperty); }
      set { SetProperty<bool>(AutoSendProperty, value); }
    }
    #endregion // Business Methods

    #region Persistence Overrides
    /// <summary>
    /// Runs after the base save logic, so TransReceiptNo already holds the saved receipt's number
    /// when it is put into the report selection below.
    /// </summary>
    protected override void OnSaved(Csla.WORMapper.TransactionContext transaction) { // called after insert or update
      base.OnSaved(transaction);
      if (AutoSend) {
        // The second argument selects only this receipt; for TransReceiptNo 42 it becomes
        // {TRANSRECEIPT.TRANSRECEIPTNO}=42. TransactionDate is formatted with the default DateTime
        // formatting of the current culture.
        ServerXMLReportRequest request = ServerXMLReportRequest.Create("TransCreditReceipt.rpt", "{TRANSRECEIPT.TRANSRECEIPTNO}=" + TransReceiptNo,
          EmailAddress, "PDF",
          string.Format("Receipt for credit card transaction dated {0}", TransactionDate));
        // The email subject reuses the message text passed to Create.
        request.Subject = request.Message;
        // Saves the request inside the same transaction as the receipt, so both are stored
        // together under that transaction.
        request.Update(transaction);
        // Clearing the flag means a later save of the same object does not queue a second email
        // unless AutoSend is set again.
        AutoSend = false;
      }
    }
    #endregion // Persistence Overrides

    #region Base Properties
    /// <summary>
    /// The names of these fields are the keys used by the IObjectHelper indexer, OnPropertyChanging
    /// and GetPrimaryKeyMember; renaming one means changing every matching string.
    /// </summary>
    private int _transReceiptNo;
    private int? _transNo;
    private string _recipientName;
    private string _emailAddress;
    /// <summary>
    /// TransactionDate and PostDate are non-nullable and default to DateTime.MinValue until
    /// assigned or loaded.
    /// </summary>
    private DateTime _transactionDate;
    private DateTime _postDate;
    private decimal? _salesTax1;
    private decimal? _salesTax2;
    private decimal? _salesTax3;
    private decimal? _total;
    private DateTime? _lastSentDate;
    private int? _transReceiptBatchId;
    private string _cardNumber;
    private string _cardType;
    private string _orderID;
    private string _authorizationType;
    private string _tax1Label;
    private string _tax2Label;
    private string _tax3Label;
    #endregion // Base Properties

    #region Properties

    /// <summary>
    /// Unlike the tool bag key, this key has a public setter, and it is also the value that OnSaved
    /// puts into the report selection.
    /// </summary>
    [DataObjectField(true, true)]
    public int TransReceiptNo {
      get { return _transReceiptNo; }
      set {
        if (_transReceiptNo != value) {
          OnPropertyChanging("TransReceiptNo", _transReceiptNo, "_transReceiptNo");
          _transReceiptNo = value;
          OnPropertyChanged("TransReceiptNo");
        }
      }
    }

    public int? TransNo {
      get { return _transNo; }
      set {
        if (_transNo != value) {
          OnPropertyChanging("TransNo", _transNo, "_transNo");
          _transNo = value;
          OnPropertyChanged("TransNo");
        }
      }
    }

    public string RecipientName {
      get { return _recipientName; }
      set {
        if (_recipientName != value) {
          OnPropertyChanging("RecipientName", _recipientName, "_recipientName");
          _recipientName = value;
          OnPropertyChanged("RecipientName");
        }
      }
    }

    public string EmailAddress {
      get { return _emailAddress; }
      set {
        if (_emailAddress != value) {
          OnPropertyChanging("EmailAddress", _emailAddress, "_emailAddress");
          _emailAddress = value;
          OnPropertyChanged("EmailAddress");
        }
      }
    }

    public DateTime TransactionDate {
      get { return _transactionDate; }
      set {
        if (_transactionDate != value) {
          OnPropertyChanging("TransactionDate", _transactionDate, "_transactionDate");
          _transactionDate = value;
          // The inequality test above uses the value as passed in, before StripMilliseconds
          // adjusts the stored copy by reference.
          Utilities.StripMilliseconds(ref _transactionDate);
          OnPropertyChanged("TransactionDate");
        }
      }
    }

    public DateTime PostDate {
      get { return _postDate; }
      set {
        if (_postDate != value) {
          OnPropertyChanging("PostDate", _postDate, "_postDate");
          _postDate = value;
          Utilities.StripMilliseconds(ref _postDate);
          OnPropertyChanged("PostDate");
        }
      }
    }

    /// <summary>
    /// The three tax amounts are nullable and pair by number with Tax1Label to Tax3Label; no code
    /// here checks them against Total.
    /// </summary>
    public decimal? SalesTax1 {
      get { return _salesTax1; }
      set {
        if (_salesTax1 != value) {
          OnPropertyChanging("SalesTax1", _salesTax1, "_salesTax1");
          _salesTax1 = value;
          OnPropertyChanged("SalesTax1");
        }
      }
    }

    public decimal? SalesTax2 {
      get { return _salesTax2; }
      set {
        if (_salesTax2 != value) {
          OnPropertyChanging("SalesTax2", _salesTax2, "_salesTax2");
          _salesTax2 = value;
          OnPropertyChanged("SalesTax2");
        }
      }
    }

    public decimal? SalesTax3 {
      get { return _salesTax3; }
      set {
        if (_salesTax3 != value) {
          OnPropertyChanging("SalesTax3", _salesTax3, "_salesTax3");
          _salesTax3 = value;
          OnPropertyChanged("SalesTax3");
        }
      }
    }

    public decimal? Total {
      get { return _total; }
      set {
        if (_total != value) {
          OnPropertyChanging("Total", _total, "_total");
          _total = value;
          OnPropertyChanged("Total");
        }
      }
    }

    public DateTime? LastSentDate {
      get { return _lastSentDate; }
      set {
        if (_lastSentDate != value) {
          OnPropertyChanging("LastSentDate", _lastSentDate, "_lastSentDate");
          _lastSentDate = value;
          // The nullable field is passed by reference in the same way; a null assignment still
          // reaches this call.
          Utilities.StripMilliseconds(ref _lastSentDate);
          OnPropertyChanged("LastSentDate");
        }
      }
    }

    public int? TransReceiptBatchId {
      get { return _transReceiptBatchId; }
      set {
        if (_transReceiptBatchId != value) {
          OnPropertyChanging("TransReceiptBatchId", _transReceiptBatchId, "_transReceiptBatchId");
          _transReceiptBatchId = value;
          OnPropertyChanged("TransReceiptBatchId");
        }
      }
    }

    public string CardNumber {
      get { return _cardNumber; }
      set {
        if (_cardNumber != value) {
          OnPropertyChanging("CardNumber", _cardNumber, "_cardNumber");
          _cardNumber = value;
          OnPropertyChanged("CardNumber");
        }
      }
    }

    public string CardType {
      get { return _cardType; }
      set {
        if (_cardType != value) {
          OnPropertyChanging("CardType", _cardType, "_cardType");
          _cardType = value;
          OnPropertyChanged("CardType");
        }
      }
    }

    public string OrderID {
      get { return _orderID; }
      set {
        if (_orderID != value) {
          OnPropertyChanging("OrderID", _orderID, "_orderID");
          _orderID = value;
          OnPropertyChanged("OrderID");
        }
      }
    }

    public string AuthorizationType {
      get { return _authorizationType; }
      set {
        if (_authorizationType != value) {
          OnPropertyChanging("AuthorizationType", _authorizationType, "_authorizationType");
          _authorizationType = value;
          OnPropertyChanged("AuthorizationType");
        }
      }
    }

    public string Tax1Label {
      get { return _tax1Label; }
      set {
        if (_tax1Label != value) {
          OnPropertyChanging("Tax1Label", _tax1Label, "_tax1Label");
          _tax1Label = value;
          OnPropertyChanged("Tax1Label");
        }
      }
    }

    public string Tax2Label {
      get { return _tax2Label; }
      set {
        if (_tax2Label != value) {
          OnPropertyChanging("Tax2Label", _tax2Label, "_tax2Label");
          _tax2Label = value;
          OnPropertyChanged("Tax2Label");
        }
      }
    }

    public string Tax3Label {
      get { return _tax3Label; }
      set {
        if (_tax3Label != value) {
          OnPropertyChanging("Tax3Label", _tax3Label, "_tax3Label");
          _tax3Label = value;
          OnPropertyChanged("Tax3Label");
        }
      }
    }

    #endregion // Properties

    #region Constructors
    protected TransReceipt() { }

    /// <summary>
    /// Passes startTracking to the base constructor; the protected parameterless constructor is
    /// kept for creation inside the class hierarchy.
    /// </summary>
    public TransReceipt(bool startTracking)
      : base(startTracking) {
    }

    #endregion // Constructors

    #region Base Overrides

    /// <summary>
    /// This method return the primary key to
    /// the setter of the <i>PrimaryKey</i> proeprty.
    /// </summary>
    /// <returns>A value that will serve as a primary key.</returns>
    public override object GetPrimaryKeyValue() {
      // Returns the backing field of TransReceiptNo, boxed, so an unsaved receipt reports 0.
      return _transReceiptNo;
    }

    /// <summary>
    /// This method identifies what property is the primary key of the
    /// business object.
    /// </summary>
    /// <returns>The name of the primary.</returns>
    protected override string GetPrimaryKeyMember() {
      // This string must equal the indexer key for the key field, so the mapper can read and write
      // the key by name.
      return "_transReceiptNo";
    }
    #endregion // Base Overrides

    #region IObjectHelper Members
    /// <summary>
    /// Reads and writes backing fields by name without change notification or StripMilliseconds, so
    /// loaded dates are stored exactly as supplied; an unknown name throws in either direction.
    /// </summary>
    object IObjectHelper.this[string memberName] {
      get {
        switch (memberName) {
          case "_transReceiptNo": return _transReceiptNo;
          case "_transNo": return _transNo;
          case "_recipientName": return _recipientName;
          case "_emailAddress": return _emailAddress;
          case "_transactionDate": return _transactionDate;
          case "_postDate": return _postDate;
          case "_salesTax1": return _salesTax1;
          case "_salesTax2": return _salesTax2;
          case "_salesTax3": return _salesTax3;
          case "_total": return _total;
          case "_lastSentDate": return _lastSentDate;
          case "_transReceiptBatchId": return _transReceiptBatchId;
          case "_cardNumber": return _cardNumber;
          case "_cardType": return _cardType;
          case "_orderID": return _orderID;
          case "_authorizationType": return _authorizationType;
          case "_tax1Label": return _tax1Label;
          case "_tax2Label": return _tax2Label;
          case "_tax3Label": return _tax3Label;
          default: throw new Exception($"Mapping: IObjectHelper Get is missing member case {memberName}");
        }
      }
      set {
        // While loading, a null value is skipped, so non-nullable fields such as the dates keep
        // their defaults instead of failing the cast.
        if (value == null && IsLoading) return;
        switch (memberName) {
          case "_transReceiptNo": _transReceiptNo = (int)value; break;
          case "_transNo": _transNo = (int?)value; break;
          case "_recipientName": _recipientName = (string)value; break;
          case "_emailAddress": _emailAddress = (string)value; break;
          case "_transactionDate": _transactionDate = (DateTime)value; break;
          case "_postDate": _postDate = (DateTime)value; break;
          case "_salesTax1": _salesTax1 = (decimal?)value; break;
          case "_salesTax2": _salesTax2 = (decimal?)value; break;
          case "_salesTax3": _salesTax3 = (decimal?)value; break;
          case "_total": _total = (decimal?)value; break;
          case "_lastSentDate": _lastSentDate = (DateTime?)value; break;
          case "_transReceiptBatchId": _transReceiptBatchId = (int?)value; break;
          case "_cardNumber": _cardNumber = (string)value; break;
          case "_cardType": _cardType = (string)value; break;
          case "_orderID": _orderID = (string)value; break;
          case "_authorizationType": _authorizationType = (string)value; break;
          case "_tax1Label": _tax1Label = (string)value; break;
          case "_tax2Label": _tax2Label = (string)value; break;
          case "_tax3Label": _tax3Label = (string)value; break;
          default: throw new Exception($"Mapping: IObjectHelper Set is missing member case {memberName}");
        }
      }
    }
    #endregion // IObjectHelper Members

    #region IComparable<TransReceipt> Members
    /// <summary>
    /// Sorts receipts by TransReceiptNo in ascending order; other must not be null, because its
    /// field is read directly.
    /// </summary>
    public int CompareTo(TransReceipt other) {
      return _transReceiptNo.CompareTo(other._transReceiptNo);
    }
    #endregion
  }
}
