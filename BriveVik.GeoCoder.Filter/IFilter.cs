/*
 * Defines what every exported filter offers to FilterManager: display metadata, an on/off switch,
 * integer parameters such as the 'percentage' weight, XML save and load, and the row control that
 * edits the weight.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
 
using BriveVik.Common;
using BriveVik.GeoCoder.Common;
using System.Xml.Linq;
using BriveVik.GeoCoder.Filter.EventArgs;
using BriveVik.Common.Controls.Wizard;
namespace BriveVik.GeoCoder.Filter
{
  public interface IFilter
  {
    event System.EventHandler<FilterStatusChangedEventArgs> StatusChanged;

    int DisplayIndex { get; }
    int WorkIndex { get; }

    bool UseFilter { get; set; }

    string UniqueName { get; }
    string Name { get; }
    string Description { get; }
    Image Icon { get; }
    List<WizardPage> PropertyPages { get; }

    void SetFilterParameters(Dictionary<string, int> dicParams);
    int GetFilterParameter(string parameterName);
    void Filter(GeoCoderItem itm);
    void RestoreValues();

    XElement GetConfiguration();
    void SetConfiguration(XElement configXElement);

    /// <summary>
    /// In DefaultFilter this is set by spinner edits and cleared on save; FilterManager reads it
    /// and resets it.
    /// </summary>
    bool HasChanges { get; set; }

    Panel GetPercentageControl();
  }
}
