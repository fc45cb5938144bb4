using System;
using System.IO;
using System.Runtime.Serialization;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	/// <summary>
	/// Base class for the different types of waveform file reader.
	/// - Stream-based querying: Peek/Seek/Position, overridden by readers that support it.
	/// - Non stream-based querying: ReadAll opens the file and returns the I/Q data and markers.
	/// </summary>
	[Serializable]
	public abstract class WaveformFileReaderBase : ICloneable, IWaveformSource, ISerializable
	{
		#region Constructors

		public WaveformFileReaderBase()
		{
		}

		#endregion

		#region Stream-based querying

		public abstract long Length {get;}
		/// <summary>
		/// The defaults report a valid configuration and stream-mode support. Subclasses override
		/// whichever capabilities differ.
		/// </summary>
		public virtual bool IsConfigurationValid
		{
			get{return true;}
		}
		public virtual bool IsSupportStreamMode
		{
			get{return true;}
		}
		public virtual bool StreamModeEnabled
		{
			get{return false;}
			set{}
		}
		public virtual bool CanPeek
		{
			get{return true;}
		}
		/// <summary>
		/// In the base class, this only throws when stream mode is unsupported. Otherwise it does
		/// nothing.
		/// </summary>
		public virtual void Seek(int offset, SeekOrigin origin)
		{
			if(!IsSupportStreamMode)
				throw new NotSupportedException("Seek function is not supported");
		}
		public virtual long Position
		{
			get{return 0;}
		}
		public virtual void Peek(out double[] I, out double[] Q, out bool[, ] Markers, int length)
		{
			throw new NotSupportedException("Peek function is not supported");
		}
		#endregion

		#region Non stream-based querying

		public abstract void ReadNext(out double[] I, out double[] Q, out bool[, ] Markers, int length);
		public abstract void ReadToEnd(out double[] I, out double[] Q, out bool[, ] Markers);
		/// <summary>
		/// Non-stream querying of file content
		/// </summary>
		/// <param name="I"></param>
		/// <param name="Q"></param>
		/// <param name="Markers"></param>
		public abstract void ReadAll(out double[] I, out double[] Q, out bool[, ] Markers);

		public virtual int NumberOfMarkers
		{
			get{return 0;}
			set{}
		}
		public virtual string Option
		{
			get{return null;}
		}
		public virtual int OptionRaw
		{
			get{return -1;}
		}
		public abstract void Reload();

		public virtual void ValidateConfiguration() 
		{
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// This is a shallow copy, so subclasses holding open resources override it.
		/// </summary>
		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		#endregion

		#region ISerializable Members

		// Deserialization
		public WaveformFileReaderBase(SerializationInfo info, StreamingContext context) { }
		// Serialization
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {}

		#endregion
	}
}
