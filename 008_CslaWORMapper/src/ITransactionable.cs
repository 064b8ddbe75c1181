/*
 * Extends ISimpleTransaction with foreign-key setting from a list of ReferentialIntegrityRule and
 * a key, plus ObjectType.
 */
using System;
using System.Collections.Generic;
using Csla.Core;

namespace Csla.WORMapper
{
    public interface ITransactionable : ISimpleTransaction, ITrackStatus
    {
        void SetForeignKey (List<WORMapper.Util.ReferentialIntegrityRule> rules, object key);
        Type ObjectType { get; }
    }
}
