/*
 * Defines a 16-word frame of 16-bit words, stored in 32 bytes with two bytes per word.
 */
using System;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	public class Frame1228_8 : Frame
	{
		public static readonly int WORD_SIZE = 16;	// 16 bits = 1 word

		public Frame1228_8() : base()
		{
			// Frame size = WORD_SIZE * 16 (16 = 0x0 - 0xF)
			_data = new byte[2 * 16];
		}

		#region Abstract class overriding function

		public override int GetWordSize()
		{
			return WORD_SIZE;
		}

		public override int GetByteIndex(int waddress, int baddress)
		{
			if(waddress < 0 || waddress > 15 || baddress < 0 || baddress >= GetWordSize())
				throw new ArgumentOutOfRangeException("Invalid W,B addresses for 1228.8 frame.("+ waddress + ", " + baddress + ")");

			// Example: waddress 3 and baddress 10 give byte 6, plus 1 for the upper byte, so byte
			// 7. WriteBit then sets bit 10 % 8 = 2.
			int idx = 2 * waddress;
			if(baddress > 7)
				idx += 1;

			return idx;
		}

		#endregion
	}
}
