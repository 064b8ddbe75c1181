using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

namespace ValviVik.CribMaster.Data.NameValueLists {
	/// <summary>Summary description for SystemValueList</summary>
    [Serializable()]
    public abstract class SystemValueList<L>
      : WORMapperNameValueListBase<Int32, String, SystemValue, L> 
          where L : SystemValueList<L> {

        /// <summary>
        /// This is the value in the SystemValues table
        /// used for the values of this list
        /// </summary>
        protected abstract Int32 SVType { get;}
		
        /// <summary>
        /// Override the default Fetch operation to query for the System Values
        /// </summary>
        /// <param name="criteria">Not Applicable</param>
        protected override void DataPortal_Fetch(object criteria) {
            //Get a ref to the database info
            ObjectSpace md = Csla.WORMapper.Cfg.GetObjectSpace(this.DatabaseKey);

            //Create the critera for sys values
            Criteria cri = new Criteria(this.SVType);

            //Extract the OQL/Parameter pair from the query
            Parameter[] objectQueryParms;
            // The query text and its parameter values come back separately, so the type number is
            // passed as a parameter rather than pasted into the text.
            ObjectQuery query = cri.GetParameterizedObjectQuery(out objectQueryParms);

            //Create a reader and send it over
            using (ObjectReader reader = md.GetObjectReader(query, objectQueryParms)) {
                // Every row the reader returns becomes an entry. If no row has this type, the list
                // stays empty and no error is raised.
                Add(reader);
            }
        }

        /// <summary>
        /// Extension of ORMapperCriteria so it can be seriailzed
        /// </summary>
        [Serializable()]
        private class Criteria : Csla.WORMapper.ObjectQueryCriteria {
            /// <summary>
            /// Creates criteria filtering the System Values by type
            /// </summary>
            /// <param name="nSVType">SV Type to filter by</param>
            public Criteria(Int32 nSVType)
                : base("SVType={0}", "SVNumber") {
                // This fills the {0} placeholder in the filter. For example, a subclass returning
                // 24 yields the rows where SVType is 24, ordered by SVNumber.
                this.Parameters = new object[] {nSVType};
            }

            /// <summary>
            /// This is the DTO that drives the Retrieval
            /// </summary>
            public override Type DataObjectType {
                // The rows are mapped to SystemValue, which must match the object type that the
                // list base is declared with.
                get { return typeof (SystemValue); }
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        protected SystemValueList() {
        }
    }
}
