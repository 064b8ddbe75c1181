/*
 * Declares a raw image-bytes contract, extended by an interface that adds optional source type,
 * file name, EmployeeID, description and creation date.
 */
using System;

namespace ValviVik.CribMaster.Util
{
  public interface IImageData
  {
    byte[] ImageData {get; set;}
  }
  public interface IImageDetail : IImageData
  {
    int? ImageSourceType { get; set; }
    string FileName { get; set; }
    string EmployeeID { get; set; }
    string ImageDescription { get; set; }
    DateTime? DateCreated { get; set; }
  }

}
