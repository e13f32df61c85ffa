using BriveVik.Common.Controls.Wizard;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Defines a geocoder description interface
    /// </summary>
    public interface IGeoCoderDescription
    {
        /// <summary>
        /// Determines the client's name
        /// </summary>
        string Name
        {
            // Name shown for the client when listing it.
            get;
        }

        /// <summary>
        /// Determines the Description
        /// </summary>
        string Description
        {
            // Longer text shown alongside the name.
            get;
        }
    }
}
