/*
 * Declares two contracts for custom tables: one returns the DataDictionary entries for a named
 * table, and the other yields a CustomTableData criteria object.
 */
using System.Collections.Generic;
using Csla;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Custom
{
    internal interface ICustomFieldProvider
    {
        List<DataDictionary> GetFieldList(string tableName);
    }

    public interface ICustomTableDataCriteria
    {
        CustomTableData.Criteria GetCustomCriteria();
    }
}
