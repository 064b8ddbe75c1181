/*
 * Checks that work done inside a transactional command is committed as one unit or rolled back as
 * one unit. The nested command saves two vendors under a key prefix through the shared transaction
 * context. It also queues a callback that records the outcome type, and it throws when the prefix
 * starts with "FAIL". The test runs the command once to succeed and once to fail. It then counts
 * rows straight in the database through the collection fixture and checks the recorded outcomes
 * and the rollback event.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.WORMapper;
using Xunit;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>Work in a transaction (TransactionContext, TransactionalCommand): committed together or rolled back together.</summary>
    [Collection("WORMapper database")]
    public class TransactionTests
    {
        /// <summary>
        /// Shared fixture of the xUnit collection, used to read rows on its own connection, outside
        /// the framework's transaction.
        /// </summary>
        readonly WORMapperDatabase db;

        public TransactionTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        /// <summary>Saves two vendors in one transaction, then fails when asked to.</summary>
        [Serializable]
        public class SaveTwoVendors : TransactionalCommand<SaveTwoVendors, string>
        {
            /// <summary>
            /// Static so the test can read the outcomes after Execute returns; the list outlives
            /// each run, so the test clears it before every run.
            /// </summary>
            public static List<TransactionContext.TransactionType> Callbacks = new List<TransactionContext.TransactionType>();

            protected override void Execute(TransactionContext context)
            {
                Assert.True(context.TransactionInProgress);
                // Each run queues exactly one callback, so the test expects a single entry, Commit
                // or Rollback.
                context.QueueCallback(type => { Callbacks.Add(type); return true; });
                // For "OKTX" the keys are "OKTX1" and "OKTX2".
                foreach (string key in new[] { _arg + "1", _arg + "2" })
                {
                    Vendor vendor = Vendor.Create();
                    vendor.VendorNo = key;
                    vendor.VendorName = "Vendor " + key;
                    // Passing the context puts both inserts in the same transaction.
                    vendor.Update(context);
                }
                // Inside the transaction both uncommitted rows are already visible to the count.
                Assert.Equal(2L, Convert.ToInt64(context.ExecuteScalar("SELECT COUNT(*) FROM VENDOR WHERE VendorNo LIKE '" + _arg + "%'")));
                // The rows are written before the throw, so a zero count afterwards can only come
                // from rollback.
                if (_arg.StartsWith("FAIL"))
                    throw new InvalidOperationException("failed after saving");
            }
        }

        [Fact]
        public void CommitsAllOrRollsBackAll()
        {
            SaveTwoVendors.Callbacks.Clear();
            SaveTwoVendors.Execute("OKTX", WORMapperDatabase.Key);
            Assert.Equal(2L, db.Scalar("SELECT COUNT(*) FROM VENDOR WHERE VendorNo LIKE 'OKTX%'"));
            Assert.Equal(TransactionContext.TransactionType.Commit, Assert.Single(SaveTwoVendors.Callbacks));

            SaveTwoVendors.Callbacks.Clear();
            var rolledBack = new List<string>();
            TransactionContext.TransactionEventHandler onRollback = (sender, args) => rolledBack.Add(args.Context.DatabaseKey);
            TransactionContext.TransactionEvent += onRollback;
            try
            {
                // The data portal wraps the thrown exception; BusinessException holds the original
                // one.
                var ex = Assert.Throws<DataPortalException>(() => SaveTwoVendors.Execute("FAILTX", WORMapperDatabase.Key));
                Assert.IsType<InvalidOperationException>(ex.BusinessException);
            }
            finally
            {
                // The event is static, so the handler is removed even on failure to keep it out of
                // other tests.
                TransactionContext.TransactionEvent -= onRollback;
            }
            Assert.Equal(0L, db.Scalar("SELECT COUNT(*) FROM VENDOR WHERE VendorNo LIKE 'FAILTX%'"));
            Assert.Equal(TransactionContext.TransactionType.Rollback, Assert.Single(SaveTwoVendors.Callbacks));
            Assert.Equal(new[] { WORMapperDatabase.Key }, rolledBack);
        }
    }
}
