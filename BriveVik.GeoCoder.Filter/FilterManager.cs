/*
 * Holds the loaded filters keyed by Name, loads and saves their weights and switches in an XML
 * settings file, and scores geocoder results against them. Initialize registers the filters,
 * orders them by DisplayIndex, subscribes to their StatusChanged events and then reads
 * default.ltrate from the startup folder if it exists. CompareAddresses turns each result's
 * per-filter ratings into a weighted score and marks results below MinPercentageValue as dropped.
 * Where it can, it prunes the list to one best result. When a filter is switched on or off,
 * Filter_StatusChanged spreads that filter's weight over the other enabled filters.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;
using System.IO.Compression;
using System.Xml.XPath;
using System.Collections.Generic;

using BriveVik.Common;

using BriveVik.GeoCoder.Common;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Filter.EventArgs;

namespace BriveVik.GeoCoder.Filter
{
  public class FilterManager
  {
    Dictionary<string, IFilter> m_Filters;
    public Dictionary<string, IFilter> Filter { get { return m_Filters; } }

    private string m_Path = Application.StartupPath + "\\";

    /// <summary>
    /// Lowest weighted score, in percent, that a result needs to avoid being dropped; it is saved
    /// and loaded as the MinPercentageComparer setting.
    /// </summary>
    private double m_MinPercentageValue = 80F;
    private string m_LastFilterConfig = "";

    public double MinPercentageValue
    {
      get { return m_MinPercentageValue; }
      set { m_MinPercentageValue = value; }
    }
    
    public FilterManager()
    {
      m_Filters = new Dictionary<string, IFilter>();
    }

    /// <summary>
    /// Reports whether any filter has unsaved edits and clears every filter's flag in the same
    /// pass. The loop runs to the end even after finding a true, so a second call returns false
    /// until new edits arrive.
    /// </summary>
    public bool HasFilterChanges()
    {
      bool hasChanges = false;
      foreach (var kvp in this.m_Filters)
      {
        if (!hasChanges)
          hasChanges = kvp.Value.HasChanges;

        kvp.Value.HasChanges = false;
      }

      return hasChanges;
    }

    /// <summary>
    /// Looks filters up by UniqueName, not by the Name key of the dictionary. Returns null when
    /// none matches and the first one found when several do.
    /// </summary>
    public IFilter GetFilter(string uniqueID)
    {
      IEnumerable<IFilter> result = from f in m_Filters
                                    where f.Value.UniqueName == uniqueID
                                    select f.Value;

      if (result.Count() == 0)
        return null;

      return result.FirstOrDefault();
    }

    public void WriteFilterSettings()
    {
      WriteFilterSettings(this.m_Path + "\\default.ltrate");
    }

    /// <summary>
    /// Writes a settings root holding the MinPercentageComparer value, then one filter element per
    /// filter except the one keyed 'Land' in any case. GetConfiguration clears each written
    /// filter's HasChanges.
    /// </summary>
    public void WriteFilterSettings(string pathFile)
    {
      XDocument xDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

      XElement xSettings = new XElement("settings");
      xSettings.Add(new XElement("setting",
            new XAttribute("name", "MinPercentageComparer"),
            new XAttribute("value", m_MinPercentageValue)));

      foreach (var kvp in this.m_Filters)
        if (string.Compare(kvp.Key, "Land", StringComparison.InvariantCultureIgnoreCase) != 0)
      xSettings.Add(kvp.Value.GetConfiguration());

      xDoc.Add(xSettings);
      xDoc.Save(pathFile);
    }

    public void ReadFilterSettings()
    {
      if (System.IO.File.Exists(this.m_Path + "\\default.ltrate"))
        ReadFilterSettings(this.m_Path + "\\default.ltrate");
    }

    /// <summary>
    /// DTD processing is prohibited and no resolver is set, so the file cannot pull in external
    /// entities. MinPercentageComparer is parsed with the invariant culture, which matches the form
    /// XAttribute writes. A file with no filter element is rejected. Filter elements named 'land',
    /// or whose name matches no loaded filter, are skipped.
    /// </summary>
    public void ReadFilterSettings(string filePath)
    {
      if (!File.Exists(filePath))
        throw new FileNotFoundException("Datei nicht gefunden\nPfad:" + filePath);

      XDocument xDoc;
      using (XmlReader reader = XmlReader.Create(filePath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
        xDoc = XDocument.Load(reader);

      var settings = from s in xDoc.Descendants("setting")
                     select s;

      foreach (var item in settings)
      {
        if (item.Attribute("name").Value == "MinPercentageComparer")
          this.m_MinPercentageValue = Convert.ToDouble(item.Attribute("value").Value, System.Globalization.CultureInfo.InvariantCulture);
      }

      var filters = from f in xDoc.Descendants("filter")
                    select f;

      if (filters.Count() == 0)
        throw new InvalidDataException("Es wurden keine Filterkonfigurationen gefunden!");

      foreach (var item in filters)
      {
        string key = item.Attribute("name").Value;
        if (string.Compare(key, "land", StringComparison.InvariantCultureIgnoreCase) != 0)
          if (this.m_Filters.ContainsKey(key))
            this.m_Filters[key].SetConfiguration(item);
      }
    }

    /// <summary>
    /// Returns false for an item without results. A result's score is the sum, over the enabled
    /// filters that rated it, of weight × rating / 100; a rating of exactly 100 gives the full
    /// weight. For example, weights 60 and 40 with ratings 100 and 50 give 60 + 20 = 80. A score
    /// below MinPercentageValue marks the result dropped and a score above it clears the mark. A
    /// score equal to the threshold leaves the mark as it was.
    /// </summary>
    public bool CompareAddresses(GeoCoderItem itm)
    {
      if (itm.Results.Count == 0)
        return false;

      double percent = 0;
      List<BriveVik.GeoCoder.Common.Result.Result> removeList = new List<Common.Result.Result>();
      foreach (var result in itm.Results)
      {
        percent = 0;
        foreach (var filter in this.m_Filters)
          if (filter.Value.UseFilter && result.Ratings.ContainsKey(filter.Value.UniqueName))
          {
            float filterPercent = filter.Value.GetFilterParameter("percentage");

            if (result.Ratings[filter.Value.UniqueName] == 100)
            {
              percent += filterPercent;
            }
            else
            {
              float filterPercentage = (filterPercent / 100) * result.Ratings[filter.Value.UniqueName];
              percent += filterPercentage;
            }
          }

        result.FullRatingPercent = Math.Round(percent, 2);
        if (result.FullRatingPercent < this.m_MinPercentageValue)
          result.IsDropped = true;
        else if (this.m_MinPercentageValue < result.FullRatingPercent)
          result.IsDropped = false;
      }

      var droppedItems = from d in itm.Results
                         where d.IsDropped == true
                         select d;
      // Pruning runs only when there are several results and not all of them are dropped. It
      // removes the dropped results, then every result below the top score, then all but one of
      // any tie, leaving one result and a true return. When several results are all dropped, the
      // list is left alone and false is returned.
      if (itm.Results.Count > 1 && (droppedItems.Count() != itm.Results.Count))
      {
        removeList = new List<Common.Result.Result>();
        foreach (var item in itm.Results.OrderBy(o => o.FullRatingPercent))
          if (item.IsDropped)
          {
            removeList.Add(item);
          }

        if (removeList.Count > 0)
        {
          foreach (var item in removeList)
            itm.Results.Remove(item);
        }

        if (itm.Results.Count() > 0)
        {
          removeList = new List<Common.Result.Result>();
          // byRating is re-evaluated on every enumeration, so after removals it reflects the current
          // list.
          var byRating = itm.Results.OrderBy(o => o.FullRatingPercent);
          double last = byRating.Last().FullRatingPercent;
          foreach (var item in byRating)
            if (item.FullRatingPercent < last)
              removeList.Add(item);

          if (removeList.Count > 0)
          {
            foreach (var item in removeList)
              itm.Results.Remove(item);
          }

          // OrderBy is a stable sort, so among tied top scores the result earliest in Results is
          // kept.
          if (byRating.Count() > 1)
          {
            removeList = new List<Common.Result.Result>();
            bool first = true;
            foreach (var item in byRating)
              if (first)
                first = false;
              else
                removeList.Add(item);

            if (removeList.Count > 0)
            {
              foreach (var item in removeList)
                itm.Results.Remove(item);
            }
          }
        }

        if (itm.Results.Count() == 1)
          return true;

        else
          return false;
      }

      // A single result counts as matched unless it scored below the threshold.
      return itm.Results.Count == 1 && !itm.Results[0].IsDropped;
    }

    /// <summary>
    /// Filters are keyed by Name, so a duplicate Name makes Add throw; the error is logged and no
    /// further filters are added. Sorting and reading default.ltrate still run in finally. An
    /// exception from reading the file, such as one for a file with no filter elements, leaves this
    /// method.
    /// </summary>
    public void Initialize(IEnumerable<IFilter> filter)
    {
      try
      {
        for (int i = 0; i < filter.Count(); i++)
        {
          IFilter f = filter.ElementAt(i);
          this.m_Filters.Add(f.Name, f);
          f.StatusChanged += new EventHandler<FilterStatusChangedEventArgs>(Filter_StatusChanged);
        }
      }
      catch (Exception ex)
      { TraceHelper.TraceError(ex); }
      finally
      {
        this.SortDictionary();
        this.ReadFilterSettings();
      }
    }

    /// <summary>
    /// Unsubscribing with a new delegate works because delegates for the same target and method
    /// compare equal.
    /// </summary>
    public void Dispose()
    {
      TraceHelper.TraceInformation("Info: Dispose FilterManager");
      foreach (var item in this.m_Filters)
        item.Value.StatusChanged -= new EventHandler<FilterStatusChangedEventArgs>(Filter_StatusChanged);
    }

    /// <summary>
    /// Maps UniqueName to Name for every filter; two filters with the same UniqueName make Add
    /// throw.
    /// </summary>
    public Dictionary<string, string> GetFilterAssignment()
    {
      Dictionary<string, string> dict = new Dictionary<string, string>();

      foreach (var item in this.Filter)
      {
        dict.Add(item.Value.UniqueName, item.Value.Name);
      }

      return dict;
    }

    // EventHandler
    void Filter_StatusChanged(object sender, FilterStatusChangedEventArgs e)
    {
      // Only switch changes are handled. The changed filter's weight, e.PercentageValue, is split
      // over the other enabled filters: switching off adds it to them, and switching on takes it
      // from them. Each filter gets the whole part of share, and the remainder, scaled back up and
      // rounded up, is handed out one point at a time from the first filter. Example: switching
      // off a 30-weight filter with four others enabled gives share 7.5, so the first two gain 8
      // and the last two gain 7, 30 in all. Errors are passed to TraceHelper.TraceError and not
      // rethrown.
      try
      {
        if (e.PropertyChanged == "UseFilter")
        {
          var others = from f in this.m_Filters
                       where f.Value.UseFilter == true
                       select f;

          // When switching on, the changed filter still counts as enabled, so it is excluded by
          // name from the filters that give up weight. When switching off, it is already out of
          // the set.
          if (e.UseFilter)
            others = from f in this.m_Filters
                     where f.Value.UseFilter == true && f.Value.Name != e.Filter.Name
                     select f;

          // With no other enabled filter the count is zero and the loop below does nothing.
          double share = e.PercentageValue / others.Count();
          int shareInt = (int)share;
          double roundedShareAdd = Math.Round((share - shareInt) * others.Count(), 1);
          roundedShareAdd = Math.Ceiling(roundedShareAdd);

          for (int i = 0; i < others.Count(); i++)
          {
            Dictionary<string, int> dict = new Dictionary<string, int>();

            int currentValue = others.ElementAt(i).Value.GetFilterParameter("percentage");
            int value = currentValue + shareInt;
            // Switching on: each other filter loses shareInt, plus one more while remainder points
            // are left. A filter whose weight would not stay above zero keeps its weight. Example:
            // switching on a 25-weight filter with two others at 50 gives share 12.5, so the first
            // drops to 37 and the second to 38.
            if (e.UseFilter)
            {
              if (currentValue - shareInt > 0)
              {
                value = currentValue - shareInt;
                if (roundedShareAdd > 0)
                {
                  value--;
                  roundedShareAdd--;
                }
              }
              else
                value = value - shareInt;
            }
            else
              if (roundedShareAdd > 0)
            {
              value++;
              roundedShareAdd--;
            }

            dict.Add("percentage", value);

            // SetFilterParameters also updates that filter's spinner, so its control must already
            // exist.
            others.ElementAt(i).Value.SetFilterParameters(dict);
          }
        }
      }
      catch (Exception ex)
      { TraceHelper.TraceError(ex); }
    }

    #region Private

    /// <summary>
    /// Rebuilds the dictionary by inserting the entries in ascending DisplayIndex order.
    /// </summary>
    private void SortDictionary()
    {
      if (this.m_Filters == null)
        return;

      if (this.m_Filters.Count() == 0)
        return;

      var tempFilters = from pair in this.m_Filters
                        orderby pair.Value.DisplayIndex
                        select pair;

      Dictionary<string, IFilter> dict = new Dictionary<string, IFilter>();
      foreach (var item in tempFilters)
        dict.Add(item.Key, item.Value);

      this.m_Filters = dict;
    }

    /// <summary>
    /// Returns the text after the last dot, lowercased. Split always yields at least one part, so a
    /// name without a dot comes back whole.
    /// </summary>
    private string GetFileExtension(string file)
    {
      string[] parts = file.Split('.');
      if (parts.Length == 0)
        throw new Exception("No file-extension!");

      return parts[parts.Length - 1].ToLower();
    }

    #endregion
  }
}
