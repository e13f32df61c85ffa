using System.Collections.Generic;

namespace BriveVik.GeoCoder.Common.Country
{

	/// <summary>
	/// Gets or sets the ISO entry for a country.
	/// </summary>
	public class ISOCountry
	{
		/// <summary>
		/// Gets or sets the ISO code of the country.
		/// </summary>
		public int ISOCode { get; set; }
		/// <summary>
		/// Gets or sets a dictionary with country names.
		/// </summary>
		/// <remarks>
		/// The <c>key</c> for this dictionary is the two digit short cut.
		/// </remarks>
		public Dictionary<string, string> Names { get; set; }
		/// <summary>
		/// Gets or sets a string with a two digit short cut
		/// </summary>
		public string TwoDigitShortcut { get; set; }
		/// <summary>
		/// Gets or sets a string with three digit short cut
		/// </summary>
		public string ThreeDigitShortcut { get; set; }
		/// <summary>
		/// Gets or sets the length of the postal code for this country.
		/// </summary>
		public int ZipLength { get; set; }
		/// <summary>
		/// Gets a list of possible values for the current country.
		/// </summary>
		public List<string> Values { get; private set; }
		/// <summary>
		/// Gets or sets the minimum zip code count.
		/// </summary>
		public int MinZipLength { get; set; }
		/// <summary>
		/// Gets or sets the maximum zip code count.
		/// </summary>
		public int MaxZipLength { get; set; }
		/// <summary>
		/// Gets or sets a flag that indicates if the zip code has only digits.
		/// </summary>
		public bool IsZipOnlyDigit { get; set; }
		/// <summary>
		/// Gets or sets the padding direction.
		/// </summary>
		public PaddingZip Padding { get; set; }
		/// <summary>
		/// Gets or sets a flag, whether or not the normalizer is using the min zip code count.
		/// </summary>
		public bool UseMinZip { get; set; }
		/// <summary>
		/// Gets or sets a flag, whether or not the zip should be tested against zip pattern defined in the ISO file.
		/// </summary>
		public bool CheckZipCode { get; set; }
		/// <summary>
		/// Gets or sets an expression that defines a street in this country.
		/// </summary>
		public List<string> StreetExpression { get; set; }
		/// <summary>
		/// Creates a new ISOCountry entry.
		/// </summary>
		public ISOCountry()
		{
			// Names, Values and StreetExpression start empty, never null, so code can enumerate
			// them for a country that has no names, values or street expressions.
			Names = new Dictionary<string, string>();
			Values = new List<string>();
			StreetExpression = new List<string>();
			IsZipOnlyDigit = false;
			// Zero for both bounds means no length range is set; together with UseMinZip false and
			// Padding None, a new entry neither pads nor shortens a postal code until these fields
			// are filled in.
			MinZipLength = 0;
			MaxZipLength = 0;
			Padding = PaddingZip.None;
			// Pattern checking is on by default, so each country entry takes part in postal code
			// tests unless it turns CheckZipCode off.
			CheckZipCode = true;
			// The minimum length is used only when this flag is set, so a MinZipLength value has
			// no effect while UseMinZip stays false.
			UseMinZip = false;
		}

	}
}
