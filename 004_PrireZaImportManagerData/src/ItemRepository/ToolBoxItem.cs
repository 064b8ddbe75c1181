/*
 * Pairs an item number with a list of coil size and pitch entries; the constructor creates the
 * list empty so entries can be added at once.
 */
using System.Collections.Generic;

namespace PrireZa.ImportManager.Data.ItemRepository
{
   public class ToolboxItem
   {
      public string ItemNumber { get; set; }
      public List<ToolboxItemSize> Sizes { get; set; }

      public ToolboxItem()   
      {
         Sizes = new List<ToolboxItemSize>();
      }
   }
   public class ToolboxItemSize
   {
      public int Pitch { get; set; }
      public CoilSize Size { get; set; }
   }
}
