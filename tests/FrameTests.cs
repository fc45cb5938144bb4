/*
 * Tests the Frame classes directly: how a narrow value is aligned in a wider field, and how word
 * and bit addresses map to byte indices for each word size.
 */
using System;
using Xunit;

namespace Agilent.BasebandStudio.N5103.FrameBuilder.Tests
{
	public class FrameTests
	{
		[Fact]
		public void NarrowInputIsAlignedByOption()
		{
			Frame trailing = new Frame1228_8();
			trailing.WriteData(0xABC, 0, 0, 0, 12, 16, AlignOption.TrailingZeros);
			Frame leading = new Frame1228_8();
			leading.WriteData(0xABC, 0, 0, 0, 12, 16, AlignOption.LeadingZeros);

			// Trailing zeros shift 0xABC up to 0xABC0, which reads back negative as a 16-bit
			// value.
			Assert.Equal(unchecked((short)0xABC0), FrameBuilderTests.Read(trailing.GetData(), 0, 16, 0, 0, 16, false));
			Assert.Equal(0x0ABC, FrameBuilderTests.Read(leading.GetData(), 0, 16, 0, 0, 16, false));
		}

		[Fact]
		public void ByteIndexFollowsWordSize()
		{
			// The index is (word × wordSize + bit) / 8, e.g. (2 × 32 + 31) / 8 = 11.
			Assert.Equal(5, new Frame614_4().GetByteIndex(5, 3));
			Assert.Equal(7, new Frame1228_8().GetByteIndex(3, 10));
			Assert.Equal(10, new Frame2457_6().GetByteIndex(2, 20));
			Assert.Equal(11, new Frame2457_6().GetByteIndex(2, 31));
		}

		[Fact]
		public void AddressOutsideFrameThrows()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => new Frame614_4().GetByteIndex(16, 0));
			Assert.Throws<ArgumentOutOfRangeException>(() => new Frame1228_8().GetByteIndex(0, 16));
			Assert.Throws<ArgumentOutOfRangeException>(() => new Frame2457_6().GetByteIndex(-1, 0));
		}
	}
}
