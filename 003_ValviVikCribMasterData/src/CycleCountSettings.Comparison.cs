/*
 * Orders CycleCountSettings objects by their identity key alone, so sorting a collection of them
 * puts lower keys, including the negative temporary keys that clones get, first.
 */
using System;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using Csla.Validation;
using Csla;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using System.Data.SqlClient;

namespace ValviVik.CribMaster.Data
{
    public partial class CycleCountSettings : PersistBase<CycleCountSettings>, IDeferredDelete, IComparable<CycleCountSettings>
    {
        #region IComparable<CycleCountSettings> Members

        public int CompareTo(CycleCountSettings other)
        {
            // The fields are compared instead of subtracted, so no overflow can occur. Other is
            // dereferenced without a null check.
            if (_cycleCountSettingsNo == other._cycleCountSettingsNo)
                return 0;
            else if (_cycleCountSettingsNo > other._cycleCountSettingsNo)
                return 1;
            else
                return -1;
        }

        #endregion
    }
}
