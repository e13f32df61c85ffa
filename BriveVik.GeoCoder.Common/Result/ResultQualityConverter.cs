using BriveVik.Common.TypeConverter;

namespace BriveVik.GeoCoder.Common.Result
{
	/// <summary>
	/// Converter for a result quality.
	/// </summary>
	public class ResultQualityConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Creates a new converter.
		/// </summary>
		public ResultQualityConverter()
			: base(new object[]
			{
				ResultQuality.Default,
				ResultQuality.StreetAddress,
				ResultQuality.Zip,
				ResultQuality.City,
				ResultQuality.Country,
				ResultQuality.Territory,
				ResultQuality.Region,
				ResultQuality.LatLon,
			},
			new[]
			{
				"Standard",
				"Adresse",
				"Postleitzahl",
				"Stadt",
				"Land",
				"Territorium",
				"Region",
				"Koordinaten",
			})
		{
		}
	}
}
