/*
 * IssueDurable sets up a durable item, an employee and a bin holding onHand, then issues part of
 * that stock to the employee through the issue manager, which leaves a checkout. Manager creates a
 * return manager bound to one employee. Tests add that employee's checkouts, or a bare bin, to the
 * return list, set quantities and save. They then check bin quantities, RETN and RETNW
 * transactions, and what is still checked out. The last test covers the transaction line limit,
 * which reads a global setting that the test writes and resets itself.
 */
using System;
using System.Linq;
using ValviVik.CribMaster.BOL.Managers.IssueManager;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.BOL
{
    /// <summary>Returning stock as the return screen does: the employee's checkouts, a return list, one save.</summary>
    [Collection("CribMaster database")]
    public class ReturnTests : IDisposable
    {
        readonly BolSession _session = new BolSession();

        public void Dispose()
        {
            _session.Dispose();
        }

        /// <summary>Issues a durable item to the employee through the issue manager.</summary>
        static void IssueDurable(string item, string employee, int onHand, int issued)
        {
            BolStock.Item(item, ItemTypes.Durable);
            BolSession.Employee(employee, "pw", false);
            IssueManager issue = IssueManager.Create();
            issue.EmployeeID = employee;
            IssuePickList list = new IssuePickList();
            list.Manager = issue;
            // AddBin returns the pick line, and its Quantity is the amount issued. The bin then
            // holds onHand minus issued, for example 5 - 2 = 3.
            list.AddBin(BolStock.Bin("30-" + item, item, onHand)).Quantity = issued;
            // The issue must commit, otherwise the return tests would find no checkout.
            Assert.True(issue.IssueSingleBin(list[0]).SingleBin.IsCommitted);
        }

        static ReturnManager Manager(string employee)
        {
            ReturnManager manager = ReturnManager.Create();
            manager.EmployeeID = employee;
            return manager;
        }

        [Fact]
        public void ReturnPutsStockBackAndClosesTheCheckout()
        {
            IssueDurable("BR1", "BOLEMP4", 5, 2);
            ReturnManager manager = Manager("BOLEMP4");
            CHECKOUT checkout = Assert.Single(manager.GetFilteredCheckoutList());
            ReturnBin line = manager.ReturnList.Add(checkout, ReturnCodes.Issued);
            line.Quantity = 1;
            Assert.True(manager.IsValid, line.BrokenRulesCollection.ToString());

            // Returning 1 of 2 makes the bin 3 + 1 = 4, writes a RETN transaction naming the
            // employee and leaves the checkout at 1, which reads back as a short.
            manager = manager.Save(true);

            Assert.Equal(1, manager.ReturnList.CommittedItemCount);
            Assert.Equal(4, BolStock.Quantity("30-BR1"));
            Assert.Equal("BOLEMP4", BolStock.Value("SELECT IssuedTo FROM TRANS WHERE TypeDescription = 'RETN' AND CribBin = '30-BR1'"));
            Assert.Equal((short)1, BolStock.Value("SELECT Quantity FROM CHECKOUT WHERE Employee = 'BOLEMP4'"));

            manager = Manager("BOLEMP4");
            // When Quantity is left unset, the whole remaining checkout is returned: the bin is
            // back to 5 and no checkout remains.
            manager.ReturnList.Add(Assert.Single(manager.GetFilteredCheckoutList()), ReturnCodes.Issued);
            manager.Save(true);
            Assert.Equal(5, BolStock.Quantity("30-BR1"));
            Assert.Empty(Manager("BOLEMP4").GetFilteredCheckoutList());
        }

        [Fact]
        public void ReturnOfMoreThanIsOutOrIntoAnUnknownBinIsRefused()
        {
            IssueDurable("BR2", "BOLEMP5", 5, 2);
            ReturnManager manager = Manager("BOLEMP5");
            ReturnBin line = manager.ReturnList.Add(manager.GetFilteredCheckoutList().Single(), ReturnCodes.Issued);

            // A quantity above the 2 checked out is refused, then a bin that does not exist is
            // refused. Saving the invalid manager throws, and the bin keeps its 3.
            line.Quantity = 3;
            Assert.False(manager.IsValid);
            Assert.Contains("Only 2", line.BrokenRulesCollection.ToString());
            line.Quantity = 1;
            line.CribBin = "30-NOBIN";
            Assert.False(manager.IsValid);
            Assert.Contains("does not exist", line.BrokenRulesCollection.ToString());
            Assert.ThrowsAny<Exception>(() => manager.Save(true));
            Assert.Equal(3, BolStock.Quantity("30-BR2"));

            // An unknown employee breaks a rule on the manager itself rather than on a line.
            manager.EmployeeID = "NOSUCHEMP";
            Assert.Contains("does not exist", manager.BrokenRulesCollection.ToString());
        }

        [Fact]
        public void NewStockIsReturnedIntoABin()
        {
            BolStock.Item("BR3");
            ReturnManager manager = ReturnManager.Create();
            // With no employee and no checkout, the stock is returned to the bin as new (RETNW),
            // so 1 + 3 = 4.
            manager.ReturnList.Add(BolStock.Bin("30-BR3", "BR3", 1)).Quantity = 3;

            manager.Save(true);

            Assert.Equal(4, BolStock.Quantity("30-BR3"));
            Assert.Equal(3, BolStock.Value("SELECT Quantity FROM TRANS WHERE TypeDescription = 'RETNW' AND CribBin = '30-BR3'"));
        }

        [Fact]
        public void ReturnListIsHeldToTheTransactionLineLimit()
        {
            string message, warnings;
            // Under the setting value 0, which finally writes back, 50 lines pass.
            Assert.True(TransLimitHelper.ApplyTransactionLimits(50, out message, out warnings));
            ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Options", "MaxTransactionLines", 3);
            try
            {
                // Exactly at the limit of 3 the call passes with a warning. One line over fails
                // with a message.
                Assert.True(TransLimitHelper.ApplyTransactionLimits(3, out message, out warnings));
                Assert.Contains("maximum of 3", warnings);
                Assert.False(TransLimitHelper.ApplyTransactionLimits(4, out message, out warnings));
                Assert.Contains("at most 3 lines", message);
            }
            finally
            {
                ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Write("Options", "MaxTransactionLines", 0);
            }
        }
    }
}
