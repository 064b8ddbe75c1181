/*
 * Contract for work that runs within a TransactionContext passed in by the caller.
 */
namespace Csla.WORMapper.Util
{
    public interface IExecuteInTransaction
    {
        void Execute (TransactionContext transaction);
    }
}
