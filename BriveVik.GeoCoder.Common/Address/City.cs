/*
 * Keeps a city name, its normalized form and a match score, and splits the name into word tokens
 * on demand.
 */
using System;
using System.Linq;

namespace BriveVik.GeoCoder.Common.Address
{
    public class City
    {
        private string[] m_Tokens;
        /// <summary>
        /// Stays at -1 until a caller assigns a score.
        /// </summary>
        private float m_EqualInPercentage = -1;
        private string m_Name = "";
        private string m_CityNormalized = "";

        public City() { }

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

        public string Normalized
        {
            get
            {
                return m_CityNormalized;
            }
            set
            {
                m_CityNormalized = value;
            }
        }

        public int TokenCount
        {
            get
            {
                if (Tokens != null)
                {
                    return Tokens.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Tokens are built on first read. Changing Name afterwards does not rebuild them, so
        /// callers call SetTokens after renaming, as Clone and AddressPreparation.Prepare do.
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
        /// Splits on the first separator found, checked in the order space, hyphen, slash, and only
        /// on that one: "Sankt Peter-Ording" gives "Sankt" and "Peter-Ording", and "Halle/Saale"
        /// gives "Halle" and "Saale". A null or empty name yields an empty array, and a name
        /// without separators is its own only token. Adjacent spaces yield empty tokens.
        /// </summary>
        public void SetTokens()
        {
            if (string.IsNullOrEmpty(Name))
            {
                m_Tokens = new string[0];
                return;
            }
            if (Name.Contains(" "))
            {
                m_Tokens = Name.Split(' ');
            }
            else if (Name.Contains("-"))
            {
                m_Tokens = Name.Split('-');
            }
            else if (Name.Contains("/"))
            {
                m_Tokens = Name.Split('/');
            }
            else
            {
                Tokens = new string[] { Name };
            }
        }
    }
}
