using System;
using System.Collections.Generic;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.GeoCoder.Common;

namespace BriveVik.GeoCoder.Filter
{
    /// <summary>
    /// Base of the five rating criteria: rates every result by comparing one part of its address
    /// with the input address. "fullmatch" and "nomatch" are the ratings for equal and for
    /// differing values, "percentage" is the criterion's weight.
    /// </summary>
    public abstract class AddressFilter : DefaultFilter
    {
        private static readonly Image m_Icon = new Bitmap(16, 16);

        private readonly int m_Index;
        private readonly string m_Name;
        private readonly string m_UniqueName;
        private readonly string m_Description;
        private List<WizardPage> m_PropertyPages;
        private CriterionPage m_Page;

        protected AddressFilter(int index, string name, string uniqueName, string description, int percentage, bool useFilter)
        {
            m_Index = index;
            m_Name = name;
            m_UniqueName = uniqueName;
            m_Description = description;

            Parameters.Add("percentage", percentage);
            Parameters.Add("fullmatch", 100);
            Parameters.Add("nomatch", 0);
            UseFilter = useFilter;

            // From now on switching the criterion on or off reaches the FilterManager.
            Initialized = true;
        }

        public override int DisplayIndex { get { return m_Index; } }

        public override int WorkIndex { get { return m_Index; } }

        public override string UniqueName { get { return m_UniqueName; } }

        public override string Name { get { return m_Name; } }

        public override string Description { get { return m_Description; } }

        public override Image Icon { get { return m_Icon; } }

        public override List<WizardPage> PropertyPages
        {
            get
            {
                // The page is built on first use, so the criteria also work without a UI.
                if (m_PropertyPages == null)
                {
                    m_Page = new CriterionPage(this);
                    m_PropertyPages = new List<WizardPage> { m_Page };
                }
                return m_PropertyPages;
            }
        }

        public override void UpdatePropertyPageUI()
        {
            if (m_Page != null)
            {
                m_Page.UpdateValues();
            }
        }

        /// <summary>
        /// The part of an address this criterion compares.
        /// </summary>
        protected abstract string GetValue(Common.Address.Address address);

        public override void Filter(GeoCoderItem itm)
        {
            // From the second run on the geocoder was asked with the prepared address.
            string value = (GetValue(itm.IsModified ? itm.ModifiedAddress : itm.Address) ?? "").Trim();

            foreach (Common.Result.Result result in itm.Results)
            {
                bool match = string.Equals(value, (GetValue(result.Address) ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
                result.Ratings[UniqueName] = Parameters[match ? "fullmatch" : "nomatch"];
            }
        }
    }
}
