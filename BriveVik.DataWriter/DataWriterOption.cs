/*
 * Holds the settings of one export: the write method, the target table name, and which source
 * columns carry latitude, longitude, precision, their street variants, a date and a rating. Each
 * column has a caption property that gives an empty string while no column is assigned.
 * AutoAssignColumns fills every column at once by matching captions through FindColumn. It
 * replaces any earlier assignment, setting null where nothing matches.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace BriveVik.DataWriter
{
    public class DataWriterOption
    {
        public DataWriterMethod Action { get; set; }

        public string TableName { get; set; }

        public DataColumn ColumnLatitude { get; set; }

        public string ColumnLatitudeCaption
        {
            get => this.ColumnLatitude == null ? string.Empty : this.ColumnLatitude.Caption;
        }

        public DataColumn ColumnLongitude { get; set; }

        public string ColumnLongitudeCaption
        {
            get => this.ColumnLongitude == null ? string.Empty : this.ColumnLongitude.Caption;
        }

        public DataColumn ColumnPrecision { get; set; }

        public string ColumnPrecisionCaption
        {
            get => this.ColumnPrecision == null ? string.Empty : this.ColumnPrecision.Caption;
        }

        public DataColumn ColumnLatitudeStreet { get; set; }

        public string ColumnLatitudeCaptionStreet
        {
            get => this.ColumnLatitudeStreet == null ? string.Empty : this.ColumnLatitudeStreet.Caption;
        }

        public DataColumn ColumnLongitudeStreet { get; set; }

        public string ColumnLongitudeCaptionStreet
        {
            get => this.ColumnLongitudeStreet == null ? string.Empty : this.ColumnLongitudeStreet.Caption;
        }

        public DataColumn ColumnPrecisionStreet { get; set; }

        public string ColumnPrecisionCaptionStreet
        {
            get => this.ColumnPrecisionStreet == null ? string.Empty : this.ColumnPrecisionStreet.Caption;
        }

        public DataColumn ColumnGeoDate { get; set; }

        public string ColumnGeoDateCaption
        {
            get => this.ColumnGeoDate == null ? string.Empty : this.ColumnGeoDate.Caption;
        }

        public DataColumn ColumnFullRating { get; set; }

        public string ColumnFullRatingCaption
        {
            get => this.ColumnFullRating == null ? string.Empty : this.ColumnFullRating.Caption;
        }

        /// <summary>
        /// DefaultValue only informs designers and serializers; the property starts false as any
        /// bool does.
        /// </summary>
        [DefaultValue(false)]
        public bool UseCombinedExport { get; set; }

        /// <summary>
        /// A null collection leaves all assignments as they are.
        /// </summary>
        public void AutoAssignColumns(DataColumnCollection columns)
        {
            if (columns == null)
            {
                return;
            }

            // Matching is by substring, so a column such as "Latitude (Straße)" placed before
            // "Latitude" is taken here for the plain latitude too.
            this.ColumnLatitude = this.FindColumn(columns, "lat", "latitude");
            this.ColumnLongitude = this.FindColumn(columns, "lon", "longitude");
            this.ColumnPrecision = this.FindColumn(columns, "präzision", "precision");

            // Only the street specific names, as the plain ones would hit the plain precision
            // column first.
            this.ColumnPrecisionStreet = this.FindColumn(columns, "präzision (straße)", "präzision (strasse)");
            this.ColumnLatitudeStreet = this.FindColumn(columns, "latitude (straße)", "latitude (strasse)", "lat (straße)", "lat (strasse)", "latitude (navigation)", "lat (navigation)");
            this.ColumnLongitudeStreet = this.FindColumn(columns, "longitude (straße)", "longitude (strasse)", "lon (straße)", "lon (strasse)", "longitude (navigation)", "lon (navigation)");
            this.ColumnGeoDate = this.FindColumn(columns, "datum", "date", "geodate");
            this.ColumnFullRating = this.FindColumn(columns, "rate", "rating", "bewertung", "gesamtbewertung");
        }

        /// <summary>
        /// Returns the first column in collection order whose caption contains any of the names,
        /// ignoring case. Each column is tested against all names before moving on, so table order
        /// decides, not the order of the names. Matches can occur anywhere in the caption: with
        /// columns "Translation" and "Lat", "lat" returns "Translation". Returns null when nothing
        /// matches.
        /// </summary>
        protected DataColumn FindColumn(DataColumnCollection columns, params string[] columnnames)
        {
            foreach (DataColumn col in columns)
            {
                var caption = col.Caption.ToLowerInvariant();
                foreach (var name in columnnames)
                {
                    var sname = name.ToLowerInvariant();
                    if (caption.Contains(sname))
                    {
                        return col;
                    }
                }
            }
            return null;
        }
    }
}
