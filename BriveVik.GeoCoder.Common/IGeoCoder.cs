using System;
using BriveVik.GeoCoder.Common.Result;
using System.ComponentModel.Composition;
using BriveVik.Common.Controls.Wizard;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Supported collections
    /// </summary>
    [Flags]
    public enum GeoCoderItemCollectionNames
    {
        /// <summary>
        /// Finished items collection key name
        /// </summary>
        Finished,

        /// <summary>
        /// Ambiguous items collection key name
        /// </summary>
        Ambiguous,

        /// <summary>
        /// Unfinished items collection key name
        /// </summary>
        Unfinished,

        /// <summary>
        /// Dropped items collection key name
        /// </summary>
        Dropped,

        /// <summary>
        /// Statistic items collection key name
        /// </summary>
        Statistic,

        /// <summary>
        /// NotProcessed items collection key name
        /// </summary>
        NotProcessed
    }

    /// <summary>
    /// Defines a generic geocoder interface
    /// </summary>
    public interface IGeoCoder
    {
        /// <summary>
        /// Determines the unique name
        /// </summary>
        string UniqueName
        {
            get;
        }

        /// <summary>
        /// Dtermines the Name
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Determines the Description
        /// </summary>
        string Description
        {
            get;
        }

        /// <summary>
        /// Determines the Icon
        /// </summary>
        Image Icon
        {
            get;
        }

        /// <summary>
        /// Determines if the client made a geocoder transaction or not
        /// We want to check this within client unload
        /// </summary>
        bool IsGeoCoder
        {
            // Checked when the client unloads to see whether a geocoding transaction took place.
            get;
        }

        /// <summary>
        /// Determines if the client logs every request
        /// </summary>
        bool LogEveryRequest
        {
            // Settable so the host can switch per-request logging on or off.
            get;
            set;
        }

        /// <summary>
        /// Determines the PropertyPages
        /// </summary>
        List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
        {
            // Pages the host adds to its settings wizard for this client.
            get;
        }

        /// <summary>
        /// Processes a GeocoderItem with the clients own geocoder logic
        /// </summary>
        /// <param name="itm">Address Datarow</param>
        /// <param name="useModifiedAddress">Bool which defines if use original or modified address.</param>
        /// <returns><see cref="System.Threading.Tasks.Task"/></returns>
        Task Process(GeoCoderItem itm, bool useModifiedAddress);

        /// <summary>
        /// Initializes the extended data column definition for the table
        /// </summary>
        System.Collections.Generic.Dictionary<string, Type> InitializeExtendedData();

        /// <summary>
        /// Starts the clients geocoding process
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the clients geocoding process
        /// </summary>
        void Stop();

        /// <summary>
        /// Is called before the client starts processing.
        /// Good time to initialize things
        /// </summary>
        void Initialize();

        /// <summary>
        /// Sets the InfoData class
        /// </summary>
        /// <param name="infoData">Info data</param>
        void SetInfoData(GeoCoderInfoData infoData);

        /// <summary>
        /// Called when a client unloads.
        /// </summary>
        void Close();

        /// <summary>
        /// Called when the GeoCoder has finished
        /// </summary>
        /// <returns><see cref="System.Threading.Tasks.Task"/></returns>
        Task Finish();
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class GeoCoderAttribute : ExportAttribute, IGeoCoderDescription
    {
        public GeoCoderAttribute(string name, string description)
            : base(typeof(IGeoCoder))
        {
            this.Name = name;
            this.Description = description;
        }

        public string Name { get; set; }
        public string Description { get; set; }
    }
}
