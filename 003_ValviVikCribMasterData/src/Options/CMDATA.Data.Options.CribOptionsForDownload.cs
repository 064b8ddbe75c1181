using System;
using Csla;

namespace ValviVik.CribMaster.Data.Options
{


    /// <summary>Summary description for CribOptionsForDownload</summary>
    [Serializable()]
    public class CribOptionsForDownload : ReadOnlyBase<CribOptionsForDownload>
    {

        /// <summary>
        /// These are the Global Option settings for the crib
        /// </summary>
        public OptionValueListForDownLoad OptionValueList
        {
            get { return GetProperty(OptionValueListProperty); }
        }
        private static PropertyInfo<OptionValueListForDownLoad> OptionValueListProperty
          = RegisterProperty<OptionValueListForDownLoad>(new PropertyInfo<OptionValueListForDownLoad>("OptionValueList"));

        /// <summary>
        /// This gets the options relevant to the crib passed in
        /// </summary>
        /// <param name="nCrib">Crib to get the option values for</param>
        public static CribOptionsForDownload Get(Int32 nCrib)
        {
            // The criteria object carries the crib number across the data portal. For that reason
            // both the criteria and this class are marked serializable.
            return DataPortal.Fetch<CribOptionsForDownload>(new Criteria
            {
                Crib = nCrib
            });
        }


        /// <summary>
        /// Override the default fetch to create object
        /// </summary>
        /// <param name="criteria">Create criteria to pass to the opt list
        /// so that it can load based on a specific crib</param>
        protected override void DataPortal_Fetch(object criteria)
        {
            if (criteria is Criteria)
            {
                // The same criteria instance is handed to the child fetch, so the option list is
                // loaded for the same crib.
                LoadProperty(OptionValueListProperty, DataPortal.FetchChild<OptionValueListForDownLoad>((Criteria)criteria));
            }
            else
            {
                // Any other criteria type, including null, is rejected here, so the object is
                // never returned without its option list.
                throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// Serializable header for option retrieval
        /// </summary>
        [Serializable()]
        public class Criteria
        {
            int bt;
            /// <summary>
            /// Which crib to grab the options for
            /// </summary>
            public int Crib
            {
                // The crib number starts at 0 when Crib is never set.
                get { return bt; }
                set { bt = value; }
            }
        }
    }
}
