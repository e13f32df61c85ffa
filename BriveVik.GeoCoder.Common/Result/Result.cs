using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.GeoCoder.Common.Address;

namespace BriveVik.GeoCoder.Common.Result
{
	/// <summary>
	/// Result der Anfrage.
	/// </summary>
	public class Result
	{
		/// <summary>
		/// Creates a new Result.
		/// </summary>
		public Result()
		{
			// All three dictionaries start empty rather than null, so callers can add entries and
			// read Count without null checks; Ratings and DataEnrichment have private setters, so
			// these instances stay for the life of the result.
			ExtendedData = new Dictionary<string, object>();
			DataEnrichment = new Dictionary<string, string>();
			Ratings = new Dictionary<string, int>();

			// Both addresses are separate new instances, so changing ModifiedAddress never alters
			// the input Address unless a caller assigns the same object to both.
			Address = new Address.Address();
			ModifiedAddress = new Address.Address();

			// Both flags start false; a caller sets IsModified or IsDropped only after processing,
			// so a fresh result reads as untouched and kept.
			IsModified = false;
			IsDropped = false;
		}

		/// <summary>
		/// Gets or sets the input address.
		/// </summary>
		public Address.Address Address { get; set; }

		/// <summary>
		/// Gets or sets the modified output address.
		/// </summary>
		public Address.Address ModifiedAddress { get; set; }

		/// <summary>
		/// Gets or sets a flag indicating whether or not the result was modified by the geocoder during processing.
		/// </summary>
		public bool IsModified { get; set; }

		/// <summary>
		/// Gets or sets the WGS84 geo latitude.
		/// </summary>
		public double Latitude { get; set; }

		/// <summary>
		/// Gets or sets the WGS84 geo longitude.
		/// </summary>
		public double Longitude { get; set; }

		/// <summary>
		/// Gets or sets the WGS84 navigation latitude.
		/// </summary>
		public double NavigationLatitude { get; set; }

		/// <summary>
		/// Gets or sets the WGS84 navigation longitude.
		/// </summary>
		public double NavigationLongitude { get; set; }

		/// <summary>
		/// Gets or sets a flag that specifies the precision of a geolocation reference.</summary>
		public string Precision { get; set; }

		/// <summary>
		/// Gets or sets a flag that specifies the precision of a navigation reference.
		/// </summary>
		public string NavigationPrecision { get; set; }

		/// <summary>
		/// Gets the rating of the geo reference.
		/// </summary>
		public Dictionary<string, int> Ratings { get; private set; }

		/// <summary>
		/// Determines whether or not a rating exists.
		/// </summary>
		public bool HasRated
		{
			get
			{
				// HasRated depends only on whether any rating key exists, not on its value, so a
				// single rating of 0 still counts as rated. FullRatingPercent is stored separately
				// and is never derived from Ratings here.
				if (Ratings.Count > 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the sum of all ratings formatted as percentage. 100% means a perfect match, 0% represents a non match.
		/// </summary>
		public double FullRatingPercent { get; set; }

		/// <summary>
		/// Gets or sets the state of the geo reference resolution (e.g. exact match).
		/// </summary>
		[TypeConverter(typeof(ResultStateConverter))]
		public ResultState State { get; set; }

		/// <summary>
		/// Gets or sets the result data enrichment.
		/// </summary>
		public Dictionary<string, string> DataEnrichment { get; private set; }

		/// <summary>
		/// Gets or sets the timestamp for the georeference.
		/// </summary>
		public DateTime GeoDate { get; set; }

		/// <summary>
		/// Gets or sets the extended data.
		/// </summary>
		public Dictionary<string, object> ExtendedData { get; set; }

		/// <summary>
		/// Gets or sets a flag indicating whether or not the result is Dropped. <para/>
		/// A result may be dropped if it did not meet consistency tests.
		/// </summary>
		public bool IsDropped { get; set; }

		/// <summary>
		/// Gets or sets a value indicating how a result matched in different fields do determine the validity of ResultState (e.g. No Result)  <para/>
		/// For example, only a street match is better than only a city and VH matched.
		/// </summary>
		[TypeConverter(typeof(ResultQualityConverter))]
		public ResultQuality Quality { get; set; }

		/// <summary>
		/// Gets or sets the calculated the distance in km between the input geo coordinates to the resolved geo coordinates.
		/// </summary>
		public double CalculatedtDistance { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether or not it was necessary to georeference this address..
		/// </summary>
		/// <remarks>
		/// For example, a street without a street number and without input geo coordinates is not a valid input georeference.
		/// </remarks>
		public bool IsEmpty { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether or not this result is selected in the geo resolution GUI.
		/// </summary>
		public bool IsSelectedForResolution { get; set; }
	}
}
