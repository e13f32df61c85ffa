namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Definition für die Codierung (Einhaltung der maximalen Transaktionen, Export der Ergebnisse, etc)
    /// </summary>
    public class GeoCoderDefinition : System.MarshalByRefObject
    {
        /// <summary>
        /// Only this class can set it; outside code can only read it.
        /// </summary>
        public IGeoCoder CurrentGeoCoder { get; private set; }
    }
}
