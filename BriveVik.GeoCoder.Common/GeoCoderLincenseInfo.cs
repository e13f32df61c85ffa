using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BriveVik.Common.Registry;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Common.Helper;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Lizenzeigenschaften des Geocoders.
    /// </summary>
	public class GeoCoderLincenseInfo
	{
        // Lizenzinformationen
		string _customerID = string.Empty;
		string _customerName = string.Empty;
		string _customerHash = string.Empty;

        /// <summary>
        /// ID des Lizenznehmers aus der Registry
        /// </summary>
		public string CustomerID
		{
			get
			{
				// An empty cached value causes a fresh registry read. If the registry entry is
				// also empty, every access reads the registry again.
				if (_customerID == string.Empty)
				{
					_customerID = Registry.ReadValue("License", "CustomerID", string.Empty);
				}
				return _customerID;
			}
		}
        /// <summary>
        /// Name des Lizenznehmmers aus der Registry
        /// </summary>
		public string CustomerName
		{
			get
			{
				if (_customerName == string.Empty)
				{
					_customerName = Registry.ReadValue("License", "CustomerName", string.Empty);
				}
				return _customerName;
			}
		}

        /// <summary>
        /// Check-Summe der Lizenz aus der Registry
        /// </summary>
		string CustomerHash
		{
			get
			{
				if (_customerHash == string.Empty)
				{
					_customerHash = Registry.ReadValue("License", "CustomerHash", string.Empty);
				}

				return _customerHash;
			}
		}

        /// <summary>
        /// Prüft ob CustomerID, CustomerName und Checksumme in den Registrytbelle existieren
        /// </summary>
        /// <returns></returns>
		public bool IsGeocoderLicensed()
		{
			// All three registry values must be non-empty. If any is missing, the license is
			// rejected before any hashing.
			if (CustomerID == string.Empty || CustomerHash == string.Empty ||
				CustomerName == string.Empty)
			{
				return false;
			}

			// The stored hash must match a hash recomputed from the stored name and ID, so
			// changing either registry value invalidates the license.
			if (this.GenerateHash(CustomerName, CustomerID) != CustomerHash)
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Valiudiert eine Lizenz
        /// </summary>
        /// <param name="license"></param>
        /// <returns></returns>
		bool IsLicenseValid(string license)
		{
			// The expected layout is four dash-separated parts: geocoder, hex-encoded name,
			// hex-encoded ID and checksum. Any further parts are ignored.
			var lparts = license.Split('-');
			if (lparts.Length < 4)
			{
				return false;
			}
			var lgeocoder = lparts[0];
			var lcustomerName = lparts[1];
			var lcustomerId = lparts[2];
			var lchecksum = lparts[3];

			// Valid if Hash of customer name and customer id equals license key
			if (this.GenerateHash(DecodeString(lcustomerName), DecodeString(lcustomerId)) != lchecksum)
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Acitiviert die Lizenz
        /// </summary>
        /// <param name="license"></param>
		public void ActivateLicense (string license)
		{
			if (!IsLicenseValid(license))
			{
				throw new InvalidLicenseException();
			}

			// IsLicenseValid has already confirmed that at least four parts are present.
			var lparts = license.Split('-');
			var lgeocoder = lparts[0];
			var lcustomerName = DecodeString(lparts[1]);
			var lcustomerId = DecodeString(lparts[2]);
			var lchecksum = lparts[3];

			// The decoded name and ID are stored because IsGeocoderLicensed hashes these same
			// decoded values.
			Registry.WriteValue("License", "CustomerID", lcustomerId);
			Registry.WriteValue("License", "CustomerHash", lchecksum);
			Registry.WriteValue("License", "CustomerName", lcustomerName);
		}

        /// <summary>
        /// Dekodiert einen Lizenzstring
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        private string DecodeString(string stringValue)
        {
            // Null, empty or non-hex input yields an empty string instead of throwing.
            if (!string.IsNullOrEmpty(stringValue))
            {
                try
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    List<byte> bytes = new List<byte>();

                    if (!string.IsNullOrEmpty(stringValue))
                    {
                        // Each pair of hex digits becomes one byte, and a trailing odd digit is
                        // dropped. For example, "41424" gives the bytes 0x41 and 0x42, which is
                        // "AB".
                        for (int i = 0; i < stringValue.Length - 1; i += 2)
                        {
                            string subString = stringValue.Substring(i, 2);
                            bytes.Add(Byte.Parse(subString, System.Globalization.NumberStyles.HexNumber));
                        }
                    }

                    return encoding.GetString(bytes.ToArray());
                }
                catch (Exception)
                {
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Generiert eine Checksumme aus einem Firmennamen (Anmeldename) und der Firmen-ID
        /// </summary>
        /// <param name="companyName">Firmenname des Lizenznehmers</param>
        /// <param name="companyGuid">Firmen ID des Anmelders</param>
        /// <returns>Checksume als String</returns>
        string GenerateHash (string companyName, string companyGuid)
		{
			UTF8Encoding encoding = new UTF8Encoding(false);
            byte[] byteGuid = encoding.GetBytes(companyGuid);
			StringBuilder builder = new StringBuilder();

			foreach (var b in byteGuid)
			{
				// X1 sets a minimum width of one digit, so bytes below 0x10 produce a single
				// digit. For example, 0x0A becomes "A" instead of "0A".
				builder.Append(b.ToString("X1"));
			}

			string guid = builder.ToString();
			builder.Append(guid);

			byte[] byteName = encoding.GetBytes(companyName);
			builder = new StringBuilder();
			foreach (var b in byteName)
			{
				builder.Append(b.ToString("X1"));
			}

			string name = builder.ToString();
			builder.Append(name);
			builder.Append("LICENSE_SALT_PLACEHOLDER");

			// The checksum's ToString text is compared as-is with the stored and license
			// checksums, so its formatting must stay the same.
			CRC32 crc32 = new CRC32();
			return (crc32.ComputeChecksum(builder.ToString()).ToString());
		}
	}
}
