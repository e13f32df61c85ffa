using System.Diagnostics;
using System.Net.Http;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.GeoCoder.Common;
using Newtonsoft.Json.Linq;

namespace BriveVik.GeoCoder.Engine
{
    /// <summary>
    /// Asks the update service for the newest service pack and compares it with the build number
    /// of the running program (the "SP" of the about box).
    /// </summary>
    public class VersionChecker
    {
        /// <summary>
        /// Set by the internal settings form (frmBrasaTro) as 1 or 0.
        /// </summary>
        public bool CheckOnStartUp
        {
            get { return Registry.ReadValue("UpdateService", "AutoUpdate", -1) == 1; }
        }

        public bool HasUpdate { get; private set; }

        public string NewServicePack { get; private set; }

        public string DownloadUrl { get; private set; }

        /// <summary>
        /// The service answers {"ServicePack": n, "DownloadUrl": "..."}; an unreachable service
        /// throws and leaves HasUpdate false.
        /// </summary>
        public void Check()
        {
            HasUpdate = false;
            using (HttpClient client = GeoHttpClient.GetClient())
            {
                JObject answer = JObject.Parse(client.GetStringAsync(BriveVik.GeoCoder.Common.Properties.Settings.Default.UpdateServiceUrl).GetAwaiter().GetResult());
                int servicePack = (int)answer["ServicePack"];
                NewServicePack = servicePack.ToString();
                DownloadUrl = (string)answer["DownloadUrl"];
                HasUpdate = servicePack > FileVersionInfo.GetVersionInfo(LogFileTraceListener.ExecutablePath).FileBuildPart;
            }
        }
    }
}
