using System;

namespace BriveVik.GeoCoder.Common.Country
{
    /// <summary>
    /// The padding options for the zip code padding property
    /// </summary>
    [Flags]
    public enum PaddingZip
    {
        /// <summary>
        /// Dont use padding
        /// </summary>
        None,
        /// <summary>
        /// Use left padding
        /// </summary>
        Left,
        /// <summary>
        /// Use right padding
        /// </summary>
        Right,
        /// <summary>
        /// Use both padding settings
        /// </summary>
        Both
    }
}
