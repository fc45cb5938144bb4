/*
 * Defines a 16-word frame of 32-bit words, stored in 64 bytes with four bytes per word.
 */
using System;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	public class Frame2457_6 : Frame
	{
		public static readonly int WORD_SIZE = 32;	// 32 bits = 1 word

		public Frame2457_6() : base()
		{
			// Frame size = WORD_SIZE * 16 (16 = 0x0 - 0xF)
			_data = new byte[4 * 16];
		}

		#region Abstract class overriding function

		public override int GetWordSize()
		{
			return WORD_SIZE;
		}

		public override int GetByteIndex(int waddress, int baddress)
		{
			if(waddress < 0 || waddress > 15 || baddress < 0 || baddress >= GetWordSize())
				throw new ArgumentOutOfRangeException("Invalid W,B addresses for 2457.6 frame.("+ waddress + ", " + baddress + ")");

			// Example: waddress 2 and baddress 20 give byte 8, plus 2 because 20 falls in bits 16
			// to 23, so byte 10. WriteBit then sets bit 20 % 8 = 4.
			int idx = 4 * waddress;
			if(baddress > 23 )
				idx += 3;
			else if (baddress > 15)
				idx += 2;
			else if(baddress > 7)
				idx++;

			return idx;
		}

		#endregion
	}
}
