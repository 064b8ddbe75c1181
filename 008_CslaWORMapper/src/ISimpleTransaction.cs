/*
 * Extends CSLA ITrackStatus with an Update that runs inside a supplied TransactionContext.
 */
using Csla;
using Csla.Core;

using WUT = Csla.WORMapper.Util;

namespace Csla.WORMapper
{
    public interface ISimpleTransaction : ITrackStatus
    {
        void Update (TransactionContext transaction);
    }
}
