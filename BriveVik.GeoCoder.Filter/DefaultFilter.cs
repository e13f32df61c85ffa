/*
 * Implements a weighted filter whose integer parameters, including a 'percentage' weight, live in
 * a dictionary and are mirrored in a 0–100 spinner built by GetPercentageControl. Spinner edits,
 * SetFilterParameters and SetConfiguration all write into Parameters. The first spinner edit since
 * the last save, and every SetConfiguration, snapshots the old values so RestoreValues can put
 * them back. GetConfiguration and SetConfiguration carry the on/off switch and parameters through
 * XML. FireStatusChangedEvent tells listeners such as FilterManager about switch or weight
 * changes, but only once Initialized is set.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.GeoCoder.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Wizard;


namespace BriveVik.GeoCoder.Filter
{
  public abstract class DefaultFilter : IFilter
  {
    public abstract int DisplayIndex { get; }
    public abstract int WorkIndex { get; }

    public abstract string UniqueName { get; }
    public abstract string Name { get; }
    public abstract string Description { get; }
    public abstract System.Drawing.Image Icon { get; }
    public abstract List<WizardPage> PropertyPages { get; }

    private Panel pContainer;
    private Button btnSettings;
    private NumericUpDown num;

    /// <summary>
    /// Copy of Parameters taken before the latest batch of edits; null means there is nothing to
    /// restore, and RestoreValues sets it back to null after use.
    /// </summary>
    Dictionary<string, int> _lastParameters = null;

    public abstract void UpdatePropertyPageUI();

    public event EventHandler<EventArgs.FilterStatusChangedEventArgs> StatusChanged;

    #region Filter

    /// <summary>
    /// Starts with an empty parameter set, so the 'percentage' lookups used by the spinner and
    /// events expect that key to have been added first.
    /// </summary>
    void SharedConstructorHelper()
    {
      this.Parameters = new Dictionary<string, int>();
      this.HasChanges = false;
      this.Initialized = false;
    }

    public DefaultFilter()
    {
      SharedConstructorHelper();
    }

    /// <summary>
    /// Puts back the copy taken by SetConfiguration or by the first spinner edit, then drops the
    /// snapshot, so a second call does nothing. The spinner keeps showing its current value.
    /// </summary>
    public void RestoreValues()
    {
      if (_lastParameters == null)
        return;

      this.Parameters = _lastParameters.ToDictionary(k => k.Key, v => v.Value);
      this._lastParameters = null;
    }

    public Dictionary<string, int> Parameters { get; private set; }

    public bool HasChanges
    {
      get;
      set;
    }

    public bool Initialized
    {
      get;
      set;
    }

    /// <summary>
    /// Switching off disables the spinner before zeroing it, so num_ValueChanged ignores the zero
    /// and the stored weight survives. Switching on shows the stored 'percentage' again. Without a
    /// spinner only the flag changes.
    /// </summary>
    public bool UseFilter
    {
      get
      {
        return m_UseFilter;
      }
      set
      {
        m_UseFilter = value;
        if (this.num != null)
        {
          this.num.Enabled = value;
          if (!value)
            this.num.Value = 0;
          else
            this.num.Value = Parameters["percentage"];
        }
      }
    }
    bool m_UseFilter = true;

    /// <summary>
    /// Only names already in Parameters are taken; the rest are ignored. Initialized is false while
    /// the spinner and property pages refresh, so FireStatusChangedEvent raises nothing meanwhile,
    /// and it ends up true whatever it was before. The spinner is used without a null check, so
    /// GetPercentageControl has to run first.
    /// </summary>
    public void SetFilterParameters(Dictionary<string, int> dicParams)
    {
      foreach (var item in dicParams)
        if (this.Parameters.ContainsKey(item.Key))
          this.Parameters[item.Key] = item.Value;

      this.Initialized = false;
      this.num.Value = this.Parameters["percentage"];
      this.UpdatePropertyPageUI();

      this.Initialized = true;
    }

    /// <summary>
    /// Returns -1 for a name that is not in Parameters.
    /// </summary>
    public int GetFilterParameter(string parameterName)
    {
      if (!this.Parameters.ContainsKey(parameterName))
        return -1;

      return this.Parameters[parameterName];
    }

    public abstract void Filter(GeoCoderItem itm);

    public XElement GetConfiguration()
    {
      this.HasChanges = false;

      XElement filterElement = new XElement("filter",
        new XAttribute("name", this.Name));
      // Read back by SetConfiguration, so a switched-off rule stays off after loading.
      filterElement.Add(new XElement("useFilter", new XAttribute("value", this.UseFilter)));

      XElement eParameters = new XElement("parameters");

      foreach (KeyValuePair<string, int> kvp in this.Parameters)
        if (kvp.Key != "fullmatch" && kvp.Key != "nomatch")
        {
          XElement eParam = new XElement("parameter",
            new XAttribute("name", kvp.Key),
            new XAttribute("value", kvp.Value));

          eParameters.Add(eParam);
        }

      filterElement.Add(eParameters);

      return filterElement;
    }

    /// <summary>
    /// Snapshots the current values first so RestoreValues can undo the load. A missing or
    /// unparsable useFilter leaves the filter switched on. A non-integer parameter value makes
    /// int.Parse throw out of this method after the switch has already been set.
    /// </summary>
    public void SetConfiguration(XElement configXElement)
    {
      this._lastParameters = this.Parameters.ToDictionary(k => k.Key, v => v.Value);

      try
      { UseFilter = bool.Parse(configXElement.Element("useFilter").Attribute("value").Value); }
      catch
      { UseFilter = true; }

      var parameterElements = from p in configXElement.Descendants("parameter")
                              select p;

      // Parameter elements are found anywhere below the filter element, and only names already
      // present are applied; for example name="percentage" value="30" sets
      // Parameters["percentage"] to 30.
      for (int i = 0; i < parameterElements.Count(); i++)
      {
        if (this.Parameters.ContainsKey(parameterElements.ElementAt(i).Attribute("name").Value))
          this.Parameters[parameterElements.ElementAt(i).Attribute("name").Value] =
                  int.Parse(parameterElements.ElementAt(i).Attribute("value").Value);
      }

      // The weight control shows the loaded weight; set past num_ValueChanged, so the snapshot
      // above stays the one RestoreValues puts back.
      if (this.num != null)
      {
        this.num.ValueChanged -= num_ValueChanged;
        this.num.Value = this.UseFilter ? this.Parameters["percentage"] : 0;
        this.num.ValueChanged += num_ValueChanged;
      }

      this.UpdatePropertyPageUI();
    }

    /// <summary>
    /// Each call builds a new row with a label, the spinner, a 'Prozent' label and a settings
    /// button, and makes that spinner the one this filter updates. The button carries UniqueName in
    /// Tag so whoever handles its click can find the filter.
    /// </summary>
    public Panel GetPercentageControl()
    {
      this.pContainer = new Panel();

      this.pContainer.Dock = DockStyle.Top;

      this.pContainer.Width = 250;

      this.pContainer.Height = 30;
      this.pContainer.Tag = this.Name + ": ";

      Label lbl = new Label();
      lbl.Text = this.Name + ": ";

      lbl.Width = 120;
      lbl.Size = new System.Drawing.Size(120, 13);
      lbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      lbl.Location = new System.Drawing.Point(50, 3);
      lbl.Margin = new Padding(0, 0, 15, 0);

      this.pContainer.Controls.Add(lbl);

      this.num = new NumericUpDown();

      this.num.Enabled = this.UseFilter;

      // The bounds are set before Value so a stored weight up to 100 is accepted; NumericUpDown
      // throws for a value outside them. The handler is attached after Value is set, so building
      // the control records no edit.
      this.num.Maximum = 100;
      this.num.Minimum = 0;
      this.num.Width = 50;
      this.num.Value = this.UseFilter ? this.Parameters["percentage"] : 0;
      this.num.TextAlign = HorizontalAlignment.Center;

      this.num.Size = new System.Drawing.Size(50, 13);
      this.num.Location = new System.Drawing.Point(180, 1);
      this.num.ValueChanged += new EventHandler(num_ValueChanged);

      this.pContainer.Controls.Add(num);

      Label lbl2 = new Label();
      lbl2.Text = "Prozent";
      lbl2.Width = 100;

      lbl2.Size = new System.Drawing.Size(60, 13);
      lbl2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      lbl2.Location = new System.Drawing.Point(232, 3);

      this.pContainer.Controls.Add(lbl2);

      this.btnSettings = new Button();
      this.btnSettings.Text = "Einstellungen";
      this.btnSettings.Width = 100;
      this.btnSettings.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.btnSettings.Location = new System.Drawing.Point(295, 0);
      this.btnSettings.Tag = this.UniqueName;

      this.pContainer.Controls.Add(btnSettings);

      return this.pContainer;
    }

    /// <summary>
    /// Ignored while the spinner is disabled, which keeps the zero from switching off out of
    /// Parameters. The first edit since HasChanges was last cleared snapshots the old values for
    /// RestoreValues.
    /// </summary>
    private void num_ValueChanged(object sender, System.EventArgs e)
    {
      if (!this.num.Enabled)
        return;

      if (!HasChanges)
      {
        _lastParameters = Parameters.ToDictionary(n => n.Key, v => v.Value);
      }

      this.HasChanges = true;

      if (this.Parameters.ContainsKey("percentage"))
        this.Parameters["percentage"] = (int)this.num.Value;
    }

    /// <summary>
    /// Raises nothing until Initialized is true, and it is false after construction. The event
    /// carries the switch and the current 'percentage' weight read from Parameters.
    /// </summary>
    public void FireStatusChangedEvent(string propertyChanged)
    {
      if (
          this.StatusChanged != null &&
          this.Initialized == true
          )
      {
        EventArgs.FilterStatusChangedEventArgs e = new EventArgs.FilterStatusChangedEventArgs();

        e.Filter = this;
        e.UseFilter = this.UseFilter;
        e.PercentageValue = this.Parameters["percentage"];
        e.PropertyChanged = propertyChanged;

        this.StatusChanged(this, e);
      }
    }
    #endregion
  }
}
