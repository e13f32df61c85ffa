namespace BriveVik.GeoCoder.Common.Result
{
    /// <summary>
    /// Enumeration with possible result states
    /// </summary>
    public enum ResultState
    {
        /// <summary>
        /// A definitive match could be found
        /// </summary>
        ExactMatch = 1,

        /// <summary>
        /// The result is ambiguous
        /// </summary>
        AmbiguousMatch = 2,

        /// <summary>
        /// Only a partial answer could be returned
        /// </summary>
        NoGoodResult = 3,

        /// <summary>
        /// No match was found
        /// </summary>
        NoResult = 4,

        /// <summary>
        /// This address was dropped
        /// </summary>
        Dropped = 5
    }
}
