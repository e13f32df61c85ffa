/*
 * Street splits a free-text street line into a street name and a house number. PrepareStreet runs
 * a country's street expressions against Original; the first non-empty match becomes the house
 * number and the rest becomes Name. Assigning Housenumber splits the value into a numeric part and
 * a letter extension, and keeps the first value ever assigned in OriginalHousenumber.
 * PrepareSeparateHousenumber can then cut Housenumber down to its first run of digits. Tokens and
 * HousenumberTokens are built on first read and then cached, so read them only after Name and
 * Housenumber are final.
 */
using System.Linq;
using System;
using System.Text.RegularExpressions;
using System.Text;
using BriveVik.GeoCoder.Common.Country;

namespace BriveVik.GeoCoder.Common.Address
{
    /// <summary>
    /// The Street class
    /// </summary>
    public class Street
    {
        // Members
        private string m_Original = "";
        /// <summary>
        /// Filled by the Housenumber setter only while it is still empty, so it keeps the first
        /// value assigned; later assignments, including the one from PrepareSeparateHousenumber,
        /// leave it unchanged.
        /// </summary>
        private string m_OriginalHousenumber = "";
        /// <summary>
        /// Starts at -1; within this class it changes only through the EqualInPercentage setter.
        /// </summary>
        private float m_EqualInPercentage = -1;
        /// <summary>
        /// Null means not yet computed. The Tokens getter fills it from Name on first read and
        /// keeps it, so changing Name afterwards does not split the name again unless Tokens is set
        /// back to null.
        /// </summary>
        private string[] m_Tokens = null;
        /// <summary>
        /// Null means not yet computed; the HousenumberTokens getter fills it from Housenumber on
        /// first read and caches it in the same way.
        /// </summary>
        private string[] m_HousenumberTokens = null;

        private string m_Housenumber = "";
        private string m_HousenumberExtension = "";
        private string m_Name = "";
        private string m_Normalized = "";

        /// <summary>
        /// Initializes an instance of the Street object
        /// </summary>
        public Street()
        {
        }

        /// <summary>
        /// Gets or sets the original
        /// </summary>
        public string Original
        {
            get
            {
                return m_Original;
            }
            set
            {
                m_Original = value;
            }
        }

