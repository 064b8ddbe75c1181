namespace ValviVik.CribMaster.Data.Options
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Csla.WORMapper;
    using Csla;

    using ValviVik.CribMaster.Util;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Data.Util;
    using ValviVik.CribMaster;

    /// <summary>
    /// Applies a list of option changes to the cribs they belong to.
    /// </summary>
    [Serializable()]
    public class OptionChangeUploader : TransactionableObject<OptionChangeUploader>
    {
        #region ctor
        private OptionChangeUploader()
        {
            // Starting with an empty list lets AddOptionChange work straight away.
            this.Changes = new OptionChangeList();
        }

        public static OptionChangeUploader Create()
        {
            // The object is built directly rather than through the data portal, so
            // DataPortal_Create and the create hooks do not run.
            return new OptionChangeUploader();
        }

        #endregion

        #region listbased API
        public void AddOptionChange(string optionName, int? cribType, int crib, object value)
        {
            this.Changes.Add(new OptionChange { OptionName = optionName, CribType = cribType, Crib = crib, Value = value });
        }

        public void AddOptionChange(OptionChange change) 
        {
            this.Changes.Add(change);
        }
        #endregion

        #region WSRM methods

        public override void Update(TransactionContext transaction)
        {
            // Loop over a cribs at a time
            foreach (var cribChanges in from c in this.Changes group c by c.Crib into c2 select c2)
            {
                // Changes are grouped per crib, so each crib is fetched and updated once. A crib
                // that is not found is skipped along with all its changes.
                Crib c = Crib.Get(cribChanges.Key);
                if (object.ReferenceEquals(c, null))
                    continue;
                
                // Going to merge first into both sets by Option name.
                var options = from o in c.OptionValueList orderby o.Key select o;
                // Both sides are sorted by key so the merge can walk them in step. The comparer
                // must agree with this order.
                var changes = from ch in cribChanges orderby ch.UniqueKey select ch;

                SimpleMergeEngine<OptionValue, OptionChange>.DoMerge(options, changes,
                    delegate(OptionValue o, OptionChange ch)
                    {
                        // These are all in the same order, so we can just use this statement
                        return string.Compare(o.Key, ch.UniqueKey, StringComparison.OrdinalIgnoreCase);
                    },
                        delegate(OptionValue o, OptionChange ch)
                        {
                            if (!o.Locked)
                            {
                                // A boolean is stored as 1 or 0. Any other value, including null,
                                // is stored as it is.
                                if(ch.Value != null && ch.Value.GetType() == typeof(bool))
                                    o.CurrentValue = (bool)ch.Value == true ? 1 : 0;
                                else
                                    o.CurrentValue = ch.Value;
                            }
                            else
                                EventLog.LogAnEvent("Change for locked option '{0}' to '{1}' for crib {2} ignored", 
                                    EventLogTypes.Medium, "OptionSync", o.Name, o.Name, ch.Value, ch.Crib);
                        });
                    // Every crib that is found is updated, inside the caller's transaction.
                    c.Update(transaction);
            }
        }

        #endregion 

        #region helper properties

        public OptionChangeList Changes { get; set; }
        #endregion

        #region db methods
        #endregion


    }



    #region OptionChange class
    /// <summary>
    /// First step to supporting option change messages -
    /// </summary>
    [Serializable()]
    public class OptionChange
    {
        #region helper properties
        public string OptionName { get; set; }

        public int? CribType { get; set; }

        public int Crib { get; set; }

        public object Value { get; set; }

        public string UniqueKey
        {
            get
            {
                // UniqueKey is the option name alone, or name and crib type joined by a colon. For
                // example, "Speed" with type 2 gives "Speed:2". It is matched against
                // OptionValue.Key ignoring case.
                return this.CribType.HasValue ? string.Format("{0}:{1}", this.OptionName, this.CribType) : this.OptionName;
            }
        }
        #endregion
    }


    [Serializable()]
    public class OptionChangeList : List<OptionChange>
    {
        public OptionChangeList(): base()
        {
        }
    }
    #endregion
}
