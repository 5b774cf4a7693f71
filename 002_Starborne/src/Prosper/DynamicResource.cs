/*
 * Holds four double amounts, each rounded to four decimal places on write and again on read, and
 * gives them arithmetic, component-wise comparison, clamping, cargo fitting and text display.
 * Amounts can be reached by property, by position 0 to 3 or by ResourceType, and that same order
 * fixes the 32-byte layout used by ToBytes, FromBytes and Write. Because this is a struct, the
 * operators and the Transformed, Except and clamping members return new values and leave the
 * original as it was. GetForCargoCapacity scales the three non-Deuterium amounts down to a
 * capacity and then rounds them to whole numbers in a fixed order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.IO;

namespace Prosper
{
	/// <summary>
	/// Wrapper class for storing amounts of a given type of resource
	/// </summary>
	[Serializable]
	[BsonSerializer(typeof(DynamicResourceSerializer))]
	public struct DynamicResource : IByteWriter
	{

		/// <summary>
		/// Backing fields. The setters and most constructors keep them rounded to four decimals,
		/// and the getters round again on read, so a value set to 1.23456 reads back as 1.2346.
		/// </summary>
		private double _labor;
		private double _metal;
		private double _gas;
		private double _crystal;

		/// <summary>
		/// Deuterium reads and writes the _labor field, and ResourceType.Labor selects it in the
		/// indexer and in the constructor.
		/// </summary>
		[BsonElement]
		public double Deuterium
		{
			get
			{
				return System.Math.Round(_labor, 4);
			}
			set
			{
				_labor = System.Math.Round(value, 4);
			}
		}

		/// <summary>
		/// Each call returns a new 32-byte array, so the result may be kept across calls.
		/// </summary>
		public static readonly ToBytesMethod ToBytes = (obj) =>
		{
			// The cast unboxes, so passing anything but a DynamicResource throws
			// InvalidCastException. Offsets 0, 8, 16 and 24 hold Deuterium, Metals, Gases and
			// Crystals in BitConverter's machine byte order, which matches Write and FromBytes.
			DynamicResource resource = (DynamicResource)obj;
			byte[] buffer = new byte[32];
			Buffer.BlockCopy(BitConverter.GetBytes(resource.Deuterium), 0, buffer, 0, 8);
			Buffer.BlockCopy(BitConverter.GetBytes(resource.Metals), 0, buffer, 8, 8);
			Buffer.BlockCopy(BitConverter.GetBytes(resource.Gases), 0, buffer, 16, 8);
			Buffer.BlockCopy(BitConverter.GetBytes(resource.Crystals), 0, buffer, 24, 8);
			return buffer;
		};

		/// <summary>
		/// Reads four doubles at offsets 0, 8, 16 and 24, so bytes must hold at least 32 bytes from
		/// the start. The constructor then rounds each value to four decimals.
		/// </summary>
		public static readonly FromBytesMethod FromBytes = (bytes) => new DynamicResource(
			BitConverter.ToDouble(bytes, 0),
			BitConverter.ToDouble(bytes, 8),
			BitConverter.ToDouble(bytes, 16), 
			BitConverter.ToDouble(bytes, 24));

		[BsonElement]
		public double Metals
		{
			get
			{
				return System.Math.Round(_metal, 4);
			}
			set
			{
				_metal = System.Math.Round(value, 4);
			}
		}

		[BsonElement]
		public double Gases
		{
			get
			{
				return System.Math.Round(_gas, 4);
			}
			set
			{
				_gas = System.Math.Round(value, 4);
			}
		}

		[BsonElement]
		public double Crystals
		{
			get
			{
				return System.Math.Round(_crystal, 4);
			}
			set
			{
				_crystal = System.Math.Round(value, 4);
			}
		}

		public void Write(byte[] bytes, ref int i)
		{
			// Copies the four doubles as raw bytes in the same order as ToBytes, so bytes needs 32
			// free bytes from i. Then i is moved past them so that writes can be chained.
			Buffer.BlockCopy(new double[]{ Deuterium, Metals, Gases, Crystals }, 0, bytes, i, 32);
			i += 32;
		}

		[BsonIgnore]
		public int ByteCount
		{
			get
			{
				// Four doubles of 8 bytes each, which matches how far Write advances and the size
				// of the ToBytes buffer.
				return 32;
			}
		}

		public DynamicResource(double deuterium, double metals, double gases, double crystals)
		{
			_labor = System.Math.Round(deuterium, 4);
			_metal = System.Math.Round(metals, 4);
			_gas = System.Math.Round(gases, 4);
			_crystal = System.Math.Round(crystals, 4);
		}

		/// <summary>
		/// Sets only the matching amount. The amount is stored without rounding, but the getters
		/// still round it on read. A ResourceType other than the four leaves every amount at zero.
		/// </summary>
		public DynamicResource(ResourceType resource, double amount)
		{
			_labor = (resource == ResourceType.Labor) ? amount : 0;
			_metal = (resource == ResourceType.Metal) ? amount : 0;
			_gas = (resource == ResourceType.Gas) ? amount : 0;
			_crystal = (resource == ResourceType.Crystal) ? amount : 0;
		}

		/// <summary>
		/// Sets all four amounts to the same rounded value.
		/// </summary>
		public DynamicResource(double average)
		{
			_labor = System.Math.Round(average, 4);
			_metal = System.Math.Round(average, 4);
			_gas = System.Math.Round(average, 4);
			_crystal = System.Math.Round(average, 4);
		}

		[BsonIgnore]
		public double this[int index]
		{
			get
			{
				// Positions follow the byte layout: 0 is Deuterium, 1 Metals, 2 Gases and 3
				// Crystals. Any other position throws.
				switch (index)
				{
				case 0: return Deuterium;
				case 1: return Metals;
				case 2: return Gases;
				case 3: return Crystals;
				default: throw new IndexOutOfRangeException();
				}
			}
			set
			{
				switch (index)
				{
				case 0: Deuterium = value; break;
				case 1: Metals = value; break;
				case 2: Gases = value; break;
				case 3: Crystals = value; break;
				default: throw new IndexOutOfRangeException();
				}
			}
		}

		public double this[ResourceType type]
		{
			get
			{
				// Any other ResourceType value throws, as an out-of-range position does in the int
				// indexer.
				switch (type)
				{
				case ResourceType.Labor: return Deuterium;
				case ResourceType.Metal: return Metals;
				case ResourceType.Gas: return Gases;
				case ResourceType.Crystal: return Crystals;
				default: throw new IndexOutOfRangeException();
				}
			}
			set
			{
				switch (type)
				{
				case ResourceType.Labor: Deuterium = value; break;
				case ResourceType.Metal: Metals = value; break;
				case ResourceType.Gas: Gases = value; break;
				case ResourceType.Crystal: Crystals = value; break;
				default: throw new IndexOutOfRangeException();
				}
			}
		}


		/// <summary>
		/// Get the lowest of the resources (ingore labor because you can't buy ships with labor)
		/// </summary>
		[BsonIgnore]
		public double LowestResource
		{
			get
			{
				return System.Math.Min(System.Math.Min(Metals, Gases), Crystals);
			}
		}

		[BsonIgnore]
		public double Total
		{
			get
			{
				// This total includes Deuterium. GetForCargoCapacity zeroes Deuterium before it
				// compares against capacity.
				return Deuterium + Metals + Gases + Crystals;
			}
		}

		[BsonIgnore]
		public static readonly DynamicResource None = new DynamicResource(0, 0, 0, 0);

		/// <summary>
		/// Yields the amounts in index order 0 to 3. The struct implements no IEnumerable
		/// interface, but foreach still works through this method by pattern.
		/// </summary>
		public IEnumerator<double> GetEnumerator()
		{
			yield return Deuterium;
			yield return Metals;
			yield return Gases;
			yield return Crystals;
		}

		/// <summary>
		/// The int passed to selector is the component's position in the int indexer. Components
		/// equal to zero are skipped, and selector runs only as the sequence is enumerated.
		/// </summary>
		public IEnumerable<TResult> SelectNonZeroComponents<TResult>(Func<int, double, TResult> selector)
		{
			if (Deuterium != 0)
				yield return selector(0, Deuterium);
			if (Metals != 0)
				yield return selector(1, Metals);
			if (Gases != 0)
				yield return selector(2, Gases);
			if (Crystals != 0)
				yield return selector(3, Crystals);
		}

		/// <summary>
		/// Applies a function to each component separately
		/// Example use:resource.Transformed((double element) => element / 2)
		/// </summary>
		public DynamicResource Transformed(Func<double, double> function)
		{
			// Starts from an all-zero value and sets each amount through its setter, so every
			// result is rounded to four decimals.
			return new DynamicResource
			{
				Deuterium = function(Deuterium),
				Metals = function(Metals),
				Gases = function(Gases),
				Crystals = function(Crystals)
			};
		}

		/// <summary>
		/// Passes the same parameter as the second argument to each of the four calls.
		/// </summary>
		public DynamicResource Transformed(Func<double, double, double> function, double parameter)
		{
			return new DynamicResource
			{
				Deuterium = function(Deuterium, parameter),
				Metals = function(Metals, parameter),
				Gases = function(Gases, parameter),
				Crystals = function(Crystals, parameter)
			};
		}

		[BsonIgnore]
		public DynamicResource ExceptDeuterium
		{
			get
			{
				// Returns a copy with one amount zeroed. GetForCargoCapacity uses these copies to
				// total the other components.
				return new DynamicResource(0, Metals, Gases, Crystals);
			}
		}

		[BsonIgnore]
		public DynamicResource ExceptMetals
		{
			get
			{
				return new DynamicResource(Deuterium, 0, Gases, Crystals);
			}
		}

		[BsonIgnore]
		public DynamicResource ExceptGases
		{
			get
			{
				return new DynamicResource(Deuterium, Metals, 0, Crystals);
			}
		}

		[BsonIgnore]
		public DynamicResource ExceptCrystals
		{
			get
			{
				return new DynamicResource(Deuterium, Metals, Gases, 0);
			}
		}

		/// <summary>
		/// lhs is a copy, so changing it leaves the caller's value alone. Each setter rounds the
		/// sum; for example, 0.00004 + 0.00004 stores 0.0001.
		/// </summary>
		public static DynamicResource operator +(DynamicResource lhs, DynamicResource rhs)
		{
			lhs.Deuterium += rhs.Deuterium;
			lhs.Metals += rhs.Metals;
			lhs.Gases += rhs.Gases;
			lhs.Crystals += rhs.Crystals;
			return lhs;
		}

		public static DynamicResource operator -(DynamicResource lhs, DynamicResource rhs)
		{
			lhs.Deuterium -= rhs.Deuterium;
			lhs.Metals -= rhs.Metals;
			lhs.Gases -= rhs.Gases;
			lhs.Crystals -= rhs.Crystals;
			return lhs;
		}

		public static DynamicResource operator +(DynamicResource rhs)
		{
			return rhs;
		}

		public static DynamicResource operator -(DynamicResource rhs)
		{
			return new DynamicResource(-rhs.Deuterium, -rhs.Metals, -rhs.Gases, -rhs.Crystals);
		}

		public static DynamicResource operator *(DynamicResource lhs, double rhs)
		{
			return new DynamicResource(lhs.Deuterium * rhs, lhs.Metals * rhs, lhs.Gases * rhs, lhs.Crystals * rhs);
		}

		public static DynamicResource operator *(double lhs, DynamicResource rhs)
		{
			return new DynamicResource(rhs.Deuterium * lhs, rhs.Metals * lhs, rhs.Gases * lhs, rhs.Crystals * lhs);
		}

		/// <summary>
		/// A zero rhs gives an infinite reciprocal, so nonzero amounts become infinite and zero
		/// amounts become NaN.
		/// </summary>
		public static DynamicResource operator /(DynamicResource lhs, double rhs)
		{
			// Multiplication is faster than division
			double reciprocal = 1 / rhs;
			return new DynamicResource(lhs.Deuterium * reciprocal, lhs.Metals * reciprocal, lhs.Gases * reciprocal, lhs.Crystals * reciprocal);
		}

		/// <summary>
		/// Multiplies matching components and returns another four-amount value rather than a
		/// single number.
		/// </summary>
		public static DynamicResource operator *(DynamicResource lhs, DynamicResource rhs)
		{
			return new DynamicResource(lhs.Deuterium * rhs.Deuterium, lhs.Metals * rhs.Metals, lhs.Gases * rhs.Gases, lhs.Crystals * rhs.Crystals);
		}

		/// <summary>
		/// True only if all four comparisons hold. So for (1,0,0,0) against (0,1,0,0), both &gt;=
		/// and &lt;= are false.
		/// </summary>
		public static bool operator >=(DynamicResource lhs, DynamicResource rhs)
		{
			return lhs.Deuterium >= rhs.Deuterium &&
				lhs.Metals >= rhs.Metals &&
				lhs.Gases >= rhs.Gases &&
				lhs.Crystals >= rhs.Crystals;
		}

		public static bool operator <=(DynamicResource lhs, DynamicResource rhs)
		{
			return lhs.Deuterium <= rhs.Deuterium &&
				lhs.Metals <= rhs.Metals &&
				lhs.Gases <= rhs.Gases &&
				lhs.Crystals <= rhs.Crystals;
		}

		/// <summary>
		/// Each amount raised to zero if it is below zero.
		/// </summary>
		public DynamicResource AboveZero()
		{
			return Transformed(element => Math.Max(element, 0));
		}

		/// <summary>
		/// Each amount lowered to the cap if it is above it.
		/// </summary>
		public DynamicResource LessThanOrEqualTo(double cap)
		{
			return Transformed((element, max) => Math.Min(element, max), cap);
		}

		/// <summary>
		/// Each amount raised to the matching amount of the floor if it is below it.
		/// </summary>
		public DynamicResource ButNoLessThan(DynamicResource floor)
		{
			return new DynamicResource(
				Math.Max(Deuterium, floor.Deuterium),
				Math.Max(Metals, floor.Metals),
				Math.Max(Gases, floor.Gases),
				Math.Max(Crystals, floor.Crystals));
		}

		/// <summary>
		/// Returns the non-Deuterium amounts unchanged if their sum fits the capacity. Otherwise it
		/// scales them to the capacity and rounds each one to a whole number without pushing the
		/// sum over the capacity.
		/// </summary>
		public DynamicResource GetForCargoCapacity(double capacity)
		{
			// ignore labor because you can't carry that
			DynamicResource usableResources = new DynamicResource(0, this.Metals, this.Gases, this.Crystals);

			// Example: with 10 of each and a capacity of 10, adjust is 1/3 and each amount becomes
			// 3.3333.
			if (usableResources.Total > capacity)
			{
				// Adjust resource amounts
				double adjust = capacity / usableResources.Total;

				double adjustedMetals = usableResources.Metals * adjust;
				double adjustedGases = usableResources.Gases * adjust;
				double adjustedCrystals = usableResources.Crystals * adjust;

				usableResources = new DynamicResource(0, adjustedMetals, adjustedGases, adjustedCrystals);

				// Each component is rounded up if the others' current total plus the ceiling still
				// fits, and rounded down otherwise. Earlier results feed the later checks, so the
				// order matters. In the example, Metals at 4 would give 10.6666, so it becomes 3.
				// Gases at 4 would give 10.3333, so it becomes 3. Crystals at 4 gives exactly 10,
				// so it stays 4.
				double adjustedMetalsRounded = AdjustResourceBasedOnTotalForCapacity(usableResources.ExceptMetals, adjustedMetals, capacity);
				usableResources.Metals = adjustedMetalsRounded;

				double adjustedGasesRounded = AdjustResourceBasedOnTotalForCapacity(usableResources.ExceptGases, adjustedGases, capacity);
				usableResources.Gases = adjustedGasesRounded;

				double adjustedCrystalsRounded = AdjustResourceBasedOnTotalForCapacity(usableResources.ExceptCrystals, adjustedCrystals, capacity);
				usableResources.Crystals = adjustedCrystalsRounded;
			}

			return usableResources;
		}

		/// <summary>
		/// Takes the unrounded scaled amount and returns its ceiling, unless that would push the
		/// total over capacity, in which case it returns the floor.
		/// </summary>
		private double AdjustResourceBasedOnTotalForCapacity(DynamicResource exceptForResource, double adjustedResource, double capacity)
		{
			double adjustedResourceRounded = System.Math.Ceiling(adjustedResource);
			if (exceptForResource.Total + adjustedResourceRounded > capacity)
			{
				adjustedResourceRounded = System.Math.Floor(adjustedResource);
			}
			return adjustedResourceRounded;
		}

		public string ToDisplayString()
		{
			StringBuilder builder = new StringBuilder();
			// don't say "0 Metal, 1 Crystal"
			// say "1 Crystal"
			if ((int)Deuterium > 0)
			{
				builder.Append("{{icon_labor}} " + (int)Deuterium + " ");
			}
			if ((int)Metals > 0)
			{
				builder.Append("{{icon_metal}} " + (int)Metals + " ");
			}
			if ((int)Gases > 0)
			{
				builder.Append("{{icon_gas}} " + (int)Gases + " ");
			}
			if ((int)Crystals > 0)
			{
				builder.Append("{{icon_crystal}} " + (int)Crystals + " ");
			}
			return builder.ToString();
		}
	}
}
