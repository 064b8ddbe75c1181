/*
 * Requires implementers to expose a readable and writable integer Sequence value.
 */
namespace ValviVik.CribMaster.Util
{
  public interface ISequence
  {
    int Sequence { get; set; }
  }
}
