/*
 * Builds, for the items stocked in one crib, the set of coil size and pitch pairs that their bins
 * imply. GetItemSizeProfiles walks the crib's bins in the order they come back. For each bin it
 * infers a coil size from markers in the crib bin code and from the position numbers of that bin
 * and the next one. It then derives a pitch from bin quantities and snaps the pair onto a fixed
 * table through ValidateToolboxItemSize before merging it into ToolBoxItems. Bins whose size or
 * pitch cannot be read go into FailedBins. Both lists grow across calls and are not cleared by the
 * method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PrireZa.ImportManager.Data.ItemRepository
{
   using Csla;
   using ValviVik.CribMaster.Data;

   // ReSharper disable once InconsistentNaming
   public class ToolboxAnalyzer
   {
      /// <summary>
      /// Result list with one entry per distinct item number; GetItemSizeProfiles appends items and
      /// sizes to it.
      /// </summary>
      public List<ToolboxItem> ToolBoxItems { get; set; }
      /// <summary>
      /// Crib bin codes of the bin rows whose size or pitch could not be read, with at most one
      /// entry per row per call.
      /// </summary>
      public List<string> FailedBins { get; set; }
      /// <summary>
      /// Table of allowed size and pitch pairs, filled once in the constructor;
      /// ValidateToolboxItemSize snaps every computed pair onto it and may hand back these very
      /// instances, which then sit in item Sizes lists.
      /// </summary>
      private List<ToolboxItemSize> validSizes;

      public ToolboxAnalyzer()
      {
         ToolBoxItems = new List<ToolboxItem>();
         FailedBins = new List<string>();
         validSizes = new List<ToolboxItemSize>();

         //HardCoded Added from CM5
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 4 });
         // The pitches listed per size differ: Large has 4, 5, 7, 9, 10, 12 and 15; Single has 5,
         // 7, 8, 10, 12, 15, 18, 24 and 32; Dual has 5, 7, 10, 12, 15 and 18. This bounds what
         // validation can return.
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 5 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 5 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Dual, Pitch = 5 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 7 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 7 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Dual, Pitch = 7 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 8 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 9 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 10 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 10 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Dual, Pitch = 10 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 12 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 12 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Dual, Pitch = 12 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Large, Pitch = 15 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 15 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Dual, Pitch = 15 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 18 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Dual, Pitch = 18 });

         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 24 });
         validSizes.Add(new ToolboxItemSize { Size = CoilSize.Single, Pitch = 32 });
      }

      /// <summary>
      /// Processes the bins in list order, because each size rule looks at bins[i + 1]. That next
      /// row is used even when its item is blank, and in the non-grouped case a blank next item is
      /// what lets a bin count as Large.
      /// </summary>
      public void GetItemSizeProfiles(int crib)
      {
         var bins = STATION.GetReadOnlyList("CRIB = {0}", "Cribbin", crib);

         // ReSharper disable once SuggestVarOrType_SimpleTypes
         for(int i = 0; i < bins.Count; i++)
         {
            // Get rid of All Blank Item Numbers
            if (String.IsNullOrEmpty(bins[i].Item)) continue;

            // Determine Item Size
            string sizingResult = String.Empty;
            // These defaults hold when no rule below changes them: a grouped G bin and an
            // unresolved comparison stay Single, and pitch stays 0 if its lookup is skipped.
            CoilSize reelSize = CoilSize.Single;
            // ReSharper disable once InconsistentNaming
            int pitch = 0;

            // Check for grouped item
            int gIndex = bins[i].CribBin.IndexOf("G", StringComparison.CurrentCultureIgnoreCase);
            // Because "GW" contains "G", a GW code also sets gIndex at or before gwIndex; a match
            // at position 0 counts as absent in the tests below.
            int gwIndex = bins[i].CribBin.IndexOf("GW", StringComparison.CurrentCultureIgnoreCase);

            if (gIndex > 0 || gwIndex > 0)
            {
               #region Grouped Coil
               // Grouped Job with Single Coil Sizes per grouped position
               if (gIndex > 0 && gwIndex < 1)
               {
                  // Get the pitch
                  int bL = bins[i].CribBin.Length;
                  // The divisor is the text after the G. For "12G5", gIndex is 2 and the length is
                  // 4, so pitchLength is 1 and the substring is "5"; with BinCapacity 100 and
                  // EffectiveDefaultQty 2, pitch is (100 / 5) / 2 = 10 in integer division.
                  int pitchLength = bL - gIndex - 1;
                  int p;
                  if (Int32.TryParse(bins[i].CribBin.Substring(gIndex + 1, pitchLength), out p))
                  {
                     // A missing BinCapacity counts as 0 and gives pitch 0, which validation later
                     // raises to the smallest Single pitch, 5.
                     int calc = (bins[i].BinCapacity.GetValueOrDefault(0) / p) / bins[i].EffectiveDefaultQty;
                     pitch = calc;
                  }
                  else
                  {
                     // Non-numeric text after the G skips the bin, so it adds no size to its item.
                     FailedBins.Add(bins[i].CribBin);
                     // ReSharper disable once HeapView.ClosureAllocation
                     // ReSharper disable once HeapView.PossibleBoxingAllocation
                     // ReSharper disable once HeapView.BoxingAllocation
                     System.Diagnostics.Debug.Write($"Grouped Single Coil could not be determined - '{bins[i].CribBin.Substring(gIndex, pitchLength)}'");
                     continue;
                  }
               }

               // Grouped Job with Large/Dual Coil per grouped position
               if (gwIndex > 0)
               {
                  // No next record
                  if (bins.Count - 1 == i)
                  {
                     // With no following bin, a GW position is taken as Dual.
                     reelSize = CoilSize.Dual;
                     sizingResult = "Last grouped bin in collection";
                  }
                  else
                  {
                     // Determine coil size by comparing current and next position
                     string[] cBin = bins[i].Bin.Split('-');
                     // The position number is the second hyphen-separated part of Bin, so "A-3"
                     // gives 3; a missing or non-numeric part leaves 0.
                     int currentIndex = 0;
                     if (cBin.Length >= 2)
                     {
                        Int32.TryParse(cBin[1], out currentIndex);
                     }

                     STATION nextBin = bins[i + 1];
                     string[] nBin = nextBin.Bin.Split('-');
                     int nextIndex = 0;
                     if (nBin.Length >= 2)
                     {
                        Int32.TryParse(nBin[1], out nextIndex);
                     }

                     // Consecutive positions, such as 3 then 4, mean Large and any other gap means
                     // Dual; if either position is unreadable, the size stays Single.
                     if (currentIndex > 0 && nextIndex > 0)
                     {
                        if (nextIndex - currentIndex == 1)
                           reelSize = CoilSize.Large;
                        else
                           reelSize = CoilSize.Dual;
                     }
                  }

                  // Get the pitch
                  int bL = bins[i].CribBin.Length;
                  // Skips both letters of GW. For "12GW8", gwIndex is 2 and pitchLength is 5 - 2 -
                  // 2 = 1, giving the substring "8"; BinCapacity 80 with EffectiveDefaultQty 1
                  // gives pitch 10.
                  int pitchLength = bL - gwIndex - 2;
                  int p;
                  if (Int32.TryParse(bins[i].CribBin.Substring(gwIndex + 2, pitchLength), out p))
                  {
                     int calc = (bins[i].BinCapacity.GetValueOrDefault(0) / p) / bins[i].EffectiveDefaultQty;
                     pitch = calc;
                  }
                  else
                  {
                     FailedBins.Add(bins[i].CribBin);
                     // ReSharper disable once HeapView.ClosureAllocation
                     // ReSharper disable once HeapView.PossibleBoxingAllocation
                     // ReSharper disable once HeapView.BoxingAllocation
                     System.Diagnostics.Debug.Write($"Grouped Double/Large Coil could not be determined - '{bins[i].CribBin.Substring(gwIndex, pitchLength)}'");
                     continue;
                  }
               }
               #endregion
            }
            else
            {
               #region Non-Grouped Coil(s)
               // Set only when the last bin's position cannot be read; that bin is then listed in
               // FailedBins but still recorded below with pitch 0, which validation snaps to
               // Single 5.
               bool lastPositionFailed = false;
               // No next record
               if (bins.Count - 1 == i)
               {
                  // Look at current only
                  string[] cBin = bins[i].Bin.Split('-');
                  if (cBin.Length >= 2 && Int32.TryParse(cBin[1], out int index))
                  {
                     // For the final bin, position 10 means Single and any other readable position
                     // means Dual.
                     if (index == 10)
                     {
                        reelSize = CoilSize.Single;
                        sizingResult = "Last Coil Position 10";
                     }
                     else
                     {
                        reelSize = CoilSize.Dual;
                        sizingResult = $"Last Coil Position {index}";
                     }
                  }
                  else
                  {
                     FailedBins.Add(bins[i].CribBin);
                     // ReSharper disable once HeapView.ClosureAllocation
                     // ReSharper disable once HeapView.PossibleBoxingAllocation
                     // ReSharper disable once HeapView.BoxingAllocation
                     sizingResult = $"Last Coil in collection could not be determined - '{bins[i].CribBin}'";
                     lastPositionFailed = true;
                  }
               }
               else
               {
                  // Determine coil size by comparing current and next position
                  string[] cBin = bins[i].Bin.Split('-');
                  int currentIndex = 0;
                  if (cBin.Length >= 2)
                  {
                     Int32.TryParse(cBin[1], out currentIndex);
                  }

                  // Position 10 is taken as Single without reading the next bin.
                  if (currentIndex == 10)
                  {
                     // Default reel size to Single when bin is 10
                     reelSize = CoilSize.Single;

                     // ReSharper disable once HeapView.ClosureAllocation
                     // ReSharper disable once HeapView.ClosureAllocation
                     // ReSharper disable once HeapView.PossibleBoxingAllocation
                     // ReSharper disable once HeapView.BoxingAllocation
                     sizingResult = $"Last Coil Position 10";
                  }
                  else
                  {
                     STATION nextBin = bins[i + 1];
                     string[] nBin = nextBin.Bin.Split('-');
                     int nextIndex = 0;
                     if (nBin.Length >= 2)
                     {
                        Int32.TryParse(nBin[1], out nextIndex);
                     }

                     if (currentIndex > 0 && nextIndex > 0)
                     {
                        // Large needs the next position to follow directly and to hold no item,
                        // and a gap of more than one means Dual. A gap of 1 to an occupied bin, or
                        // a zero or negative gap, leaves Single.
                        if (nextIndex - currentIndex == 1 && String.IsNullOrEmpty(nextBin.Item))
                           reelSize = CoilSize.Large;

                        if (nextIndex - currentIndex > 1)
                           reelSize = CoilSize.Dual;
                     }
                     else
                     {
                        // If either position is unreadable, the bin is listed as failed and
                        // skipped.
                        FailedBins.Add(bins[i].CribBin);
                        // ReSharper disable once HeapView.ClosureAllocation
                        // ReSharper disable once HeapView.ClosureAllocation
                        // ReSharper disable once HeapView.PossibleBoxingAllocation
                        // ReSharper disable once HeapView.BoxingAllocation
                        // ReSharper disable once HeapView.BoxingAllocation
                        // ReSharper disable once HeapView.ClosureAllocation
                        // ReSharper disable once HeapView.PossibleBoxingAllocation
                        System.Diagnostics.Debug.Write($"Could not determine current/next bin position {currentIndex}|{nextIndex}");
                        continue;
                     }
                  } // End 10s
               }

               if (!lastPositionFailed)
               {
                  // Determine pitch
                  int pValue = 0;
                  // Pitch is the first positive value in this order: Maximum, BinCapacity,
                  // Quantity, then the largest Quantity that PODETAIL.Max returns for this crib
                  // bin. If none is positive, the bin fails and is skipped.
                  if (bins[i].Maximum.GetValueOrDefault(0) > 0)
                  {
                     pValue = bins[i].Maximum.GetValueOrDefault();
                  }
                  else if (bins[i].BinCapacity.GetValueOrDefault(0) > 0)
                  {
                     pValue = bins[i].BinCapacity.GetValueOrDefault();
                  }
                  else if (bins[i].Quantity.GetValueOrDefault(0) > 0)
                  {
                     pValue = bins[i].Quantity.GetValueOrDefault();
                  }
                  else if (PODETAIL.Max<int>("Quantity", "Cribbin = {0}", bins[i].CribBin).GetValueOrDefault(0) > 0)
                  {
                     pValue = PODETAIL.Max<int>("Quantity", "Cribbin = {0}", bins[i].CribBin).GetValueOrDefault();
                  }
                  else
                  {
                     FailedBins.Add(bins[i].CribBin);
                     System.Diagnostics.Debug.Write("Could not detemine pitch!");
                     continue;
                  }

                  // ReSharper disable once InvertIf
                  if (bins[i].EffectiveDefaultQty > 1)
                     pValue /= bins[i].EffectiveDefaultQty;

                  // With no Maximum, BinCapacity 30 and EffectiveDefaultQty 3 give 30 / 3 = 10; an
                  // EffectiveDefaultQty of 1 or less leaves the value undivided.
                  pitch = pValue;
               } // End Determine Pitch
               #endregion
            }

            // Items match on exact item number, so each item appears once in ToolBoxItems however
            // many bins hold it.
            var theItem = ToolBoxItems.Find(x => x.ItemNumber == bins[i].Item);
            // Only the snapped pair is stored, never the raw computed pitch.
            var sizeAndPitch = ValidateToolboxItemSize(new ToolboxItemSize { Size = reelSize, Pitch = pitch });

            if (theItem == null)
            {
               theItem = new ToolboxItem
               {
                  ItemNumber = bins[i].Item,
               };

               theItem.Sizes.Add(sizeAndPitch);
               ToolBoxItems.Add(theItem);
            }
            else
            {
               // The same size and pitch coming from several bins is kept only once per item.
               var existingSize = theItem.Sizes.Find(x => x.Pitch == sizeAndPitch.Pitch && x.Size == sizeAndPitch.Size);
               if (existingSize == null)
                  theItem.Sizes.Add(sizeAndPitch);
            }
         }
      } // End Processing

   /// <summary>
   /// An exact table match returns the argument itself. Otherwise the method returns the smallest
   /// table pitch at or above it for the same size, and failing that the largest below it. For
   /// example, Dual 11 gives Dual 12, Large 20 gives Large 15 and Single 40 gives Single 32.
   /// Single, Large and Dual all have table entries, so one of the three steps finds a match for
   /// any pitch.
   /// </summary>
   private ToolboxItemSize ValidateToolboxItemSize(ToolboxItemSize proposed)
   {
      // ReSharper disable once ReplaceWithSingleAssignment.True
      if (validSizes.Exists(x => x.Pitch == proposed.Pitch && x.Size == proposed.Size))
         return proposed;

      if (validSizes.Exists(x => x.Pitch >= proposed.Pitch && x.Size == proposed.Size))
      {
         var resultA = validSizes.OrderBy(x => x.Pitch).First(x => x.Pitch >= proposed.Pitch && x.Size == proposed.Size);
         return resultA;
      }

      // Reached only when the pitch exceeds every table pitch for that size.
      var resultB = validSizes.OrderByDescending(x => x.Pitch).First(x => x.Pitch <= proposed.Pitch && x.Size == proposed.Size);
      return resultB;
   }
}
}
