/*
 * Reads I/Q samples and markers from waveform files through a streaming importer. The constructor
 * creates the importer and runs the EnableWPL unlock on it. Setting a new FileName reopens the
 * file, and Open caches the marker count and sample length. Peek and ReadAll reopen the file on
 * every call, then fill caller arrays in chunks of at most 10000 samples. Clone and serialization
 * carry only the file name.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using Agilent.SignalStudio.Data;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	/// <summary>
	/// Serializable Waveform File Reader for Signal Studio waveform files.
	/// This wrapper class provides all necessary data unpacking for Signal Studio waveform files.
	/// The internal implementation is clone-ability and deep copy-ability since it only 
	/// references an external data file 
	/// </summary>
	[Serializable]
	public class TallalorWPLFileWaveformReader : WaveformFileReaderBase 
	{
		#region Public functions

		public TallalorWPLFileWaveformReader() 
		{
			_importer = new WPLStreamingImporter();
			// The EnableWPL object is discarded; only its effect on the importer matters.
			new EnableWPL(_importer);
		}
	#endregion
	#region Properties

		public string FileName 
		{
			get 
			{
				return _fileName;
			}
			set 
			{
				// A null value is ignored, which keeps the current file open.
				if(value == null)
					return;
				// The comparison ignores case, so renaming only the case does not reopen. The name
				// is stored before Open, so it stays even if Open throws.
				if(String.Compare(_fileName, value, true) != 0) 
				{
					// Filename is changed, automatically open the new file
					_fileName = value; 
					Open();
				}
			}
		}

		public bool IsFileExist 
		{
			get 
			{
				return System.IO.File.Exists(_fileName);
			}
		}

	#endregion

	#region Internal Functions

		internal void Open() 
		{
			// Closing first resets the counts and _opened. With an empty name the reader then
			// stays closed without error.
			Close();
			// Open the file
			if(_importer!=null && _fileName.Length > 0) 
			{
				_opened = _importer.Open(_fileName);
				if(_opened)
				{
					_nMarkers = _importer.GetNMarker();
					_dataLen = _importer.GetIQDataLen();
					return;
				}
				throw new System.Exception("Signal Studio file reader could not open file: "+_fileName+"\nPlease provide the full path to the waveform file");
			}
		}

		internal void Close() 
		{
			if(_importer!=null) 
			{
				_importer.Close();
				_nMarkers = 0;
				_dataLen = 0;
				_opened = false;
			}
		}

	#endregion 

	#region Abstract class overriding - Stream-based querying
		public override bool IsSupportStreamMode
		{
			get{ return true;}
		}

		public override bool StreamModeEnabled
		{
			get{return false;}
			set{}
		}

		public override bool CanPeek
		{
			get{return true;}
		}

		public override void Seek(int offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Seek is not supported by Signal Studio file reader");
		}

		public override long Position
		{
			get{return 0;}
		}

		public override void Peek(out double[] I, out double[] Q, out bool[, ] Markers, int length) 
		{
			// Reopening restarts the read from the file's start. The Markers array has one row and
			// is never filled, so every entry stays false.
			Open();

			I = new double[length];
			Q = new double[length];
			Markers = new bool[1, length];

			int idx = 0;
			int n = System.Math.Min(10000, length);

			if(_opened)

			{
				int numRead = 1;
				int nRead = 1;
				// A read that returns no samples ends the loop, leaving zeros past the file's end.
				while (idx < length && nRead > 0)
				{
					nRead = _importer.GetIQData(I, Q, idx, n);
					idx += nRead;
					// Example: with length 25000 the reads request 10000, 10000 and then 5000
					// samples.
					n = System.Math.Min(n, length - idx);
					// Only a first read returning zero samples marks the file invalid. The name is
					// cleared so later Open calls do nothing, then the exception is thrown.
					if (numRead == 1)
						if (idx == 0)
						{
					
							string fn = _fileName;
							int i = _fileName.LastIndexOf('\\');
							if (i >= 0)
							{
								fn = _fileName.Substring(i + 1);
							}
						
							Exception e = new Exception(fn + ": invalid Signal Studio file");
							_fileName = "";
							Close();
							throw e;              
						}
					numRead ++;
				}
			}
		}

	#endregion

	#region Abstract class overriding - Non Stream-based querying
		public override void ReadNext(out double[] I, out double[] Q, out bool[, ] Markers, int length)
		{
			throw new NotSupportedException("ReadNext is not supported by Signal Studio file reader");
		}

		public override void ReadToEnd(out double[] I, out double[] Q, out bool[, ] Markers)
		{
			throw new NotSupportedException("ReadToEnd is not supported by Signal Studio file reader");
		}

		public override void ReadAll(out double[] I, out double[] Q, out bool[,] Markers)
		{
			Open();
		
			// Arrays have at least one element even for an empty or unopened file, which then
			// returns all zeros.
			int len = (int)Math.Max(1, _dataLen );
			I = new double[len];
			Q = new double[len];

			int nMarker = (int)Math.Max(1, _nMarkers);
			Markers = new bool[nMarker , len];

			if(!_opened) return;

			int idx = 0;
			int n = System.Math.Min(10000, len);            
			while (idx < len)
			{
				idx += _importer.GetIQData(I, Q, idx, System.Math.Min(n, len - idx));         
			}

			// Holds nMarker bytes per sample for up to n samples, sample-major. Each GetMarkers
			// call fills it from offset 0, so marker_idx restarts at each chunk.
			byte[] marker = new byte[nMarker * n];

			idx = 0;
			int sample_idx=0;
			int marker_idx=0;
			while (idx < _dataLen)
			{
				// we don't need to update the marker position, as the next GetMarkers will start from 0
				marker_idx=0;
				idx += _importer.GetMarkers(marker, marker_idx, System.Math.Min(n, len - idx));
				while(sample_idx < idx)
				{
					for(int i=0; i<nMarker; i++)
					{
						// Example: with 2 markers, sample k of a chunk uses bytes 2k and 2k+1; any
						// nonzero byte means the marker is set.
						Markers[i, sample_idx] = (marker[marker_idx * nMarker + i] > 0);
					}
					sample_idx ++;
					marker_idx ++;
				}
			}
		}
		#endregion

		#region WPL File Specific

		public long ReadSamples(out double[] I, out double[] Q, long numSamples)
		{
			I = new double[numSamples];
			Q = new double[numSamples];

			if (!_opened)
				return 0;
			// Reads into fresh arrays from index 0 and returns the count read, or 0 when no file
			// is open.
			return _importer.GetIQData(I, Q, 0, (int)numSamples);
		}
		#endregion

		#region Abstract class overriding - Misc

		public override void Reload()
		{		
			Open();
		}

		public override string ToString()
		{
			return _fileName;
		}

		/// <summary>
		/// The number of markers in this file.
		/// </summary>
		public override int NumberOfMarkers
		{
			get {return (int)_nMarkers;}
			set{}	// not settable
		}

		public override long Length
		{
			get {return _dataLen;}
		}

		public override string Option
		{
			get
			{
				if(_opened)
					return _importer.GetOptionString(20);
				return null;
			}
		}

		public override int OptionRaw
		{
			get
			{
				if(_opened)
					return _importer.GetOptionRaw();
				return -1;
			}
		}
		#endregion
	
		#region ICloneable Members

		public override object Clone()
		{
			// The new reader gets its own importer and unlock. The name is assigned directly,
			// bypassing Open, so the clone opens only on Reload, Peek or ReadAll.
			TallalorWPLFileWaveformReader wav = new TallalorWPLFileWaveformReader();
			wav._fileName = _fileName;
			return wav;
		}
		#endregion

		#region ISerializable Members

		// Constructor for deserialization
		public TallalorWPLFileWaveformReader(SerializationInfo info, StreamingContext context) :
			this() 
		{
			// Chaining to this() creates and unlocks the importer. The file is not opened here.
			_fileName = info.GetString("File Name");
		}
		// Serialization Function
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			// This key must match the one read by the deserialization constructor.
			info.AddValue("File Name", _fileName);
		}
		#endregion


		private string _fileName = "";
		private bool _opened = false;
		private long _nMarkers = 0;
		private long _dataLen = 0;
		private WPLStreamingImporter _importer = null;
	}
}
