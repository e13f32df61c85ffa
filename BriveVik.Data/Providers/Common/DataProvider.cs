using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Providers.Common
{
    /// <summary>
    /// Base of the import providers: reads the chosen table once and keeps it until the source or
    /// the table changes; brings the source page of the provider and the common table page.
    /// </summary>
    public abstract class DataProvider : IDataProvider
    {
        private string m_TableName;
        private DataTable m_Table;
        private List<WizardPage> m_Pages;

        public abstract string Title { get; }
        public abstract string Caption { get; }
        public abstract Image Icon { get; }

        public virtual bool CanUseProvider
        {
            get { return true; }
        }

        public virtual bool CanRetrieveData
        {
            get { return !string.IsNullOrEmpty(TableName); }
        }

        public string TableName
        {
            get { return m_TableName; }
            set
            {
                m_TableName = value;
                Reset();
            }
        }

        public DataTable Table
        {
            get
            {
                if (m_Table == null && CanRetrieveData)
                {
                    m_Table = LoadTable();
                    m_Table.TableName = TableName;
                }
                return m_Table;
            }
        }

        public List<WizardPage> PropertyPages
        {
            get
            {
                if (m_Pages == null)
                {
                    m_Pages = new List<WizardPage> { CreateSourcePage(), new DataProviderPage2(this) };
                }
                return m_Pages;
            }
        }

        /// <summary>
        /// Drops the rows read so far; the next read of Table reads the source again.
        /// </summary>
        public void Reset()
        {
            m_Table = null;
        }

        /// <summary>
        /// The tables (sheets) the source offers.
        /// </summary>
        public abstract List<string> GetTableNames();

        protected abstract DataTable LoadTable();

        protected abstract WizardPage CreateSourcePage();

        protected static DataTable Fill(DbCommand command)
        {
            var table = new DataTable();
            using (DbDataReader reader = command.ExecuteReader())
            {
                table.Load(reader);
            }
            return table;
        }
    }
}
