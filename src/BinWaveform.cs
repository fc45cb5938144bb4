using System;
using System.IO;
using System.Xml.Serialization;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	/// <summary>
	/// WaveformData subclass for a .bin binary file. It implements the abstract class
	/// defined in the parent class so as to read the *.bin file iteratively.
	/// </summary>
	[Serializable]
	public class BinWaveform : WaveformData
	{
		#region Constructor

		public BinWaveform() 
		{
		}

		public BinWaveform(string filename)
			: base(filename)
		{
		}

		#endregion

		#region Override Functions from WaveformData

		/// <summary>
		/// The result is cached after the first full pass. The pass leaves the reader at the end of
		/// the file, so Init must be called again before streaming samples.
		/// </summary>
		public double ComputeMaxAbsSampleValue()
		{
			if(!_calcMaxAbsSampleValue)	// go through the entire waveform file to compute the max (abs) sample value.
			{
				double Idata = 0, Qdata = 0;
				Init();
				while(HasMoreSamples())
				{
					GetNextSample(out Idata, out Qdata);
					_maxAbsSampleValue = Math.Max(_maxAbsSampleValue, Math.Abs(Idata));
					_maxAbsSampleValue = Math.Max(_maxAbsSampleValue, Math.Abs(Qdata));
				}
				_calcMaxAbsSampleValue = true;
			}
			return _maxAbsSampleValue;
		}
		public double GetMaxAbsSampleValue()
		{
			if(!_calcMaxAbsSampleValue)
				throw new ApplicationException("call ComputeMaxAbsSampleValue() first before calling GetMaxAbsSampleValue()");
			return _maxAbsSampleValue;
		}

		public override double ComputeAmpScale(int outputSampleWidth, double powerScaling, bool normalize)
		{
			// For example, a width of 16 gives fullscale 32768 and limits of 32767 and -32768.
			int  fullscale = (int)Math.Pow(2, outputSampleWidth - 1);
			_posLimit = fullscale - 1 ;							// 32767
			_negLimit = -fullscale;					// -32768
			
			// compute powerScaling
			double powerlin = Math.Pow(10.0, (Math.Abs(powerScaling) / 20.0));

			_posLimit = (int)(_posLimit / powerlin);
			_negLimit = (int)(_negLimit / powerlin);

			double ampScale = 1;

			if(normalize)
			{
				// if normalize is true, compute also scales based on the waveform data
				ampScale = (fullscale - 1) / ComputeMaxAbsSampleValue();
				if (powerScaling != 0)
					ampScale /= powerlin;
			}
			else
			{
				// Just compute the powerScaling
				if (powerScaling != 0)
					ampScale /= powerlin;
			}

			return ampScale;
		}

		public override int GetPosAmpLimit()
		{
			return _posLimit;
		}

		public override int GetNegAmpLimit()
		{
			return _negLimit;
		}

		public override void Init()
		{
			FileInfo info = new FileInfo(FileName);
			_totalNumSamples = info.Length / _bytesPerIQ;
			_numSamplesRead = 0;
			_reader = new BinaryReader(info.OpenRead());	// open the file for reading
		}
		public override long TotalNumSamples()
		{
			return _totalNumSamples;
		}
		public override void GetNextSample(out double idata, out double qdata)
		{
			// Past the end, both values are returned as Double.MaxValue rather than throwing.
			if(!HasMoreSamples())
			{	// no more data
				idata = Double.MaxValue;
				qdata = Double.MaxValue;
				return;
			}

			// read bytes from file
			byte[] bytes = _reader.ReadBytes(_bytesPerIQ);

			// sanity-check
			if(bytes.Length != _bytesPerIQ)
				throw new ApplicationException("Number of bytes read is not " + _bytesPerIQ);

			// byte[0] = data[7:0], byte[1] = data[15:8] for I-channel; byte[2] = data[23:16], byte[3] = data[31:24] for Q channel
			ushort b = bytes[0];
			// Each channel is a little-endian 16-bit two's-complement value. The cast to short
			// restores the sign, so 0xFFFF reads as -1.
			ushort b2 = bytes[1];
			ushort n = (ushort) (b2 << 8);
			ushort i = (ushort) (b | n);
			short ii = (short) i;
			idata = Convert.ToDouble(ii);

			b = bytes[2];
			b2 = bytes[3];
			n = (ushort) (b2 << 8);

			i = (ushort) (b | n);
			short qq = (short) i;
			qdata = Convert.ToDouble(qq);
			
			// update counter
			_numSamplesRead ++;
		}

		/// <summary>
		/// Has a side effect: the reader is closed as soon as the end is reached. Throws if Init
		/// was never called.
		/// </summary>
		public override bool HasMoreSamples()
		{
			if(_numSamplesRead < _totalNumSamples) 
				return true;
			// no more samples, close the fstream
			_reader.Close();
			return false;
		}

		public override void CloseFile()
		{
			if (_reader != null)
				_reader.Close();
		}
		#endregion

		#region Private/Protected Data members
		private int _bytesPerIQ = 4;
		private long _totalNumSamples = -1;

		private BinaryReader _reader = null;
		private int	_numSamplesRead = 0;

		private double _maxAbsSampleValue = 0;
		private bool _calcMaxAbsSampleValue = false;

		private int _posLimit = 0, _negLimit = 0;
		#endregion
	}
}
