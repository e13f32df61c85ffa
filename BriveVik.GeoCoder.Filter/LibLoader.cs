using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration;
using BriveVik.GeoCoder.Filter;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Finds the plug-ins with MEF in the assemblies of the program folder: the geocoders
    /// ([GeoCoder]) and the rating criteria ([Filter], this assembly holds them). Composes once;
    /// the criteria can be read before Initialize is called.
    /// </summary>
    public class LibLoader
    {
        private static readonly LibLoader m_Current = new LibLoader();

        private CompositionContainer m_Container;

        [ImportMany]
        private IEnumerable<Lazy<IGeoCoder, IGeoCoderDescription>> m_GeoCoder = null;

        [ImportMany]
        private IEnumerable<IFilter> m_Filter = null;

        public static LibLoader Current
        {
            get { return m_Current; }
        }

        public IEnumerable<Lazy<IGeoCoder, IGeoCoderDescription>> GeoCoder
        {
            get
            {
                Initialize();
                return m_GeoCoder;
            }
        }

        public IEnumerable<IFilter> Filter
        {
            get
            {
                Initialize();
                return m_Filter;
            }
        }

        public void Initialize()
        {
            if (m_Container != null)
            {
                return;
            }

            Assembly own = typeof(LibLoader).Assembly;
            AggregateCatalog catalog = new AggregateCatalog(new AssemblyCatalog(own));
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(file);
                    if (name.FullName == own.FullName)
                    {
                        continue;
                    }

                    // Loaded by name so the types are the ones the program already uses; reading
                    // the parts loads the types, an assembly that fails there is left out.
                    AssemblyCatalog assemblyCatalog = new AssemblyCatalog(Assembly.Load(name));
                    assemblyCatalog.Parts.ToArray();
                    catalog.Catalogs.Add(assemblyCatalog);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceInformation("Info: " + Path.GetFileName(file) + " wird nicht nach Plug-ins durchsucht: " + ex.Message);
                }
            }

            m_Container = new CompositionContainer(catalog);
            m_Container.ComposeParts(this);

            // The order page lists the geocoders by name; the geocoder manager knows them by
            // UniqueName.
            GeoCoderConfigurationWizard.GeoCoderKeyResolver = geoCoderName =>
                m_GeoCoder.Select(l => l.Value).Where(g => g.Name == geoCoderName).Select(g => g.UniqueName).DefaultIfEmpty(geoCoderName).First();
        }
    }
}
