/*
 * Converts between values and display texts through two arrays paired by position: the value at
 * index i is shown as the text at index i. ConvertFrom finds a string in m_Texts and returns the
 * value at the same index. ConvertTo finds the value in m_Values and returns the matching text.
 * Anything not found, or of another type, goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// Converts between a fixed set of values and their display texts (matched by position).
    /// </summary>
    public class KlartextTypeConverter : System.ComponentModel.TypeConverter
    {
        private readonly object[] m_Values;
        private readonly string[] m_Texts;

        /// <summary>
        /// Both arrays must have the same length and order, and are kept as passed; e.g. values {0,
        /// 1} with texts {"Nein", "Ja"} turns 1 into "Ja" and "Nein" into 0.
        /// </summary>
        public KlartextTypeConverter(object[] values, string[] texts)
        {
            m_Values = values;
            m_Texts = texts;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                // An exact, case-sensitive match; with duplicate texts the first one wins.
                int index = Array.IndexOf(m_Texts, text);
                if (index >= 0)
                    return m_Values[index];
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Array.IndexOf compares with Equals, so a boxed int 1 matches a stored int 1 but
                // not a long 1.
                int index = Array.IndexOf(m_Values, value);
                if (index >= 0)
                    return m_Texts[index];
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
