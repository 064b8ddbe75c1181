/*
 * Builds the full list of options for a template, a site or a crib by layering stored settings
 * over each option's metadata default. DataPortal_Fetch first creates one OptionValue per global
 * OptionInfo. It then reads ATRSettings rows for each applicable scope, outer scopes as inherited
 * defaults and the requested scope as overrides, and merges the rows into entries by key. The
 * static Get methods wrap the three criteria shapes, and the string indexer reads or edits an
 * entry's current value by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.WORMapper;
using Csla.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Query;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Options
{
    [Serializable()]
    public class OptionValueList : TransactionalObjectBusinessList<OptionValueList, OptionValue>
    {
        #region Criteria

        /// <summary>
        /// Crib takes precedence over SiteID, and SiteID over a template alone; at least one of the
        /// three must be set or the fetch throws.
        /// </summary>
        [Serializable()]
        public class Criteria
        {
            /// <summary>
            /// SiteID for which to load options.  Provide both SiteID and Crib to load at crib level
            /// </summary>
            public string SiteID { get; set; }

            /// <summary>
            /// Crib for which to load options.  Provide both SiteID and Crib to load at crib level.
            /// </summary>
            public int? Crib { get; set; }

            /// <summary>
            /// Provide a template on which to base this collection.
            /// </summary>
            public int? SettingTemplateNo { get; set; }

            public bool ChangesOnly { get; set; }
        }

        #endregion

        /// <summary>
        /// Accepts only Criteria; anything else, or a Criteria with no crib, site or template,
        /// throws InvalidOperationException. List change events stay off during the load and are
        /// turned back on even if the load fails.
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            if (criteria is Criteria)
            {
                Criteria criteria1 = (Criteria)criteria;

                RaiseListChangedEvents = false;

                try
                {
                    if (criteria1.Crib.HasValue)
                    {
                        LoadMetaData();
                        Crib oCrib = Crib.GetCachedCrib(criteria1.Crib.Value);
                        if (oCrib == null)
                            throw new ArgumentException(string.Format(Resource.IDS_MSG_KEYVALUEDOESNOTEXIST, "Crib", criteria1.Crib.Value));
                        SiteProfile oSiteProfile = SiteProfile.Get(oCrib.SiteID);

                        int? nCribTemplateNo = null;

                        // A template number of 0 means the crib's own template; null leaves no
                        // crib template.
                        if (criteria1.SettingTemplateNo.HasValue)
                        {
                            nCribTemplateNo = criteria1.SettingTemplateNo;
                            if (nCribTemplateNo == 0)
                                nCribTemplateNo = oCrib.SettingsTemplateNo;
                        }

                        // When the crib's template equals the site's, including both null, the
                        // site template and then the site's rows load as defaults. Example: with
                        // site template 7, criteria 0 and crib template 7, this loads template 7,
                        // the site rows, then the crib rows. With crib template 9 only template 9
                        // loads before the crib rows, and the site layer is skipped.
                        if (oSiteProfile.SiteSettingsTemplateNo == nCribTemplateNo)
                        {
                            if (oSiteProfile.SiteSettingsTemplateNo != null)
                                LoadSettingsTemplateOverrides(oSiteProfile.SiteSettingsTemplateNo.Value, true);
                            LoadSiteOverrides(oCrib.SiteID, true);
                        }
                        else if (nCribTemplateNo != null)
                        {
                            LoadSettingsTemplateOverrides(nCribTemplateNo.Value, true);
                        }

                        // Crib rows load last, as overrides, after every default layer, as
                        // LoadValue requires.
                        LoadCribOverrides(oCrib.CribMember);
                    }
                    else if (!string.IsNullOrEmpty(criteria1.SiteID))
                    {
                        LoadMetaData();
                        // A null or 0 template skips the template layer, and the site's own rows
                        // load as overrides.
                        if (criteria1.SettingTemplateNo.GetValueOrDefault(0) != 0)
                            LoadSettingsTemplateOverrides(criteria1.SettingTemplateNo.Value, true);
                        LoadSiteOverrides(criteria1.SiteID, false);
                    }
                    else if (criteria1.SettingTemplateNo != null)
                    {
                        LoadMetaData();
                        // With only a template, its rows load as overrides rather than defaults.
                        LoadSettingsTemplateOverrides(criteria1.SettingTemplateNo.Value, false);
                    }
                    else
                        throw new System.InvalidOperationException();
                }
                finally
                {
                    RaiseListChangedEvents = true;
                }
            }
            else
                throw new System.InvalidOperationException();
        }

        private void LoadCribOverrides(int nCrib)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            filter.AppendFormat("CRIB={0}", nCrib);
            LoadTemplateOptionNode(filter, false);
        }
        private void LoadSiteOverrides(string siteID, bool bApplyDefaults)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            filter.AppendFormat("SITEID={0}", siteID);
            LoadTemplateOptionNode(filter, bApplyDefaults);
        }

        private void LoadSettingsTemplateOverrides(int SettingsTemplateNo, bool bApplyDefaults)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            filter.AppendFormat("SettingsTemplateNo={0}", SettingsTemplateNo);
            LoadTemplateOptionNode(filter, bApplyDefaults);
        }
        private void LoadTemplateOptionNode(SQLFilterBuilder filter, bool bApplyDefaults)
        {
            // Reads the ATRSettings rows matching the filter and sorts them by KeyName.
            // SimpleMergeEngine gets this list, a comparer of an entry's Key against a row's
            // KeyName, and a callback that passes each matched pair to LoadValue with this layer's
            // bApplyDefaults flag.
            WORMapperReadOnlyListBase<ATRSettings> options = ATRSettings.GetReadOnlyList(filter.GetFilterString(), string.Empty, filter.Parameters);
            var sortedList = from x in options orderby x.KeyName select x;

            SimpleMergeEngine<OptionValue, ATRSettings>.DoMerge(
                this,
                sortedList,
                (x, y) => x.Key.CompareTo(y.KeyName),
                (optVal, atrSet) => optVal.LoadValue(atrSet, bApplyDefaults));
        }

        private void LoadMetaData()
        {
            foreach (OptionInfo metaData in OptionInfoList.GlobalList)
            {
                // Each option becomes a child through FetchChild, which runs
                // OptionValue.Child_Fetch with its metadata.
                this.Add(DataPortal.FetchChild<OptionValue>(metaData));
            }
        }

        /// <summary>
        /// Matches entries by Key, the name plus crib type. Get returns null for an unknown key as
        /// well as for a null value. Set ignores unknown keys and otherwise goes through
        /// CurrentValue, so the override flag and record follow.
        /// </summary>
        public object this[string keyName]
        {
            get
            {
                return (from o in this where string.Equals(o.Key, keyName) select o.CurrentValue).FirstOrDefault();
            }
            set
            {
                OptionValue ov = (from o in this where string.Equals(o.Key, keyName) select o).FirstOrDefault();
                if (ov != null)
                    ov.CurrentValue = value;
            }
        }
        internal static OptionValueList GetOptionListForTemplate(int nSettingsTemplateNo)
        {
            return DataPortal.Fetch<OptionValueList>(new Criteria() { SettingTemplateNo = nSettingsTemplateNo });
        }
        internal static OptionValueList GetOptionListForSite(string siteID, int? nSettingsTemplateNo)
        {
            return DataPortal.Fetch<OptionValueList>(new Criteria() { SiteID = siteID, SettingTemplateNo = nSettingsTemplateNo });
        }
        /// <summary>
        /// A template number of 0 selects the crib's own template; DataPortal_Fetch decides how it
        /// combines with the site's template.
        /// </summary>
        internal static OptionValueList GetOptionListForCrib(int nCrib, int? nSettingsTemplateNo)
        {
            return DataPortal.Fetch<OptionValueList>(new Criteria() { Crib = nCrib, SettingTemplateNo = nSettingsTemplateNo });
        }
    }
}
