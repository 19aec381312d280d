#region Using Directives

using System;

#endregion

namespace TorreVik.Eulear.Utilities
{
	public partial class FixedPointType : IEquatable<FixedPointType>
	{
		public FixedPointType(bool isSigned, int numberOfIntegerBits, int numberOfFractionalBits)
		{
			IsSigned = isSigned;
			NumberOfFractionalBits = numberOfFractionalBits;
			NumberOfIntegerBits = numberOfIntegerBits;

			// The sign bit sits above the integer and fractional bits.
			NumberOfSignBits = IsSigned ? 1 : 0;
			NumberOfNonSignBits = NumberOfIntegerBits + NumberOfFractionalBits;
			// The total also sets the hex width, at one digit per 4 bits rounded up. For example,
			// the 24 bits of S11F12 give "X6".
			TotalNumberOfBits = NumberOfSignBits + NumberOfNonSignBits;
			
			//we will represent fixed point integers as hex numbers, so we need a format string which
			//describes how we will show these numbers
			HexFormatString = "X" + ((TotalNumberOfBits + NumberOfBitsInANibble - 1)/NumberOfBitsInANibble);
			ThrowIfTotalNumberOfBitsRequiredExceedsMaximumPossible();
				
			// The factor 2^F scales between decimal and integer form. With 0 fractional bits it is
			// 1.
			ConversionFactor = GetTwoToThePowerOf(NumberOfFractionalBits);
			// For example, S7F4 has factor 16, maximum (2^11 - 1)/16 = 127.9375 and minimum
			// -2^11/16 = -128.
			MaximumDecimal = (GetTwoToThePowerOf(NumberOfNonSignBits) - 1)/ConversionFactor;
			MinimumDecimal = IsSigned ? -GetTwoToThePowerOf(NumberOfNonSignBits)/ConversionFactor : 0;

			//Since our fixed point integers may not use all 64 bits, we need a mask
			Mask = (long) (ulong) (GetTwoToThePowerOf(TotalNumberOfBits) - 1);

			// This is the top bit of the pattern, for example 0x800 for S7F4. It is 0 for unsigned
			// types, so the sign test in FixedPointToDecimal never fires.
			SignBit = IsSigned ? (1L << NumberOfNonSignBits) : 0;

			// This must come last because FixedPointToDecimal reads Mask, SignBit and
			// ConversionFactor. The result is 2^-F, for example 0.0625 for S7F4.
			Resolution = FixedPointToDecimal(1);
		}

		public static readonly FixedPointType S19F0 = new FixedPointType(true, 19, 0);
		public static readonly FixedPointType S7F4 = new FixedPointType(true, 7, 4);
		public static readonly FixedPointType S23F0 = new FixedPointType(true, 23, 0);
		public static readonly FixedPointType S11F12 = new FixedPointType(true, 11, 12);
		public static readonly FixedPointType S3F20 = new FixedPointType(true, 3, 20);

		public bool IsSigned { get; private set; }
		public int NumberOfIntegerBits { get; private set; }
		public int NumberOfFractionalBits { get; private set; }

		public decimal MinimumDecimal { get; private set; }
		public decimal MaximumDecimal { get; private set; }

		/// <summary>
		/// The resolution of this fixed point type.  This is the difference between the increments of two consecutive fixed point integers.
		/// </summary>
		public decimal Resolution { get; private set; }

		public string HexFormatString { get; private set; }

		private int NumberOfSignBits { get; set; }
		private int NumberOfNonSignBits { get; set; }
		private int TotalNumberOfBits { get; set; }

        private decimal ConversionFactor { get; set; }
        private long Mask { get; set; }
        private long SignBit { get; set; }

		public const int MaxTotalNumberOfBits = 64;
		private const int NumberOfBitsInAByte = 8;
		private const int NumberOfBitsInANibble = 4;

		private static decimal GetTwoToThePowerOf(int exponent)
		{
			if (exponent <= 0)
			{
				return 1;
			}
			// Shifting by exponent - 1 and then doubling reaches 2^64 for 64 bits. A plain 1UL <<
			// 64 would wrap to 1.
			return (decimal) (1UL << (exponent - 1))*2;
		}

