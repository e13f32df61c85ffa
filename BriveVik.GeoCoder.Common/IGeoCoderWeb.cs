using Newtonsoft.Json;
using System.Threading.Tasks;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Defines a Webgeocoder interface.
    /// Every GeoCoder which uses a webtoken, should use this interface.
    /// </summary>
    public interface IGeoCoderWeb : IGeoCoder
    {
        /// <summary>
        /// Gets Transaction Infos from webservice
        /// </summary>
        Task<GeoCoderTransactionInfo> GetTransactionInfo();
    }
}
