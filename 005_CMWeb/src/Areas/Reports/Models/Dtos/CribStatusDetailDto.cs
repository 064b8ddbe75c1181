/*
 * Four crib detail row shapes, each adding to the crib number, name and type base: status with
 * inventory value, inventory value alone, transaction value with quantity, or an open total.
 */
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models.Dtos
{
  public class CribStatusDetailDto : CribDetailDto
  {
    public string Status { get; set; }
    public double InvValue { get; set; }
  }
  public class CribInvDetailDto : CribDetailDto
  {
    public double InvValue { get; set; }
  }
  public class CribTransDetailDto : CribDetailDto
  {
    public double TrnValue { get; set; }
    public int TrnQty { get; set; }
  }
  public class CribOrdDetailDto : CribDetailDto
  {
    public int OpenTotal { get; set; }
  }
}
