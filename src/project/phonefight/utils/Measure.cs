using System;
using System.Globalization;

using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.utils
{
	/// <summary>
	/// A distance with its unit, convertible between metric and imperial units.
	/// </summary>
	public class Measure
	{
		private double value;
		private Units.Distance unit;

		public Measure(double value, Units.Distance unit)
		{
			this.value = value;
			this.unit = unit;
		}

		/// <summary>
		/// The unit is given by its symbol ("m", "km", "ft", "yd", "mi") or its name ("Metre").
		/// A kilometre value is stored in metres.
		/// </summary>
		public Measure(double value, string unit)
		{
			string u = unit.Trim().ToLowerInvariant();
			if (u == "km")
			{
				value *= 1000;
				u = "m";
			}
			this.value = value;
			this.unit = parseUnit(u);
		}

		public double Value
		{
			get { return value; }
		}

		public Measure ConvertTo(Units.Distance target)
		{
			return new Measure(value * metresPer(unit) / metresPer(target), target);
		}

		/// <summary>
		/// Metric gives metres and Imperial gives feet; None keeps the unit.
		/// </summary>
		public Measure ConvertTo(UnitSystem system)
		{
			switch (system)
			{
				case UnitSystem.Metric: return ConvertTo(Units.Distance.Metre);
				case UnitSystem.Imperial: return ConvertTo(Units.Distance.Feet);
			}
			return new Measure(value, unit);
		}

		public Measure Ceil()
		{
			return new Measure(Math.Ceiling(value), unit);
		}

		public override string ToString()
		{
			return value.ToString(CultureInfo.InvariantCulture) + " " + symbol(unit);
		}

		private static double metresPer(Units.Distance u)
		{
			switch (u)
			{
				case Units.Distance.Feet: return 0.3048;
				case Units.Distance.Yard: return 0.9144;
				case Units.Distance.Miles: return 1609.344;
			}
			return 1.0;
		}

		private static string symbol(Units.Distance u)
		{
			switch (u)
			{
				case Units.Distance.Feet: return "ft";
				case Units.Distance.Yard: return "yd";
				case Units.Distance.Miles: return "mi";
			}
			return "m";
		}

		private static Units.Distance parseUnit(string u)
		{
			foreach (Units.Distance d in Enum.GetValues(typeof(Units.Distance)))
			{
				if (u == symbol(d) || u == d.ToString().ToLowerInvariant())
				{
					return d;
				}
			}
			throw new ArgumentException("Unknown distance unit: " + u);
		}
	}
}
