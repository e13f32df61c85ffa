using BriveVik.Common.TypeConverter;

namespace BriveVik.GeoCoder.Common.Result
{
	/// <summary>
	/// Converter for the result state.
	/// </summary>
	public class ResultStateConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Creates a new Converter.
		/// </summary>
		public ResultStateConverter()
			: base(new object[]
			{
				ResultState.ExactMatch,
				ResultState.AmbiguousMatch,
				ResultState.NoGoodResult,
				ResultState.NoResult,
				ResultState.Dropped,
			},
			new []
			{
				"Exakter Treffer",
				"Mehrere Treffer",
				"Keine Treffer mit den angegebenen Suchkriterien",
				"Keine Treffer vorhanden",
				"Ergebnis verworfen",
			})
		{
		}
	}
}
