using System;
using System.Xml.Serialization;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	/// <summary>
	/// Base class for waveform sources that deliver I/Q samples one at a time
	/// and compute the amplitude scaling for the frame builder.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(WcdmaWaveform))]
	[XmlInclude(typeof(BinWaveform))]
	public abstract class WaveformData
	{
		#region Constructor

		/// <summary>
		/// The parameterless constructor is needed for XML serialization. Every concrete subclass
		/// must also be listed in an XmlInclude attribute.
		/// </summary>
		public WaveformData()
		{
		}

		public WaveformData(string fileName)
		{
			_fileName = fileName;
		}

		#endregion

		#region Abstract Functions

		public abstract void CloseFile();
		public abstract int GetPosAmpLimit();
		public abstract int GetNegAmpLimit();
		/// <summary>
		/// Subclasses also set the limits returned by GetPosAmpLimit and GetNegAmpLimit, so call
		/// this before reading them.
		/// </summary>
		public abstract double ComputeAmpScale(int outputSampleWidth, double powerScaling, bool normalize);
		public abstract void Init();
		public abstract long TotalNumSamples();
		public abstract void GetNextSample(out double idata, out double qdata);
		public abstract bool HasMoreSamples();

		#endregion

		#region Properties

		[XmlElement("FileName")]
		public string FileName
		{
			get {return _fileName;}
			set {_fileName = value;}
		}

		#endregion

		#region Protected Data members
		protected string _fileName = null;
		#endregion
	}
}
