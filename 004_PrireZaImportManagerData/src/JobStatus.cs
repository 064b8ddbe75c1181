/*
 * Maps one job status row, a byte number with its description, onto the CSLA and Wilson ORMapper
 * persistence base. The mapper reads and writes the private fields by name through the
 * IObjectHelper indexer. GetPrimaryKeyMember names the same "_jobStatusNo" field, so those strings
 * must stay in step with the field names. The type also offers itself as a number and description
 * pair for name-value lists, registers a referential integrity rule on JobStatusNo, and sorts by
 * number.
 */
using System;
using ValviVik.CribMaster.Data;
using Csla;
using Csla.Core;
using Csla.WORMapper;

namespace PrireZa.ImportManager.Data
{
   using System.ComponentModel;
   using Wilson.ORMapper;




   [Serializable()]
   [DataObject(true)]
   [Csla.WORMapper.Util.DatabaseKey("Pending")]
   public class JobStatus : PersistBase<JobStatus>, INameValueBase<short,String>, IObjectHelper, IComparable<JobStatus>
   {
      #region INameValueBase implementation

      public Csla.NameValueListBase<short, string>.NameValuePair ToNameValuePair()
      {
         // The byte number widens implicitly to the short key of the pair.
         return new Csla.NameValueListBase<short, string>.NameValuePair(this.JobStatusNo, this.JobStatusDescription);
      }

      #endregion

      #region Business Rules

      private static void AddClassReferentialIntegrityRules()
      {
         // The rule is tied to the JobStatus type and its JobStatusNo member; the override below
         // routes the base class's request here.
         WORMapperBusinessBase<JobStatus>.AddRefIntRule(typeof(JobStatus), "JobStatusNo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
      }

      protected override void AddReferentialIntegrityRules()
      {
         AddClassReferentialIntegrityRules();
      }

      #endregion


      #region Properties

      [System.ComponentModel.ReadOnly(true)]
      [DataObjectField(true,false)]
      public byte JobStatusNo
      {
         get { return _jobStatusNo; }
         // The setters are internal, so only this assembly can change values. Both setters call
         // OnPropertyChanging with the old value and field name, then OnPropertyChanged, and only
         // when the value actually differs.
         internal set
         {
            if (!_jobStatusNo.Equals(value))
            {
               OnPropertyChanging("JobStatusNo",this._jobStatusNo,"_jobStatusNo");
               _jobStatusNo = value;
               OnPropertyChanged("JobStatusNo");
            }
         }
      }

      [ReadOnly(true)]
      public string JobStatusDescription
      {
         get { return _jobStatusDescription; }
         internal set
         {
            if (_jobStatusDescription != value)
            {
               OnPropertyChanging("JobStatusDescription",this._jobStatusDescription,"_jobStatusDescription");
               _jobStatusDescription = value;
               OnPropertyChanged("JobStatusDescription");
            }
         }
      }
      #endregion

      #region Constructors

      /// <summary>
      /// Protected, so code outside the class and its subclasses cannot create instances with new.
      /// </summary>
      protected JobStatus()
      {

      }
      #endregion

      #region Data Access

      #region Overrides
      public override object GetPrimaryKeyValue()
      {
         return _jobStatusNo;
      }

      protected override string GetPrimaryKeyMember()
      {
         return "_jobStatusNo";
      }
      #endregion

      #region IObjectHelper Members

      private byte _jobStatusNo;
      private string _jobStatusDescription;

      /// <summary>
      /// Unknown member names throw in both the getter and the setter.
      /// </summary>
      object IObjectHelper.this[string memberName]
      {
         get
         {
            // ReSharper disable once InconsistentNaming
            string MemberName = memberName;
            // ReSharper disable CanBeReplacedWithTryCastAndCheckForNull
            switch (MemberName)
            {
               case "_jobStatusNo":
                  return _jobStatusNo;
               case "_jobStatusDescription":
                  return _jobStatusDescription;
               default:
                  throw new Exception(
                     $"Mapping: IObjectHelper Get is missing member case {memberName}");
            }
         }
         // During loading, a null value is ignored and the field keeps its default. Otherwise
         // values must be a boxed byte and a string respectively, or the casts throw.
         set
         {
            // ReSharper disable once ExpressionIsAlwaysNull
            if (value == null && base.IsLoading) return;
            
            // ReSharper disable once InconsistentNaming
            string MemberName = memberName;
            // ReSharper disable CanBeReplacedWithTryCastAndCheckForNull
            switch (MemberName)
            {
               case "_jobStatusNo":
                  _jobStatusNo = (byte)value;
                  return;
               case "_jobStatusDescription":
                  _jobStatusDescription = (string)value;
                  return;
               default:
                  throw new Exception(
                     $"Mapping: IObjectHelper Set is missing member case {memberName}");
            }
         }
      }

      /// <summary>
      /// Orders by number, so 2 against 5 gives -1; other must not be null, since its field is read
      /// directly.
      /// </summary>
      public int CompareTo(JobStatus other)
      {
         if (this._jobStatusNo == other._jobStatusNo)
            return 0;
         return this._jobStatusNo > other._jobStatusNo ? 1 : -1;
      }

      #endregion

      #endregion

   }

}
