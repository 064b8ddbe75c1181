/*
 * Pairs an item label with its this-month and last-month values.
 */
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models.Dtos
{
 public class CriteriaPerformanceDto
  {
    public string Item { get; set; }
    public double ThisMonth { get; set; }
    public double LastMonth { get; set; }
  }
}
