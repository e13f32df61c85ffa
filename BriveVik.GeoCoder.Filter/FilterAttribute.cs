/*
 * Marks a class as a MEF export under the IFilter contract, with its name and description as
 * metadata readable through IFilterDescription.
 */
using System.ComponentModel.Composition;

namespace BriveVik.GeoCoder.Filter
{
  [MetadataAttribute]
  public class FilterAttribute : ExportAttribute, IFilterDescription
  {

    public FilterAttribute(string name, string description)
        : base(typeof(IFilter))
    {
      Name = name;
      Description = description;
    }

    public string Name { get; set; }
    public string Description { get; set; }
  }
}
