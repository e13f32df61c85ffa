/*
 * Cancelable event data carrying the next run's item count and available transactions.
 */
using System;
using System.ComponentModel;

namespace BriveVik.GeoCoder.Common.EventArgs
{
    public class BeforeNextRunArgs : CancelEventArgs
    {
        public int ItemCountNextRun { get; set; }

        public int AvalibleTransactions { get; set; }
    }
}
