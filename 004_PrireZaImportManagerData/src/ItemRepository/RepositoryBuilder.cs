using System;
using System.Collections.Generic;
using System.Linq;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data.ItemRepository
{
   /// <summary>
   /// Fills the sales item repository with the toolbox sizes of the items found in the cribs: the
   /// bins of every crib go through ToolboxAnalyzer, then each item's size (coil pitch as
   /// TBCoilSize, coil size as TBCoilSlot) is written to the pSalesItem whose CustomerItemNumber is
   /// the item number, or to a new one. The web site polls Processing, CribsAnalyzed, TotalCribs
   /// and LastMessage while a run goes on.
   /// </summary>
   public class RepositoryBuilder
   {
      public enum MultipleSizeOption
      {
         LargestSize,
         SmallestSize
      }

      private volatile bool _cancel;
      private ToolboxAnalyzer _analyzer = new ToolboxAnalyzer();

      public bool Processing { get; private set; }
      public int TotalCribs { get; private set; }
      public int CribsAnalyzed { get; private set; }
      public string LastMessage { get; private set; }
      /// <summary>When false, an item already in the repository keeps its sizes.</summary>
      public bool OverWriteExistingItems { get; set; }
      /// <summary>Which size an item found with several sizes gets: by pitch, then coil size.</summary>
      public MultipleSizeOption MultipleSizePreference { get; set; }

      public RepositoryBuilder()
      {
         LastMessage = string.Empty;
      }

      public System.Threading.Tasks.Task AnalyzeAllCribsAsync()
      {
         return System.Threading.Tasks.Task.Run(() => AnalyzeAllCribs());
      }

      public System.Threading.Tasks.Task SaveItemsToRepositotyAsync()
      {
         return System.Threading.Tasks.Task.Run(() => SaveItemsToRepository());
      }

      /// <summary>Stops a running analysis or save after the crib or item in hand.</summary>
      public void CancelAsync()
      {
         _cancel = true;
      }

      public void AnalyzeAllCribs()
      {
         Processing = true;
         _cancel = false;
         try
         {
            _analyzer = new ToolboxAnalyzer();
            List<short> cribs = Crib.GetReadOnlyList(string.Empty).Select(c => c.CribMember).ToList();
            TotalCribs = cribs.Count;
            CribsAnalyzed = 0;
            foreach (short crib in cribs)
            {
               if (_cancel) break;
               _analyzer.GetItemSizeProfiles(crib);
               CribsAnalyzed++;
            }
            LastMessage = string.Format("{0} items found in {1} of {2} cribs; {3} bins could not be sized",
               _analyzer.ToolBoxItems.Count, CribsAnalyzed, TotalCribs, _analyzer.FailedBins.Count);
         }
         catch (Exception ex)
         {
            LastMessage = ex.Message;
         }
         finally
         {
            Processing = false;
         }
      }

      public void SaveItemsToRepository()
      {
         Processing = true;
         _cancel = false;
         int created = 0, updated = 0, kept = 0;
         try
         {
            foreach (ToolboxItem item in _analyzer.ToolBoxItems)
            {
               if (_cancel) break;
               IEnumerable<ToolboxItemSize> ordered = item.Sizes.OrderBy(s => s.Pitch).ThenBy(s => s.Size);
               ToolboxItemSize size = MultipleSizePreference == MultipleSizeOption.LargestSize ? ordered.Last() : ordered.First();

               pSalesItem salesItem = pSalesItem.GetFirst("CustomerItemNumber = {0}", string.Empty, item.ItemNumber);
               if (salesItem == null)
               {
                  salesItem = pSalesItem.Create();
                  salesItem.CustomerItemNumber = item.ItemNumber;
                  salesItem.PLMaxLockerCapacity = 1;
                  created++;
               }
               else if (!OverWriteExistingItems)
               {
                  kept++;
                  continue;
               }
               else
                  updated++;

               salesItem.TBCoilSize = size.Pitch.ToString();
               salesItem.TBCoilSlot = size.Size.ToString();
               salesItem.Save();
            }
            LastMessage = string.Format("{0} items added, {1} updated, {2} kept", created, updated, kept);
         }
         catch (Exception ex)
         {
            LastMessage = ex.Message;
         }
         finally
         {
            Processing = false;
         }
      }
   }
}
