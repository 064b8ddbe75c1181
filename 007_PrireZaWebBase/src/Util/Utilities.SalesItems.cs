/*
 * Turns an imported sales item record into a pSalesItem business object and saves it only when no
 * matching item already exists. CheckAndCreatepSalesItem parses the record's string fields into
 * typed values and asks pSalesItem.SalesItemExists. Only then does it hand the object to
 * CreatepSalesItem, which replaces sizes marked NA with the defaults of a newly created object and
 * saves if valid. A false result means either a duplicate or an invalid item.
 */
namespace PrireZa.Web.Base.Util
{
  #region Namespace directives

  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Web;
  using System.Web.Mvc;
  using PrireZa.ImportManager.Data;
  using PrireZa.ImportManager.Data.Manager;
  using Csla.WORMapper;

  #endregion

  /// <summary>
  /// Utilities
  /// </summary>
  public partial class Utilities
  {
    #region Constants


    #endregion

    #region methods

    /// <summary>
    /// Check and create sales item
    /// </summary>
    /// <param name="item">The item</param>
    /// <returns></returns>
    private static bool CheckAndCreatepSalesItem(SalesItemData item)
    {
      var tempObject = new List<pSalesItem>();
      var curObject = tempObject;

      // Empty dimension and weight strings become null, and any other text goes through
      // Convert.ToDecimal, which throws on unparsable input. Each flag is true only for "Yes" in
      // any case, so "yes" gives true while "No", empty or null give false. An empty locker
      // capacity defaults to 1.
      var tempitem = new pSalesItem
      {
        ManufacturerName = item.ManufacturerName,
        MfrPartNumber = item.MfrPartNumber,
        ItemDescription = item.ItemDescription,
        DefaultIssueType = item.DefaultIssueType,
        CustomerItemNumber = item.CustomerItemNumber,
        ItemLength = string.IsNullOrEmpty(item.ItemLength) ? (decimal?)null : Convert.ToDecimal(item.ItemLength),
        ItemWidth = string.IsNullOrEmpty(item.ItemWidth) ? (decimal?)null : Convert.ToDecimal(item.ItemWidth),
        ItemHeight = string.IsNullOrEmpty(item.ItemHeight) ? (decimal?)null : Convert.ToDecimal(item.ItemHeight),
        ItemWeight = string.IsNullOrEmpty(item.ItemWeight) ? (decimal?)null : Convert.ToDecimal(item.ItemWeight),
        PSBinSize = item.PSBinSize,
        PSPieBin = "Yes".Equals(item.PSPieBin, StringComparison.CurrentCultureIgnoreCase),
        TBCoilSize = item.TBCoilSize,
        TBCoilSlot = item.TBCoilSlot,
        TBRiser = "Yes".Equals(item.TBRiser, StringComparison.CurrentCultureIgnoreCase),
        TBFlipBar = "Yes".Equals(item.TBFlipBar, StringComparison.CurrentCultureIgnoreCase),
        TBVerticalPartition = "Yes".Equals(item.TBVerticalPartition, StringComparison.CurrentCultureIgnoreCase),
        PLLockerSize = item.PLLockerSize,
        PLMaxLockerCapacity = string.IsNullOrEmpty(item.PLMaxLockerCapacity) ? 1 : Convert.ToInt32(item.PLMaxLockerCapacity),
        Notes = item.Notes,
        SalesItemID = 0
      };


      curObject.Add(tempitem);

      // The list holds just the one item, so the loop returns on its first pass: the create result
      // when no match exists, otherwise false.
      foreach (var eachitem in tempObject)
      {
        if (!pSalesItem.SalesItemExists(eachitem))
        {
          var result = CreatepSalesItem(eachitem);
          return result;
        }
        else
        {
          return false;
        }
      }

      return false;
    }

    /// <summary>
    /// Create pSalesItem
    /// </summary>
    /// <param name="obj">The pSalesItem Object</param>
    /// <returns></returns>
    public static bool CreatepSalesItem(pSalesItem obj)
    {
      bool Result;
      var newItem = Csla.WORMapper.WORMapperBusinessBase<pSalesItem>.Create();
      // Any size equal to NA takes the default that the new object was created with.
      if (obj.PSBinSize == NA) obj.PSBinSize = newItem.PSBinSize;
      if (obj.TBCoilSize == NA) obj.TBCoilSize = newItem.TBCoilSize;
      if (obj.PLLockerSize == NA) obj.PLLockerSize = newItem.PLLockerSize;

      CopyFields(obj, newItem);

      // Nothing is saved when validation fails, and the caller only sees false.
      if (newItem.IsValid)
      {
        newItem = newItem.Save();
        Result = true;
      }
      else
      {
        Result = false;
      }
      return Result;
    }

    #endregion


    private static Byte? salesitemsizestatus = 0;




  }
}
