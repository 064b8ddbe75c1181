/*
 * Picks a locker layout for an opportunity's items that have UsePSLocker set. Each item offers one
 * option for each door size it needs a positive count of. The code tries every combination that
 * takes one option per item and keeps the combination with the fewest LockerDrawers. It returns
 * null when the opportunity is not found or when no item needs any lockers.
 */
using System.Collections.Generic;
using System.Linq;
using Csla.WORMapper;
using PrireZa.ImportManager.Data;

namespace PrireZa.ImportManager.Data.SolGenSizeCalculations
{
    public class ProStockDrawerCalculation
    {
        public static SizingSolution GetDrawersForOpportunity(int opportunityID)
        {
            Opportunity opp = Opportunity.Get(opportunityID);
            if (opp != null)
            {
                List<ItemSizeRequirements> sizeList = new List<ItemSizeRequirements>();

                // The empty string is passed as the second argument, and the opportunity ID fills
                // the {0} placeholder in the filter.
                WORMapperBusinessListBase<OpportunityItem> items =
                    OpportunityItem.GetList("OpportunityID = {0} AND UsePSLocker = 1", 
                    string.Empty, 
                    opportunityID);
                
                // Foreach item in the opportunity build the different size requirements.
                foreach (OpportunityItem item in items)
                {
                    // Only the item is set here, and the door-size counts are read from the
                    // wrapper's properties below.
                    sizeList.Add(new ItemSizeRequirements() { OppItem = item });
                }

                // Build a flat list containing Item Size Requirements
                List<SizeRequirement> flatList = new List<SizeRequirement>();
                // Each door size with a positive count becomes one candidate, so an item whose
                // counts are all zero adds nothing and is left out of every combination.
                foreach (ItemSizeRequirements requirement in sizeList)
                {
                    if (requirement.OneDoorLockersNeeded > 0)
                        flatList.Add(new SizeRequirement()
                        {
                            OppItemID = requirement.OppItem.OpportunityItemID,
                            SizeType = LockerSize.OneLocker,
                            LockersRequired = requirement.OneDoorLockersNeeded
                        });

                    if (requirement.TwoDoorLockersNeeded > 0)
                        flatList.Add(new SizeRequirement()
                        {
                            OppItemID = requirement.OppItem.OpportunityItemID,
                            SizeType = LockerSize.TwoLocker,
                            LockersRequired = requirement.TwoDoorLockersNeeded
                        });

                    if (requirement.ThreeDoorLockersNeeded > 0)
                        flatList.Add(new SizeRequirement()
                        {
                            OppItemID = requirement.OppItem.OpportunityItemID,
                            SizeType = LockerSize.ThreeLocker,
                            LockersRequired = requirement.ThreeDoorLockersNeeded
                        });

                    if (requirement.FourDoorLockersNeeded > 0)
                        flatList.Add(new SizeRequirement()
                        {
                            OppItemID = requirement.OppItem.OpportunityItemID,
                            SizeType = LockerSize.FourLocker,
                            LockersRequired = requirement.FourDoorLockersNeeded
                        });

                    if (requirement.SixDoorLockersNeeded > 0)
                        flatList.Add(new SizeRequirement()
                        {
                            OppItemID = requirement.OppItem.OpportunityItemID,
                            SizeType = LockerSize.SixLocker,
                            LockersRequired = requirement.SixDoorLockersNeeded 
                        });
                }

                // Run the cartesian product against the flat list
                if (flatList.Count > 0) // Check that we have items to process
                {
                    // Grouping by item and taking the cartesian product gives one combination per
                    // choice of one candidate from each item. For example, if item A offers
                    // one-door and two-door and item B offers three-door, the groups are {A1, A2}
                    // and {B3}, giving {A1, B3} and {A2, B3}.
                    var result = flatList.GroupBy(x => x.OppItemID).Select(list => list.AsEnumerable()).CartesianProduct();

                    List<SizingSolution> possibleSolutions = new List<SizingSolution>();
                    foreach (var value in result)
                    {
                        SizingSolution solution = new SizingSolution();
                        foreach (SizeRequirement req in value)
                            solution.Items.Add(req);

                        possibleSolutions.Add(solution);
                    }

                    // OrderBy is a stable sort, so when two solutions tie on LockerDrawers, the
                    // one built first wins.
                    SizingSolution best = possibleSolutions.OrderBy(x => x.LockerDrawers).First();
                    return best;
                }
            }

            return null;
        }
    }
}
