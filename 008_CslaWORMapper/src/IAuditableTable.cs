/*
 * Contract for records that save audit data in a transaction, optionally under an audit id, and
 * copy audit fields.
 */
using Csla.WORMapper.Util;

namespace Csla.WORMapper
{
    public interface IAuditableTable
    {
        void SaveAuditData(TransactionContext transaction, AuditTableRules rules);
        void CopyAuditFields(IAuditableTable destination);
        void SaveAuditData(TransactionContext transaction, AuditTableRules rules, string auditUID);
    }
}
