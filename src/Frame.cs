using System;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	/// <summary>
	/// Base class for creating the waveform frame. This design is similar to the one defined in the 3GPP/R5 WCDMA
	/// instrument. There are three implementation of this interface corresopnding to the frame format of 614.4, 1228.8,
	/// and 2457.6 MHz.
	/// </summary>
	public abstract class Frame
	{
		#region public functions

		public Frame()
		{
		}

		/// <summary>
		/// Return the internal byte[] which represents the waveform frame
		/// </summary>
		/// <returns></returns>
		public byte[] GetData() 
		{
			return _data;
		}

		/// <summary>
		/// Write 2 bits of data (I/Q data which are already scaled) into the waveform frame
		/// indexed at (waddress, baddress) and interlave with a 30.72 MHz.
		/// For example:
		/// for 1228.8 MHz, the output is [I[1:0]Q[1:0]]....[I[15:14]Q[15:14]]	(32 bits total)
		/// for 2457.6 MHz, the output is [I[1:0]Q[1:0]]....[I[15:14]Q[15:14]]...[I[31:30]Q[31:30]]  (64 bits total)
		/// .. and so on
		/// </summary>
		/// <param name="idata">I-component of the waveform</param>
		/// <param name="qdata">Q-component of the waveform</param>
		/// <param name="waddress">Word-address</param>
		/// <param name="baddress">Bit-address</param>
		/// <param name="inWidth">The wave sample width</param>
		/// <param name="outWidth">Frame memory sample width as a component in the interleave array</param>
		/// <param name="alignOption">Alignment of the output write op</param>
		public void WriteData(int idata, int qdata, int waddress, int baddress,
			int inWidth, int outWidth, AlignOption alignOption)
		{
			// Input narrower than the frame width is shifted left so its MSB lands at the top. For
			// example, 12-bit data in a 16-bit slot is shifted by 4. Any other AlignOption leaves
			// the data unshifted.
			if(outWidth > inWidth)
			{
				int bitShifts = outWidth - inWidth;
				switch(alignOption)
				{
					case AlignOption.TrailingZeros:
						idata <<= bitShifts;
						qdata <<= bitShifts;
						break;
				}
			}
			WriteDataOnce(idata, qdata, waddress, baddress, outWidth);
		}
		/// <summary>
		/// Write 2 bits of data (I/Q data which are already scaled AND aligned) into the waveform frame
		/// indexed at (waddress, baddress) and interlave with a 30.72 MHz.
		/// For example:
		/// for 1228.8 MHz, the output is [I[1:0]Q[1:0]]....[I[15:14]Q[15:14]]	(32 bits total)
		/// for 2457.6 MHz, the output is [I[1:0]Q[1:0]]....[I[15:14]Q[15:14]]...[I[31:30]Q[31:30]]  (64 bits total)
		/// .. and so on
		/// </summary>
		/// <param name="idata">I-component of the waveform</param>
		/// <param name="qdata">Q-component of the waveform</param>
		/// <param name="waddress">Word-address</param>
		/// <param name="baddress">Bit-address</param>
		public void WriteData(int idata, int qdata, int waddress, int baddress, int outWidth)
		{
			WriteDataOnce(idata, qdata, waddress, baddress, outWidth);
		}

		/// <summary>
		/// Return the size of the word (8 bits => 614.4 MHz, 16 bits => 1228.8 MHz, 32 bits => 2457.6 MHz)
		/// </summary>
		/// <returns></returns>
		public abstract int GetWordSize();

		#endregion

		#region private functions

		/// <summary>
		/// Write 1 bit of the input into the waveform frame at (waddress, baddress)
		/// </summary>
		/// <param name="waddress"></param>
		/// <param name="baddress"></param>
		private void WriteBit(int waddress, int baddress)
		{
			// Bits are only ever ORed in. A frame must start zeroed, and overlapping writes merge
			// rather than overwrite.
			int idx = GetByteIndex(waddress, baddress);
			byte oldValue = _data[idx];
			// The % binds tighter than <<, giving 1 << (baddress % 8). For example, baddress 13
			// sets bit 5 of the second byte of the word.
			int newByte = 1 << baddress % 8;
			byte newValue = (byte)(oldValue | newByte);
			// set the bit
			_data[idx] = newValue;
		}

		private void WriteDataOnce(int I, int Q, int waddress, int baddress, int outWidth)
		{
			int[] iIQ = new int[outWidth];
			int[] qIQ = new int[outWidth];
			int wordSize = GetWordSize();

			int tempWaddress = waddress;
			int tempBaddress = baddress;

			for(int i=0; i<outWidth; i++)
			{
				// LSB in I and Q channel
				int Ilinear = I & 0x1;
				int Qlinear = Q & 0x1;
				if(Ilinear > 0)
				{
					WriteBit(tempWaddress, tempBaddress);
					iIQ[i] = 1;
				}
				else
					iIQ[i] = 0;
				tempBaddress ++;
				if(Qlinear > 0) 
				{
					WriteBit(tempWaddress, tempBaddress);
					qIQ[i] = 1;
				}
				else
					qIQ[i] = 0;

				tempBaddress ++;

				// Warp around
				if(tempBaddress >= wordSize)
				{
					tempWaddress ++;
					tempBaddress = 0;
				}

				// Shift IQ to right by 1 bit
				I >>= 1;
				Q >>= 1;
			}

			if(_stdout)
			{
				Console.Write("I = ");
				for(int i=outWidth-1; i>=0; i--)
					Console.Write(iIQ[i]);

				Console.Write("\nQ = ");
				for(int i=outWidth-1; i>=0; i--)
					Console.Write(qIQ[i]);
	
				Console.WriteLine("\nInterleave = ");
				for(int i=outWidth-1; i>=0; i--)
				{
					Console.Write(qIQ[i]);
					Console.Write(iIQ[i]);
					if(i % 8 == 0)
						Console.Write(" ");
				}
				Console.WriteLine();
			}
		}
		#endregion

		#region Abstract Function
		public abstract int GetByteIndex(int waddress, int baddress);
		#endregion

		#region Protected/Private data members

		public bool _stdout = false;	// If true, the interleaving/concatenation of I and Q will be printed in the Console Window

		protected byte[] _data = null;		// This is common to all sub-classes

		#endregion
	}
}
