/*
 * Runs the last wizard step, which writes the geocoding results to the chosen export target and
 * shows the outcome on the page. When the page is activated, it exports directly on the UI thread
 * for the clipboard target and on a worker thread for every other target. Run calls one export
 * method for each selected result category, and an Excel target shares one OLE DB connection
 * across all of them. HasException is shared by all steps: the first error shown sets it, the
 * remaining steps then skip their work, and ThreadFinished turns it into the final status text,
 * image and navigation state. The two ManualResetEvents let the UI handlers tell whether a worker
 * is running and wait for it to end.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Data;
using BriveVik.DataWriter;
using BriveVik.DataWriter.Exceptions;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Export;
using BriveVik.GeoCoder.Engine;
namespace ZenleVex.Pages
{
    public partial class Page10_ExportingData : BriveVik.Common.Controls.Wizard.WizardPage
    {
        /// <summary>
        /// Signalled while no worker runs. It starts set, StartThread resets it and the worker sets
        /// it again when done, so WaitOne(0) in the UI handlers checks for a running export without
        /// blocking.
        /// </summary>
        private ManualResetEvent _ThreadFinished = new ManualResetEvent(true);
        /// <summary>
        /// Reset before each worker start, and set by the Cancel and Back handlers before they wait
        /// for the worker.
        /// </summary>
        private ManualResetEvent _ThreadCancel = new ManualResetEvent(false);

        /// <summary>
        /// True once an error has been shown or the statistic export has failed. It makes the
        /// remaining export steps return early and selects the failure status. Both the worker and
        /// the UI thread write it.
        /// </summary>
        private bool HasException;

        #region Constructor

        public Page10_ExportingData()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Prepares the page and the wizard buttons, then starts the export. Finish and Back are
        /// enabled only after the clipboard export has run, or after the worker has been started.
        /// </summary>
        private void Page10_ExportingData_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.Page10_CaptionImage;
            // The right margin pushes the new-geocoding button to the left. For a wizard 600 wide
            // and a button 100 wide it is 600 - 160 - 35 - 50 - 100 = 255. The Resize handler
            // repeats the same formula.
            ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Margin = new Padding(0, 0, ParentWizard.Size.Width - 160 - 35 - 50 - ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Size.Width, 0);
            ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Enabled = false;
            ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Visible = true;

            GeoCoderApplication.Current.Export.InputSourceTable = GeoCoderApplication.Current.DataSource.TableName;
            // Only file-based import providers have a path. For any other provider,
            // InputSourcePath keeps the value it already had.
            if (GeoCoderApplication.Current.ImportDataProvider is IFileBasedDataProvider)
                GeoCoderApplication.Current.Export.InputSourcePath = (GeoCoderApplication.Current.ImportDataProvider as IFileBasedDataProvider).Filename;

            ShowCancel = false;
            ShowNext = false;
            CanBack = false;
            ParentWizard.FinishButton.Text = "Beenden";
            ParentWizard.FinishButton.Enabled = false;
            ParentWizard.BackButton.Enabled = false;

            pbExportingGif.Image = Properties.Resources.Page10_Exporting;
            lblExport1.Text = "Bitte Warten Sie einen Moment.";
            lblExport2.Text = "Daten werden exportiert...";

            // The clipboard target is exported on the UI thread rather than on a worker thread, so
            // the page blocks until Run returns. As in RunProcess, an earlier failure is cleared
            // first and ThreadFinished shows the final status afterwards.
            if (GeoCoderApplication.Current.ExportDataProvider.Title == "Zwischenablage")
            {
                HasException = false;
                Run();
                ThreadFinished();
            }
            else
            {
                StartThread();
            }

            // With a worker, these buttons are enabled while the export may still be running. The
            // Back handler then waits for the worker before the page is left.
            ParentWizard.FinishButton.Enabled = true;
            ParentWizard.BackButton.Enabled = true;
        }

        private void Page10_ExportingData_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exports the successfully geocoded items under the Finished name. A
        /// FileAlreadyOpenedException is shown as a plain message, and any other error with its
        /// full details; both cases then show the final status. ExportUnfinished,
        /// ExportNotProcessed, ExportAmbiguous and ExportDropped follow the same pattern with other
        /// item sets.
        /// </summary>
        private void ExportFinished(OleDbConnection conn)
        {
            // Skips this category once an earlier step has set the error flag.
            if (HasException)
                return;

            var title = "Exportiere geocodierte Datensätze...";
            UpdateExportProgress("Finished", title, false);

            try
            {
                // conn is null unless the target is an Excel writer. The write action comes from
                // the writer options, which Run may switch to Replace for the combined export.
                GeoCoderApplication.Current.Export.ExportData(
                    GeoCoderApplication.Current.ExportDataProvider,
                    GeoCoderApplication.Current.GeoCoderProcess.IndexExtendedData,
                    GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetSuccessfullItems(),
                    GeoCoderItemCollectionNames.Finished,
                    GeoCoderApplication.Current.Export.WriterOptions.Action, conn);
            }
            catch (FileAlreadyOpenedException ex)
            {
                ShowException(ex, true);
                ThreadFinished();
            }
            catch (Exception ex)
            {
                ShowException(ex, false);
                ThreadFinished();
            }
        }

        /// <summary>
        /// Exports the error items and the dropped items together as one Unfinished set.
        /// </summary>
        private void ExportUnfinished(OleDbConnection conn)
        {
            if (HasException)
                return;

            var title = "Exportiere nicht geocodierte Datensätze...";
            UpdateExportProgress("Unfinished", title, false);

            try
            {
                var unfinishedItems = new GeoCoderItemCollection();
                var errorItems = GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetErrorItems();
                var droppedItems = GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetDroppedItems();
                // Enumerable.Union skips items that are equal under their default equality, so an
                // item that is both an error and dropped is written once. The new collection is
                // still empty when AddRange enumerates the lazy union, so the result holds only
                // error and dropped items.
                var itemsForExport = unfinishedItems.Union(errorItems);
                itemsForExport = itemsForExport.Union(droppedItems);
                unfinishedItems.AddRange(itemsForExport);
                GeoCoderApplication.Current.Export.ExportData(
                    GeoCoderApplication.Current.ExportDataProvider,
                    GeoCoderApplication.Current.GeoCoderProcess.IndexExtendedData,
                    unfinishedItems,
                    GeoCoderItemCollectionNames.Unfinished,
                    GeoCoderApplication.Current.Export.WriterOptions.Action, conn);
            }
            catch (FileAlreadyOpenedException ex)
            {
                ShowException(ex, true);
                ThreadFinished();
            }
            catch (Exception ex)
            {
                ShowException(ex, false);
                ThreadFinished();
            }
        }

        /// <summary>
        /// Exports the items that the process list returns from GetUnfinishedItems, under the
        /// NotProcessed name.
        /// </summary>
        private void ExportNotProcessed(OleDbConnection conn)
        {
            if (HasException)
                return;

            var title = "Exportiere nicht bearbeitete Datensätze...";
            UpdateExportProgress("NotProcessed", title, false);

            try
            {
                GeoCoderApplication.Current.Export.ExportData(
                    GeoCoderApplication.Current.ExportDataProvider,
                    GeoCoderApplication.Current.GeoCoderProcess.IndexExtendedData,
                    GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetUnfinishedItems(),
                    GeoCoderItemCollectionNames.NotProcessed,
                    GeoCoderApplication.Current.Export.WriterOptions.Action, conn);
            }
            catch (FileAlreadyOpenedException ex)
            {
                ShowException(ex, true);
                ThreadFinished();
            }
            catch (Exception ex)
            {
                ShowException(ex, false);
                ThreadFinished();
            }
        }

        /// <summary>
        /// Exports the ambiguously geocoded items under the Ambiguous name.
        /// </summary>
        private void ExportAmbiguous(OleDbConnection conn)
        {
            if (HasException)
                return;

            var title = "Exportiere mehrdeutig geocodierte Datensätze...";
            UpdateExportProgress("Ambiguous", title, false);

            try
            {
                GeoCoderApplication.Current.Export.ExportData(
                    GeoCoderApplication.Current.ExportDataProvider,
                    GeoCoderApplication.Current.GeoCoderProcess.IndexExtendedData,
                    GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems(),
                    GeoCoderItemCollectionNames.Ambiguous,
                    GeoCoderApplication.Current.Export.WriterOptions.Action, conn);
            }
            catch (FileAlreadyOpenedException ex)
            {
                ShowException(ex, true);
                ThreadFinished();
            }
            catch (Exception ex)
            {
                ShowException(ex, false);
                ThreadFinished();
            }
        }

        /// <summary>
        /// Exports the dropped items on their own, apart from the Unfinished set that also contains
        /// them.
        /// </summary>
        private void ExportDropped(OleDbConnection conn)
        {
            if (HasException)
                return;

            var title = "Exportiere verworfene Datensätze...";
            UpdateExportProgress("Dropped", title, false);

            try
            {
                GeoCoderApplication.Current.Export.ExportData(
                    GeoCoderApplication.Current.ExportDataProvider,
                    GeoCoderApplication.Current.GeoCoderProcess.IndexExtendedData,
                    GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetDroppedItems(),
                    GeoCoderItemCollectionNames.Dropped,
                    GeoCoderApplication.Current.Export.WriterOptions.Action, conn);
            }
            catch (FileAlreadyOpenedException ex)
            {
                ShowException(ex, true);
                ThreadFinished();
            }
            catch (Exception ex)
            {
                ShowException(ex, false);
                ThreadFinished();
            }
        }

        /// <summary>
        /// Exports the run statistic together with the used credits, the geocoder, the filter
        /// settings and the duration. It has no catch of its own, so exceptions reach the catch in
        /// Run.
        /// </summary>
        private void ExportStatistic(OleDbConnection conn)
        {
            if (HasException)
                return;

            var title = "Exportiere Statistik...";
            UpdateExportProgress("Statistik", title, false);

            var usedCredits = GeoCoderApplication.Current.GetUsedCredits();
            var geoCoder = GeoCoderApplication.Current.GetUsedGeoCoder();
            var filterSettings = GeoCoderApplication.Current.GetFilterSettings();

            // ExportStatistic reports failure by returning false. That value is stored as
            // HasException without any error being shown, so ThreadFinished still shows the
            // failure status.
            HasException = !GeoCoderApplication.Current.Export.ExportStatistic(
                GeoCoderApplication.Current.ExportDataProvider,
                GeoCoderApplication.Current.GeoCoderProcess.Statistic,
                filterSettings,
                GeoCoderApplication.Current.Duration,
                geoCoder,
                usedCredits,
                conn);
        }

        /// <summary>
        /// Closing the wizard from this page ends the whole application.
        /// </summary>
        private void Page10_ExportingData_FinishPressed(object sender, CancelEventArgs e)
        {
            Cancel();
            Application.Exit();
        }

        #endregion Event Handling

        #region Methods

        /// <summary>
        /// Both events are reset on the UI thread before the worker starts, so a Cancel, Back or
        /// close that comes right after already sees an export in progress.
        /// </summary>
        private void StartThread()
        {
            var worker = new Thread(RunProcess);
            _ThreadFinished.Reset();
            _ThreadCancel.Reset();
            worker.Start();
        }

        /// <summary>
        /// Worker entry point. It clears the error flag for this run, and it always reports the
        /// result and signals _ThreadFinished, even when Run throws.
        /// </summary>
        private void RunProcess()
        {
            _ThreadFinished.Reset();
            HasException = false;
            try
            {
                Run();
            }
            finally
            {
                // ThreadFinished may already have run from a catch block. Calling it again here
                // shows the final status once more with the same flag.
                ThreadFinished();
                _ThreadFinished.Set();
            }
        }

        /// <summary>
        /// Runs the export steps in a fixed order: Finished, Ambiguous, Unfinished, Dropped,
        /// NotProcessed, Statistic, then the combined export if it is enabled. It runs on the
        /// worker thread, or on the UI thread for the clipboard target.
        /// </summary>
        private void Run()
        {
            OleDbConnection conn = null;
            try
            {
                // An Excel target gets one connection, which is opened once and passed to every
                // step. Other targets get null.
                if (GeoCoderApplication.Current.ExportDataProvider is ExcelDataWriter)
                {
                    conn = ((ExcelDataWriter) GeoCoderApplication.Current.ExportDataProvider).CreateConnection();
                    conn.Open();
                }

                if (GeoCoderApplication.Current.Export.Option.HasFlag(ExportOptions.Finished))
                    ExportFinished(conn);

                if (GeoCoderApplication.Current.Export.Option.HasFlag(ExportOptions.Ambiguous))
                    ExportAmbiguous(conn);

                if (GeoCoderApplication.Current.Export.Option.HasFlag(ExportOptions.Unfinished))
                    ExportUnfinished(conn);

                if (GeoCoderApplication.Current.Export.Option.HasFlag(ExportOptions.Dropped))
                    ExportDropped(conn);

                if (GeoCoderApplication.Current.Export.Option.HasFlag(ExportOptions.NotProcessed))
                    ExportNotProcessed(conn);

                if (GeoCoderApplication.Current.Export.Option.HasFlag(ExportOptions.Statistic))
                    ExportStatistic(conn);

                if (GeoCoderApplication.Current.Export.WriterOptions.UseCombinedExport)
                {
                    // The combined export writes the Finished set once more with the action forced
                    // to Replace. This change stays in the writer options after the run.
                    GeoCoderApplication.Current.Export.WriterOptions.Action = DataWriterMethod.Replace;
                    ExportFinished(conn);
                }
            }
            catch (Exception ex)
            {
                // IO errors are shown as a plain message; all other errors are shown with their
                // full details.
                var useMsgBox = false;
                if (ex is IOException)
                    useMsgBox = true;

                ShowException(ex, useMsgBox);
                ThreadFinished();
            }
            finally
            {
                // The connection is closed here even when conn.Open threw, because conn is
                // assigned before it is opened.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                    OleDbConnection.ReleaseObjectPool();
                    GC.Collect(); // wg. Excel.Application (XlCreateApplication)
                }
            }
        }

        private delegate void SetExceptionMessage(Exception ex, bool useMsgBox);

        /// <summary>
        /// Shows an error on the UI thread and posts itself there when it is called from the
        /// worker. Only the first error of a run is shown. useMsgBox true shows only the message
        /// text; false passes the whole exception.
        /// </summary>
        private void ShowException(Exception ex, bool useMsgBox)
        {
            if (InvokeRequired)
            {
                var d = new SetExceptionMessage(ShowException);
                // BeginInvoke does not wait, so HasException is set only when the UI thread
                // processes this call.
                BeginInvoke(d, new object[] {ex, useMsgBox});
                return;
            }

            if (HasException)
                return;

            HasException = true;
            if (useMsgBox)
            {
                TraceHelper.DisplayError(this, null, ex.Message, true);
                return;
            }
            TraceHelper.DisplayError(this, ex);
        }

        /// <summary>
        /// Shows the final status on the UI thread. On success it also marks the result as exported
        /// and deletes the process log. Next is enabled only when no error occurred.
        /// </summary>
        private void ThreadFinished()
        {
            if (InvokeRequired)
            {
                // From the worker, the call is posted to the UI thread and _ThreadFinished is set
                // before the worker waits for it. The UI thread may itself be blocked on that
                // event in the Cancel, Back or deactivation handlers, so waiting first would leave
                // both threads stuck.
                var ar = BeginInvoke(new ThreadStart(ThreadFinished));
                try
                {
                    _ThreadFinished.Set();
                }
                finally
                {
                    ar.AsyncWaitHandle.WaitOne();
                }
                return;
            }

            if (HasException)
            {
                UpdateExportProgress("Abgeschlossen", "Fehler beim Exportieren aufgetreten.", true);
            }
            else
            {
                UpdateExportProgress("Abgeschlossen", "Exportvorgang erfolgreich abgeschlossen.", true);
                GeoCoderApplication.Current.GeoCoderProcess.IsResultExported = true;
                GeoCoderApplication.Current.GeoCoderProcess.Logger.Delete();
            }

            CanNext = !HasException;
        }

        #endregion Methods

        /// <summary>
        /// If a worker is still running, signals cancel and blocks until the worker sets
        /// _ThreadFinished. Otherwise it returns at once.
        /// </summary>
        private void Page10_ExportingData_CancelPressed(object sender, CancelEventArgs e)
        {
            if (!_ThreadFinished.WaitOne(0))
            {
                _ThreadCancel.Set();
                _ThreadFinished.WaitOne();
            }
        }

        /// <summary>
        /// Uses the same wait as the Cancel handler, so the page is left only after the worker has
        /// finished.
        /// </summary>
        private void Page10_ExportingData_BackPressed(object sender, CancelEventArgs e)
        {
            if (!_ThreadFinished.WaitOne(0))
            {
                _ThreadCancel.Set();
                _ThreadFinished.WaitOne();
            }
        }

        /// <summary>
        /// Blocks until no worker is running before the page is left, then hides the new-geocoding
        /// button again.
        /// </summary>
        private void Page10_ExportingData_PageDeactivating(object sender, EventArgs e)
        {
            _ThreadFinished.WaitOne();
            ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Visible = false;
            FindForm().FormClosing -= Page10_ExportingData_FormClosing;
        }

        /// <summary>
        /// Keeps the form open while an export worker is still running.
        /// </summary>
        private void Page10_ExportingData_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!_ThreadFinished.WaitOne(0))
            {
                e.Cancel = true;
            }
        }

        private delegate void SetExportStatusCallback(string actionName, string message, bool finished);

        /// <summary>
        /// Updates the status labels, marshalled to the UI thread when needed. An empty message
        /// changes nothing and is not traced. With finished true, it also sets the open button, the
        /// result image, the new-geocoding button and Back.
        /// </summary>
        private void UpdateExportProgress(string actionName, string message, bool finished)
        {
            if (lblExport2.InvokeRequired)
            {
                var d = new SetExportStatusCallback(UpdateExportProgress);
                BeginInvoke(d, new object[] {actionName, message, finished});
                return;
            }

            if (string.IsNullOrEmpty(message))
                return;

            lblExport1.Text = finished ? "" : "Bitte warten Sie einen Moment.";
            lblExport2.Text = message;
            if (finished)
            {
                // The open button is enabled only for a file-based writer whose file exists, and
                // only when no error occurred. A file-based writer with an empty file name leaves
                // the button as it was.
                if (GeoCoderApplication.Current.ExportDataProvider is IFileBasedDataWriter)
                {
                    var exportFile = (IFileBasedDataWriter) GeoCoderApplication.Current.ExportDataProvider;
                    if (!string.IsNullOrEmpty(exportFile.Filename))
                    {
                        if (File.Exists(exportFile.Filename) && !HasException)
                            btnOpenExport.Enabled = true;
                        else
                            btnOpenExport.Enabled = false;
                    }
                }
                else
                {
                    btnOpenExport.Enabled = false;
                }

                if (HasException)
                    pbExportingGif.Image = Properties.Resources.Page10_ExportFailed;
                else
                    pbExportingGif.Image = Properties.Resources.Page10_ExportSuccess;

                ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Enabled = true;
                CanBack = true;
            }

            // Every non-empty update is written to the trace.
            TraceHelper.TraceInformation("Info: Export Progress Changed! Action => " + actionName + "; Message => " + message);
        }

        /// <summary>
        /// Opens the exported file by starting a process with its file name. An error with a
        /// message shows only that message; one without a message shows the full exception.
        /// </summary>
        private void btnOpenExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (GeoCoderApplication.Current.ExportDataProvider is IFileBasedDataWriter)
                {
                    var exportFile = (IFileBasedDataWriter) GeoCoderApplication.Current.ExportDataProvider;
                    var process = new Process {StartInfo = {FileName = exportFile.Filename}};
                    process.Start();
                }
            }
            catch (Exception ex)
            {
                if (string.IsNullOrEmpty(ex.Message))
                    TraceHelper.DisplayError(Parent, ex);
                else
                    TraceHelper.DisplayError(Parent, null, ex.Message, true);
            }
        }

        /// <summary>
        /// ParentWizard is null until the page belongs to a wizard. The margin uses the same
        /// formula as on activation.
        /// </summary>
        private void Page10_ExportingData_Resize(object sender, EventArgs e)
        {
            if (ParentWizard != null)
                ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Margin = new Padding(0, 0, ParentWizard.Size.Width - 160 - 35 - 50 - ParentWizard.PanelBottom.Controls["btnNewGeoCoding"].Size.Width, 0);
        }
    }
}
