/*
 * Defines a 16-word frame of 8-bit words, one byte per word, so the frame is 16 bytes.
 */
using System;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	public class Frame614_4 : Frame
	{
		public static readonly int WORD_SIZE = 8;	// 8 bits = 1 word

		public Frame614_4() : base()
		{
			// Frame size = WORD_SIZE * 16 (16 = 0x0 - 0xF)
			_data = new byte[1 * 16];
		}

		#region Abstract class overriding function

		public override int GetWordSize()
		{
			return WORD_SIZE;
		}

		public override int GetByteIndex(int waddress, int baddress)
		{
			if(waddress < 0 || waddress > 15 || baddress < 0 || baddress >= GetWordSize())
				throw new ArgumentOutOfRangeException("Invalid W,B addresses for 614.4 frame.("+ waddress + ", " + baddress + ")");

			// Each word is exactly one byte, so the word address is the byte index; baddress is
			// only range-checked here, and WriteBit selects the bit with baddress % 8.
			return waddress;
		}

		#endregion
	}
}
