/*
 * Deletion contract that does its work inside a supplied TransactionContext.
 */
namespace Csla.WORMapper.Util
{
    public interface ITransactionDelete
    {
        void Delete (TransactionContext transaction);
    }
}