        /// <summary>
        /// Gets or sets the member OriginalHousenumber
        /// </summary>
        public string OriginalHousenumber
        {
            get
            {
                return m_OriginalHousenumber;
            }
            set
            {
                m_OriginalHousenumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the equalInPercentage
        /// </summary>
        public float EqualInPercentage
        {
            get
            {
                return m_EqualInPercentage;
            }
            set
            {
                m_EqualInPercentage = value;
            }
        }


        /// <summary>
        /// Gets or sets the housenumber
        /// </summary>
        public string Housenumber
        {
            get
            {
                return m_Housenumber;
            }

            set
            {
                // A null or empty value is ignored, so Housenumber, HousenumberExtension and
                // OriginalHousenumber all keep their previous values.
                if (!string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(OriginalHousenumber))
                    {
                        OriginalHousenumber = value;
                    }

                    // The pattern strips a leading run of non-letters, so "12a" yields extension
                    // "a" and number "12".
                    string sNoNumber = Regex.Replace(value, @"^[^A-Za-z]+", "");
                    // With no letters, the whole value is the number, so "12-14" stays "12-14"
                    // with an empty extension. Otherwise every occurrence of the extension is
                    // removed: "12 b" gives "12" and "b". A value that starts with a letter, such
                    // as "a12", becomes an extension of "a12" and an empty number.
                    string sHousenumberCorrect = string.IsNullOrEmpty(sNoNumber) ? value : value.Replace(sNoNumber, "").Trim();

                    m_Housenumber = sHousenumberCorrect.TrimStart().TrimEnd();
                    m_HousenumberExtension = sNoNumber.TrimStart().TrimEnd();
                }
            }
        }

        /// <summary>
        /// Gets or sets the housenumber tokens
        /// </summary>
        public string[] HousenumberTokens
        {
            get
            {
                if (m_HousenumberTokens == null)
                {
                    SetHousnumberTokens();
                }

                return m_HousenumberTokens;
            }
            set
            {
                m_HousenumberTokens = value;
            }
        }

        /// <summary>
        /// Gets or sets the housenumberext
        /// </summary>
        public string HousenumberExtension
        {
            get
            {
                return m_HousenumberExtension;
            }
            set
            {
                m_HousenumberExtension = value;
            }
        }

        /// <summary>
        /// Gets if street has housenumber
        /// </summary>
        public bool HasHousenumber
        {
            get
            {
                return !string.IsNullOrEmpty(Housenumber);
            }
        }

        /// <summary>
        /// Gets if street has housenumberext
        /// </summary>
        public bool HasExtension
        {
            get
            {
                return !string.IsNullOrEmpty(HousenumberExtension);
            }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the member Normalized
        /// </summary>
        public string Normalized
        {
            get
            {
                return m_Normalized;
            }
            set
            {
                m_Normalized = value;
            }
        }

        /// <summary>
        /// Returns the tokencount
        /// </summary>
        public int TokenCount
        {
            get
            {
                if (Tokens != null)
                {
                    return Tokens.Length;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the names tokens
        /// </summary>
        public string[] Tokens
        {
            get
            {
                if (m_Tokens == null)
                {
                    SetTokens();
                }

                return m_Tokens;
            }
            set
            {
                m_Tokens = value;
            }
        }

        /// <summary>
        /// Splits the name into tokens
        /// </summary>
        public void SetTokens()
        {
            // Only one separator is used, checked in the order space, hyphen, slash. "Am Berg-Weg"
            // gives "Am" and "Berg-Weg". An empty name gives one empty token, and repeated spaces
            // produce empty tokens.
            Tokens = new string[] { Name };

            if (Name.Contains(' '))
            {
                Tokens = Name.Split(' ').ToArray();
            }
            else if (Name.Contains('-'))
            {
                Tokens = Name.Split('-').ToArray();
            }
            else if (Name.Contains('/'))
            {
                Tokens = Name.Split('/').ToArray();
            }
        }

        /// <summary>
        /// Splits the housenumber into tokens
        /// </summary>
        public void SetHousnumberTokens()
        {
            // Same scheme with five separators in priority order. For example "12-14" gives "12"
            // and "14", while "12 14-16" splits only on the space.
            HousenumberTokens = new string[] { Housenumber };

            if (Housenumber.Contains(' '))
            {
                HousenumberTokens = Housenumber.Split(' ').ToArray();
            }
            else if (Housenumber.Contains('-'))
            {
                HousenumberTokens = Housenumber.Split('-').ToArray();
            }
            else if (Housenumber.Contains('/'))
            {
                HousenumberTokens = Housenumber.Split('/').ToArray();
            }
            else if (Housenumber.Contains('_'))
            {
                HousenumberTokens = Housenumber.Split('_').ToArray();
            }
            else if (Housenumber.Contains('+'))
            {
                HousenumberTokens = Housenumber.Split('+').ToArray();
            }
        }

        /// <summary>
        /// Makes Housenumber and Streetname seperate
        /// </summary>
        /// <param name="isoCountry">Country object for using streetexpressions</param>
        public void PrepareStreet(ISOCountry isoCountry)
        {
            // These early returns leave Name as it was, and the fallback at the end is not
            // reached.
            if (string.IsNullOrEmpty(Original))
            {
                return;
            }

            if (isoCountry == null)
            {
                return;
            }

            if (isoCountry.StreetExpression.Count == 0)
            {
                return;
            }

            foreach (string sRegexTestExpression in isoCountry.StreetExpression)
            {
                if (!string.IsNullOrEmpty(sRegexTestExpression))
                {
                    Match matchExpressionResult;

                    matchExpressionResult = Regex.Match(Original, sRegexTestExpression);

                    // In practice the branch is taken when the expression matched non-empty text
                    // in Original.
                    if (isoCountry.StreetExpression.IndexOf(sRegexTestExpression) >= isoCountry.StreetExpression.Count || matchExpressionResult.Length != 0)
                    {
                        // Replace removes every occurrence of the matched text, not just the
                        // matched position. If an expression matches "12a" in "Hauptstr. 12a",
                        // Name becomes "Hauptstr.".
                        string sStreetName = Original.Replace(matchExpressionResult.Value, "").TrimStart().TrimEnd();
                        Name = sStreetName;

                        string sHousenumber = matchExpressionResult.Value;
                        string sHousenumberFirst = sHousenumber;

                        // A range keeps only its first part: "12-14" becomes "12". Split always
                        // returns at least one element.
                        if (sHousenumber.Contains("-"))
                        {
                            string[] sHousenumberSplit = sHousenumber.Split('-');

                            if (sHousenumberSplit.Count() > 0)
                            {
                                sHousenumberFirst = sHousenumberSplit[0];
                            }
                        }


                        // This goes through the setter, so "12a" becomes Housenumber "12" with
                        // extension "a", and OriginalHousenumber is filled if it was empty.
                        Housenumber = sHousenumberFirst;

                        // Only the first matching expression is used, so the order of
                        // StreetExpression sets the priority.
                        break;
                    }
                }
            }

            // If there is no well known housenumber extion in the Streetname, we use the complete string as streetname
            if (string.IsNullOrEmpty(Name))
            {
                Name = Original.TrimStart().TrimEnd();
            }
        }

        /// <summary>
        /// Some housenumber have a characters or letters or so inside, 
        /// we will separate and take each number as a single housenumber.
        /// </summary>
        public void PrepareSeparateHousenumber()
        {
            if (!HasHousenumber)
            {
                return;
            }

            StringBuilder sbNeHouseNumber = new StringBuilder();
            bool bHasDigit = false;

            // Keeps the first contiguous run of number characters. Separators, punctuation and
            // letters are skipped before the first digit and end the scan after it, so "a12/14"
            // gives "12".
            foreach (char c in Housenumber)
            {
                if (char.IsSeparator(c) == true)
                {
                    if (bHasDigit == false)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                if (char.IsPunctuation(c))
                {
                    if (bHasDigit == false)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                if (char.IsLetter(c))
                {
                    if (bHasDigit == false)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                // Characters outside the checked categories are neither appended nor stop the
                // scan. For example '+' is a math symbol, so "1+2" yields "12".
                if (Char.IsNumber(c))
                {
                    sbNeHouseNumber.Append(c);
                    bHasDigit = true;
                }
            }

            // The assignment runs the setter. If no digit was found the empty string is ignored
            // and Housenumber is unchanged. A digits-only result clears HousenumberExtension. A
            // HousenumberTokens array that was already read is not rebuilt.
            Housenumber = sbNeHouseNumber.ToString();
        }
    }
}
