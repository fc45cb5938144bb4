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

			Assert.Equal(0xABC0, ReadI(trailing.GetData()));
			Assert.Equal(0x0ABC, ReadI(leading.GetData()));
		}

		static int ReadI(byte[] data)
		{
			int value = 0;
			for(int k = 0; k < 16; k++)
				value |= ((data[2 * k / 8] >> (2 * k % 8)) & 1) << k;
			return value;
		}

		[Fact]
		public void ByteIndexFollowsWordSize()
		{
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
