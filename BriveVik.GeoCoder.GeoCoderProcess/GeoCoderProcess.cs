/*
 * Runs a batch geocoding job over the items in ProcessList, in up to MaxRun runs, each stepping
 * through the configured geocoders in order. The first step of the first run takes every
 * unfinished item. Later steps take either the successful items, for non-geocoder steps, or the
 * unsuccessful, non-excluded items with a prepared address. Each chosen item is cloned, geocoded
 * through the subclass's GeocodeAddress, filtered, merged back with Override, logged and counted
 * in Statistic. Subclasses choose the geocoder, report transactions, filter, log and finish each
 * step; events report progress and let handlers stop the job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Address;
using BriveVik.GeoCoder.Common.Backup;
using BriveVik.GeoCoder.Common.EventArgs;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Common.Helper;
using BriveVik.GeoCoder.Common.Preparation;
using BriveVik.GeoCoder.Common.Result;
using BriveVik.GeoCoder.Filter;

namespace BriveVik.GeoCoder.GeoCoderProcess
{
    public abstract class GeoCoderProcess : MarshalByRefObject
    {
        /// <summary>
        /// Filled from LibLoader.Current.Filter in the constructor; the FilterManager property
        /// creates a bare instance only if this is null.
        /// </summary>
        protected FilterManager m_filterManager;
        protected AddressPreparation m_AddressPreparation;
        private Dictionary<string, Type> _IndexExtendedData;

        public BackupLogger Logger { get; set; }

        /// <summary>
        /// One instance serves all runs and calls: BeforeNextRun handlers or ProcessAddresses
        /// itself set Cancel, and ProcessAddresses clears it when it starts.
        /// </summary>
        private BeforeNextRunArgs nextRunArgs =  new BeforeNextRunArgs();
        
        public GeoCoderProcess()
        {            
            Items = new GeoCoderItemCollection();
            // ProcessList has to exist before CreateStatistic, which counts its unfinished items.
            ProcessList = new GeoCoderProcessList();
            Statistic = CreateStatistic();

            m_filterManager = new FilterManager();
            m_filterManager.Initialize(LibLoader.Current.Filter);

            m_AddressPreparation = new AddressPreparation();
            IsResultExported = false;
        }

        protected virtual GeoCoderProcessStatistic CreateStatistic()
        {
            // NotProcessed starts at the number of unfinished items; UpdateStatistic counts it
            // down.
            return new GeoCoderProcessStatistic() { NotProcessed = ProcessList.GetUnfinishedItems().Count };
        }

        /// <summary>
        /// Setzt geokodiernden Prozess zurück
        /// </summary>
        public virtual void ResetGeoCoderProcess()
        {
            // Only the item lists, statistics and export flag are replaced; filters, logger and
            // address preparation stay as they are.
            Items = new GeoCoderItemCollection();
            ProcessList = new GeoCoderProcessList();
            Statistic = CreateStatistic();
            IsResultExported = false;
        }

        /// <summary>
        /// Gibt FilterManager zurück
        /// </summary>
        public FilterManager FilterManager
        {
            get
            {
                if (m_filterManager == null)
                {
                    m_filterManager = new FilterManager();
                }

                return m_filterManager;
            }
        }

        /// <summary>
        /// Gibt Adressaufbereitung zurück
        /// </summary>
        public AddressPreparation AddressPreparation
        {
            get { return m_AddressPreparation; }
        }

        /// <summary>
        /// Zeigt ob ein geokodierender Prozess läuft
        /// </summary>
        public bool Running { get; protected set; }

        /// <summary>
        /// Zeigt ob der erste Durchlauf ist
        /// </summary>
        public bool FirstRun { get; protected set; }

        public bool IsGeoCoder { get; protected set; }

        /// <summary>
        /// Gibt aktuellen Durchgang zurück
        /// </summary>
        public int CurrentRun { get; private set; }

        /// <summary>
        /// Ruft den Ordner ab oder legt ihn fest in den die Log Dateien abgelegt werden
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// Liste in der Protokolliert wird ob ein Datensatz Verarbeitet wird oder nicht.
        /// </summary>
        public GeoCoderProcessList ProcessList { get; protected set; }

        /// <summary>
        /// Gibt die zu verarbeitenden Items zurück
        /// </summary>
        GeoCoderItemCollection Items { get; set; }

        /// <summary>
        /// Statistik des geokodierenden Prozesses
        /// </summary>
        public GeoCoderProcessStatistic Statistic { get; private set; }

        /// <summary>
        /// Prüft ob von der GeoCoderItemCollection Elemente
        /// geokodiert wurde
        /// </summary>
        public bool HasProcessedItems
        {
            get
            {
                // With no work items both counts are 0, so this reports false; with 10 work items
                // and 7 unfinished it reports true.
                if (ProcessList.GetUnfinishedItems().Count == ProcessList.WorkItems.Count)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gibt an ob das Ergebnis des geokodierenden Prozesses Exportiert wurde
        /// </summary>
        public bool IsResultExported { get; set; }

        /// <summary>
        /// Gibt die zu verarbeitenden Extended Data zurück
        /// </summary>
        public Dictionary<string, Type> IndexExtendedData
        {
            get { return _IndexExtendedData; }
            set { _IndexExtendedData = value; }
        }

        #region Events

        public event EventHandler<ProgressEventArgs> Progress;
        protected virtual void FireProgress(GeoCoderItem item, string action)
        {
            if (Progress != null)
            {
                // The args carry only the item; the action text is not passed on.
                ProgressEventArgs args = new ProgressEventArgs();
                args.Item = item;

                Progress(this, args);
            }
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        protected virtual void FireProgressChanged(string action)
        {
            if (ProgressChanged != null)
            {
                // Read again on each call, so the event names the geocoder chosen by the latest
                // NextGeoCoder.
                GeocodingInformation info = GetGeocodingInformation();

                BriveVik.GeoCoder.Common.EventArgs.ProgressChangedEventArgs args = new BriveVik.GeoCoder.Common.EventArgs.ProgressChangedEventArgs();
                args.Action = action;

                args.CurrentGeoCoder = info.CurrentGeoCoder;
                args.CurrentGeoCoderName = info.CurrentGeoCoderName;
                args.MaxGeoCoder = info.MaxGeoCoder;

                args.CurrentRun = CurrentRun;
                args.MaxRun = info.MaxRun;

                ProgressChanged(this, args);
            }
        }

        public event EventHandler<ProcessGeoCoderItemEventArgs> BeforeProcessAddress;
        protected bool FireBeforeProcessAddress(GeoCoderItem item)
        {
            if (BeforeProcessAddress != null)
            {
                ProcessGeoCoderItemEventArgs args = new ProcessGeoCoderItemEventArgs();
                args.Item = item;

                BeforeProcessAddress(this, args);

                // Cancel is read after every handler has run; true makes ProcessAddresses return
                // at once.
                return args.Cancel;
            }

            return false;
        }

        public event EventHandler<BeforeNextRunArgs> BeforeNextRun;
        #endregion Events

        protected virtual void UpdateStatistic(int itemIndex, GeoCoderItem item)
        {
            // AddressProcessed counts an item only the first time it is processed;
            // ProcessAddresses lowers it for items it prepares again, so a rerun item is counted
            // once more.
            if (item.IsProcessed == false)
            {
                Statistic.AddressProcessed++;
            }
            item.IsProcessed = true;

            // NotProcessed never drops below zero, so items counted again in later runs do not
            // push it negative.
            if (Statistic.NotProcessed != 0)
            {
                Statistic.NotProcessed--;
            }

            switch (item.State)
            {
                case ResultState.AmbiguousMatch:
                    Statistic.AmbiguousResults++;
                    break;
                // A dropped item counts both as dropped and as an error.
                case ResultState.Dropped:
                    Statistic.DroppedResults++;
                    Statistic.ErrorResults++;
                    break;
                case ResultState.ExactMatch:
                    Statistic.GoodResults++;
                    break;
                case ResultState.NoGoodResult:
                    Statistic.ErrorResults++;
                    break;
                case ResultState.NoResult:
                    Statistic.ErrorResults++;
                    break;
            }

            FireProgress(item, "");
        }

        protected virtual GeoCoderItem CreateProcessItem(Address a)
        {
            return new GeoCoderItem(a);
        }
       
        public async Task ProcessAddresses()
        {
            try
            {
                GeocodingInformation info = GetGeocodingInformation();

                Running = true;
                InitStatistic();
                // A cancel from an earlier call does not stop this one.
                nextRunArgs.Cancel = false;

                for (int iRun = 1; iRun <= info.MaxRun; iRun++)
                {
                    FirstRun = iRun == 1;
                    CurrentRun = iRun;

                    // From the second run on, geocoders get the prepared ModifiedAddress instead
                    // of the original address.
                    bool useModifiedAddress = !FirstRun;
                   
                    if (!FirstRun)
                    {
                        // A value of -1 means the current geocoder does not count transactions,
                        // and the run goes ahead without the check or the BeforeNextRun event.
                        int AvalibleTransations = await GetAvalibleTransactions();
                        if (AvalibleTransations != -1)
                        {
                            int itemCount = ProcessList.GetUnSuccessfullItems().Count;

                            // The next run goes ahead only if every unsuccessful item can be paid
                            // for: with 50 available and 30 unsuccessful, handlers are asked; with
                            // 20 available, or with no unsuccessful items, the job stops.
                            if (AvalibleTransations >= itemCount && itemCount > 0)
                            {
                                nextRunArgs.AvalibleTransactions = AvalibleTransations;
                                nextRunArgs.ItemCountNextRun = itemCount;
                                if (BeforeNextRun != null)
                                {
                                    BeforeNextRun(this, nextRunArgs);
                                }
                            }
                            else
                            {
                                nextRunArgs.Cancel = true;
                            }
                        }
                    }

                    if (nextRunArgs.Cancel)
                    {
                        // Break rather than return, so the final ProgressChanged still fires.
                        break;
                    }

                    for (int geoCoderIndex = 0; geoCoderIndex < info.MaxGeoCoder; geoCoderIndex++)
                    {
                        // Each run starts again from the first geocoder; later steps advance, and
                        // a false result from NextGeoCoder ends the steps of this run.
                        if (geoCoderIndex == 0)
                        {
                            bool isGeoCoder;
                            NextGeoCoder(true, out isGeoCoder);
                            IsGeoCoder = isGeoCoder;
                        }
                        else
                        {
                            bool isGeoCoder;
                            if (NextGeoCoder(false, out isGeoCoder) == false)
                                break;
                            IsGeoCoder = isGeoCoder;
                        }

                        // The outer loop tests info.MaxRun, so this refreshed value also sets how
                        // many runs take place.
                        info = GetGeocodingInformation();
                        FireProgressChanged("Geocodierung läuft...");

                        GeoCoderItemCollection processItems;
                        if (FirstRun && geoCoderIndex == 0)
                        {
                            processItems = ProcessList.GetUnfinishedItems();
                        }
                        else
                        {
                            if (IsGeoCoder == false)
                            {
                                // Steps that are not geocoders work only on items that already
                                // succeeded.
                                processItems = ProcessList.GetSuccessfullItems();
                            }
                            else
                            {
                                // Excluded items are not geocoded and were counted in the first
                                // run, so the later runs leave them out.
                                processItems = new GeoCoderItemCollection();
                                processItems.AddRange(ProcessList.GetUnSuccessfullItems().Where(i => !i.IsExcluded));

                                foreach (GeoCoderItem itm in processItems)
                                {
                                    // Street and house number are split on the prepared copy, and
                                    // ModifiedAddress is set on the stored item, so the clone made
                                    // below carries it.
                                    Address preparedAddress = AddressPreparation.Prepare(itm.Address);
                                    preparedAddress.Street.PrepareSeparateHousenumber();
                                    itm.ModifiedAddress = preparedAddress;
                                    itm.IsModified = true;

                                    // Undoes the count that UpdateStatistic adds again for this
                                    // item.
                                    Statistic.AddressProcessed--;
                                }
                            }
                        }

                        GeoCoderInfoData infoData = new GeoCoderInfoData();
                        infoData.ItemsToGeoCodeCount = processItems.Count;
                        // The subclass learns how many items this step will send before the first
                        // one is processed.
                        SetGeocoderInfo(infoData);

                        for (int i = 0; i < processItems.Count; i++)
                        {
                            GeoCoderItem itm = processItems[i];

                            if (FireBeforeProcessAddress(itm))
                            {
                                // Returning here skips FinishRun for the current step and the
                                // final ProgressChanged; the finally block still clears Running.
                                return;
                            }

                            // Position in the full work list, handed to UpdateStatistic.
                            int idx = ProcessList.WorkItems.IndexOf(itm);

                            // Excluded items are not geocoded but still reach UpdateStatistic.
                            if (itm.IsExcluded == false)
                            {
                                // The geocoder fills a clone with empty Results, so the stored
                                // item keeps its old State until Override and the switch below can
                                // take back the old tally.
                                GeoCoderItem copyItem = itm.Clone();
                                copyItem.IsProcessed = false;
                                copyItem.Results.Clear();

                                await ProcessAddress(copyItem, useModifiedAddress);

                                copyItem.Runs++;

                                // Example: an item rated ExactMatch in run 1 and NoResult in run 2
                                // first lowers GoodResults here, and UpdateStatistic then raises
                                // ErrorResults.
                                if (itm.IsProcessed)
                                {
                                    switch (itm.State)
                                    {
                                        case ResultState.AmbiguousMatch:
                                            Statistic.AmbiguousResults--;
                                            break;
                                        case ResultState.Dropped:
                                            Statistic.DroppedResults--;
                                            Statistic.ErrorResults--;
                                            break;
                                        case ResultState.ExactMatch:
                                            Statistic.GoodResults--;
                                            break;
                                        case ResultState.NoGoodResult:
                                            Statistic.ErrorResults--;
                                            break;
                                        case ResultState.NoResult:
                                            Statistic.ErrorResults--;
                                            break;
                                    }
                                }

                                // Filters and the address comparison apply only to geocoder steps.
                                if (IsGeoCoder)
                                {
                                    FilterAddress(copyItem);
                                    FilterManager.CompareAddresses(copyItem);
                                }

                                itm.Override(copyItem);

                                LogAddress(itm);
                            }

                            UpdateStatistic(idx, itm);
                        }

                        // Called once per geocoder step, not once per run.
                        await FinishRun();                        
                    }
                }

                FireProgressChanged("Geocodierung abgeschlossen...");
            }
            catch(ConnectionLostException ex)
            {
                throw ex;
            }
            catch (InsufficentTransactionException ex)
            {
                throw ex;
            }
            catch(Exception ex)
            {
                // Any other failure is wrapped in a new Exception with an empty message and the
                // original as inner exception.
                throw new Exception("", ex);
            }
            finally
            {
                // Running is cleared on every exit: normal end, handler cancel or exception.
                Running = false;
            }
        }
        
        protected abstract void SetGeocoderInfo(GeoCoderInfoData info);

        protected abstract Task FinishRun();

        protected abstract Task GeocodeAddress(BriveVik.GeoCoder.Common.GeoCoderItem item, bool useModifiedAddress);

        /// <summary>
        /// Returns the transactions still available, or -1 when the geocoder does not count them.
        /// </summary>
        protected abstract Task<int> GetAvalibleTransactions();

        protected abstract void FilterAddress(BriveVik.GeoCoder.Common.GeoCoderItem item);

        protected abstract void LogAddress(BriveVik.GeoCoder.Common.GeoCoderItem item);

        /// <summary>
        /// Returns false when no further geocoder is left; the out flag tells whether the chosen
        /// step geocodes or works on results already found.
        /// </summary>
        protected abstract bool NextGeoCoder(bool useFirstGeoCoder, out bool IsGeoCoder);

        protected abstract GeocodingInformation GetGeocodingInformation();
        
        protected virtual void InitStatistic()
        {
            Statistic = CreateStatistic();
            // AddressCount is fixed at the number of unfinished items when the job starts.
            Statistic.AddressCount = ProcessList.GetUnfinishedItems().Count;
            Statistic.AddressProcessed = 0;
        }

        /// <summary>
        /// Geocodes one item with the current geocoder and writes the results into that item.
        /// </summary>
        public async Task ProcessAddress(GeoCoderItem item, bool useModifiedAddress)
        {
            await GeocodeAddress(item, useModifiedAddress);
        }
       
        public void Dispose()
        {
            // The logger is closed before the filter manager.
            Logger.Dispose();

            BriveVik.Common.Logging.TraceHelper.TraceInformation("Info: Dispose GeoCoderProcess");
            FilterManager.Dispose();
        }
    }
}
