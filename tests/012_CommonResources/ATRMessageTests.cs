/*
 * Checks that the ATRMessage resource property returns its format string with the placeholder
 * unfilled.
 */
using Xunit;

namespace ValviVik.Tests.CommonRes
{
    public class ATRMessageTests
    {
        [Fact]
        public void MessageIsLookedUpByName()
        {
            Assert.Equal("{0} Bins will be created", CommonResources.ATRMessage._0_Bins_will_be_created);
        }
    }
}
