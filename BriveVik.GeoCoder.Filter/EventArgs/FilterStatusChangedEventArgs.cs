/*
 * Carries a filter's StatusChanged payload: the filter, its switch, its weight, and the name of
 * the changed property.
 */
using System;

namespace BriveVik.GeoCoder.Filter.EventArgs
{
	public class FilterStatusChangedEventArgs : System.EventArgs
	{
    public IFilter Filter { get; set; }
    public bool UseFilter { get; set; }
    public double PercentageValue { get; set; }
    public string PropertyChanged { get; set; }

		public static new FilterStatusChangedEventArgs Empty
		{
			get
			{
				return new FilterStatusChangedEventArgs();
			}
		}
	}
}
