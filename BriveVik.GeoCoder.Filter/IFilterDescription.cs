/*
 * Holds the read-only name and description that FilterAttribute supplies as metadata.
 */
namespace BriveVik.GeoCoder.Filter
{
  public interface IFilterDescription
  {
    string Name { get; }
    string Description { get; }
  }
}