		public static bool operator ==(FixedPointType left, FixedPointType right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(FixedPointType left, FixedPointType right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// Converts a decimal to a fixed point integer.  This is the inverse of <see cref="FixedPointToDecimal"/>:
		/// a negative value becomes the two's complement bit pattern of this fixed point type.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">If the value is out of the range representable by this fixed point type</exception>
		public long DecimalToFixedPoint(decimal valueToConvertToFixedPointInteger)
		{
			ThrowIfDecimalIsOutOfRange("valueToConvertToFixedPointInteger", valueToConvertToFixedPointInteger);

			// Masking turns a negative value into its two's complement within TotalNumberOfBits.
			// For example, in S7F4 the value -1 scales to -16 and becomes 0xFF0.
			return (long) CommonMath.StandardRound(valueToConvertToFixedPointInteger*ConversionFactor, 0) & Mask;
		}

		/// <summary>
		/// Converts a decimal to a fixed point integer, clipping any value out of range to an in-range value
		/// </summary>
		public long DecimalToFixedPointClipped(decimal valueToConvertToFixedPointInteger)
		{
			decimal clippedValueToConvert = CommonMath.ClipToLimits(valueToConvertToFixedPointInteger, MinimumDecimal, MaximumDecimal);
			return DecimalToFixedPoint(clippedValueToConvert);
		}

		/// <summary>
		/// Converts the provided fixed point integer value to a decimal value.  
		/// 
		/// For example, if this represented a unsigned 16-bit integer, and <c>fixedPoint</c> == <c>0x8000</c>,
		/// the value returned would be <c>0.5</c>.  Conversely, if this represented a signed 16-bit integer,
		/// and <c>fixedPoint</c> was <c>0x8000</c>, <c>-0.5</c> would be returned.
		/// </summary>
		/// <param name="fixedPointValueToConvert">A binary representation of the integer stored as a 64 bit signed integer. </param>
		/// <returns>The decimal representation of <c>fixedPoint</c>, using the type represented by this object</returns>
		/// <exception cref="ArgumentOutOfRangeException">If the <c>fixedPointValueToConvert</c> is out of the range representable by this fixed point type</exception> 
		public decimal FixedPointToDecimal(long fixedPointValueToConvert)
		{
			ThrowIfFixedPointIsOutOfRange("fixedPointValueToConvert", fixedPointValueToConvert);

			// The ulong cast keeps a 64-bit pattern with the top bit set positive before the sign
			// check.
			decimal result = (ulong) fixedPointValueToConvert;
			if ((fixedPointValueToConvert & SignBit) != 0)
			{
				// Subtracting Mask + 1, which is 2^TotalNumberOfBits, restores the negative value.
				// For example, in S7F4 0xFF0 is 4080, 4080 - 4096 = -16, and -16/16 = -1.
				result = fixedPointValueToConvert - Mask - 1;
			}

			return result/ConversionFactor;
		}

		private void ThrowIfTotalNumberOfBitsRequiredExceedsMaximumPossible()
		{
			if (TotalNumberOfBits > MaxTotalNumberOfBits)
			{
				var message = "The FixedPointType " + this + " requires too many bits (" + TotalNumberOfBits +
				              "). The maximum number of bits available is " + MaxTotalNumberOfBits + ".";
				throw new InvalidOperationException(message);
			}
		}

		private void ThrowIfDecimalIsOutOfRange(string paramName, decimal value)
		{
			if (value <= MaximumDecimal && value >= MinimumDecimal)
			{
				return;
			}

			string advice = "Argument was out of range for the FixedPointType " + this + ". The value must lie between " +
			                MinimumDecimal + " and " + MaximumDecimal + ".";
			throw new ArgumentOutOfRangeException(paramName, value,
			                                      advice);
		}

		private void ThrowIfFixedPointIsOutOfRange(string paramName, long value)
		{
			// Only patterns with no bits outside the mask pass. A sign-extended negative long is
			// therefore rejected unless the type has 64 bits.
			if ((value & Mask) == value)
			{
				return;
			}

			string advice = "Argument was out of range for the FixedPointType " + this + ". The value must lie between 0x" +
			                0.ToString(HexFormatString) + " and 0x" + Mask.ToString(HexFormatString) + ".";
			throw new ArgumentOutOfRangeException(paramName, ("0x" + value.ToString(HexFormatString)),
			                                      advice);
		}

		#region Value equality

		public bool Equals(FixedPointType other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// Only the three defining fields are compared, since every other property is derived
			// from them.
			return other.IsSigned.Equals(IsSigned) && other.NumberOfIntegerBits == NumberOfIntegerBits &&
			       other.NumberOfFractionalBits == NumberOfFractionalBits;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// This requires an exact type match, so an instance of a subclass never equals a
			// FixedPointType here.
			return obj.GetType() == typeof (FixedPointType) && Equals((FixedPointType) obj);
		}

		public override int GetHashCode()
		{
			unchecked
				{
					int result = IsSigned.GetHashCode();
					result = (result*397) ^ NumberOfIntegerBits;
					result = (result*397) ^ NumberOfFractionalBits;
					return result;
				}
		}

		#endregion

		public override string ToString()
		{
			return "<" + (IsSigned ? "s" : String.Empty) + NumberOfIntegerBits + "." + NumberOfFractionalBits + ">";
		}
	}
}
