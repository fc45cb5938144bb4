/*
 * Holds one antenna-carrier's frame settings: carrier ID, enable flag, word and bit address, power
 * scaling, alignment and waveform. XmlSerializer persists these settings, while the runtime flags
 * IsPlaying and IsDirty are not persisted. Each checked setter returns early when the value is
 * unchanged and throws while IsPlaying is true. Accepted changes set IsDirty, and changing
 * IsEnabled also raises ACEnabled. ComputeAmpScale asks the assigned waveform for a scale and
 * caches it for GetAmpScale.
 */
using System;
using System.Xml.Serialization;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
	#region AxC Configuration
	/// <summary>
	/// AxC which is serializable.
	/// It can contain WcdmaWaveform.
	/// </summary>
	[Serializable]
	public class ACData
	{ 
		public ACData()
		{
		}
		/// <summary>
		/// Assigns the fields directly, so range checks, the IsPlaying check, IsDirty and the
		/// ACEnabled event are all bypassed.
		/// </summary>
		public ACData(int carrierID, bool isEnabled, WaveformData waveform,
			int wAddress, int bAddress)
			 
		{
			_carrierID		= carrierID;
			_isEnabled		= isEnabled;
			_waveform		= waveform;
			_wAddress		= wAddress;
			_bAddress		= bAddress;
		}

		public void ComputeAmpScale(int outputSampleWidth, bool normalize)
		{
			Console.WriteLine("AxC" + _carrierID);
			// WaveformData here binds to the property, not the type, so the call goes to the
			// assigned waveform's override; with no waveform assigned it throws a
			// NullReferenceException.
			_ampScale = WaveformData.ComputeAmpScale(
				outputSampleWidth, _powerScaling, normalize);
		}

		public double GetAmpScale()
		{
			return _ampScale;
		}

		#region Properties

		[XmlIgnoreAttribute]
		public bool IsPlaying
		{
			set{_isPlaying = value;}
			get{return _isPlaying;}
		}

		[XmlIgnoreAttribute]
		public bool IsDirty
		{
			set {_isDirty = value; }
			get{return _isDirty;}
		}

		[XmlElement("CarrierID")]
		public int CarrierID
		{
			get {return _carrierID;}
			set {_carrierID = value;}
		}

		[XmlElement("IsEnabled")]
		public bool IsEnabled
		{
			set
			{
				// Returning on an equal value means re-setting the same state neither fails during
				// playback nor raises the event.
				if(_isEnabled == value) return;
				if(_isPlaying) 
					throw new ApplicationException("Cannot change enable/disable downlink carrier during Start().  Please call RETest.Stop() first");
				_isEnabled = value;
				IsDirty = true;
				// Raised only after the new value is stored and IsDirty is set, so handlers see
				// the updated state.
				if(_ACEnabledEvent != null)
					_ACEnabledEvent(this, new ACEnabledEventArgs(_carrierID, _isEnabled));
			}
			get 
			{
				return _isEnabled;
			}
		}

		[XmlElement("WAddress")]
		public int WAddress
		{
			set
			{
				if(_wAddress == value) return;
				// Word addresses 1 to 15 fit the 16-word frames, whose GetByteIndex accepts 0 to
				// 15.
				if(value < 1 || value > 15)
					throw new ArgumentOutOfRangeException("Invalid Word address: word address must be in the range of [1,15]");
				if(_isPlaying) 
					throw new ApplicationException("Cannot change downlink AxC word address during Start().  Please call RETest.Stop() first");
				_wAddress = value;
				IsDirty = true;
			}
			get{return _wAddress;}
		}

		[XmlElement("BAddress")]
		public int BAddress
		{
			set
			{
				if(_bAddress == value) return;
				if(value < 0 || value % 2 != 0)	// bAddress cannot be negative; it has to be even
					throw new ArgumentOutOfRangeException("Invalid Bit address: bit address must be an even, non-negative number");
				if(_isPlaying) 
					throw new ApplicationException("Cannot change downlink AxC bit address during Start().  Please call RETest.Stop() first");
				_bAddress = value;
				IsDirty = true;
			}
			get {return _bAddress;}
		}

		[XmlElement("PowerScaling")]
		public double PowerScaling
		{
			set
			{
				// The value is in dB and only zero or attenuation is accepted; for example, -6
				// passes and 3 throws.
				if(value > 0)
					throw new ArgumentOutOfRangeException("Power scale must be a non-positive number");
				
				if(_powerScaling == value) return;
				if(value > 0) 
					throw new ApplicationException("Invalid power scaling value: must be <= 0");
				if(_isPlaying) 
					throw new ApplicationException("Cannot change downlink AxC power scaling during Start().  Please call RETest.Stop() first");
				_powerScaling = value;
				IsDirty = true;
			}
			get {return _powerScaling;}
		}

		[XmlElement("AlignOption")]
		public AlignOption AlignOption
		{
			set
			{
				if(_alignOption == value) return;
				if(_isPlaying) 
					throw new ApplicationException("Cannot change downlink AxC alignment during Start().  Please call RETest.Stop() first");
				_alignOption = value;
				IsDirty = true;
			}
			get {return _alignOption;}
		}

		[XmlElement("WaveformData")]
		public WaveformData WaveformData
		{
			set
			{
				if(_waveform == value) return;
				if(_isPlaying) 
					throw new ApplicationException("Cannot change downlink AxC waveform during Start().  Please call RETest.Stop() first");
				_waveform = value;
				IsDirty = true;
			}
			get {return _waveform;}
		}


		#endregion

		#region Data Members

		/// <summary>
		/// Custom accessors store handlers in the private delegate that the IsEnabled setter
		/// invokes.
		/// </summary>
		public event ACEnabledEventHandler ACEnabled
		{
			add { _ACEnabledEvent += value; }
			remove { _ACEnabledEvent -= value; }
		}

		private ACEnabledEventHandler _ACEnabledEvent = null;

		private int _carrierID = 0;
		private bool _isEnabled = false;

		private WaveformData _waveform = null;
		private int _wAddress = 0;
		private int _bAddress = 0;

		private double _powerScaling = 0;

		private AlignOption _alignOption = AlignOption.TrailingZeros;

		private double _ampScale = 0;
		
		/// <summary>
		/// The IsDirty property setter writes this field; no code here clears it.
		/// </summary>
		private bool _isDirty = false;		// if WAxC is dirty, it needs to be put into the frame builder first before transmission
		private bool _isPlaying = false;
		#endregion
	}

	#endregion

	#region ACEnableEventArgs

	/// <summary>
	/// For reporting the status as downlink waxc are enabled and disabled
	/// </summary>
	public class ACEnabledEventArgs : EventArgs 
	{
		private int _id;
		private bool _enabled;

		/// <summary>
		/// Captures the carrier ID and its new enable state at the moment IsEnabled changes.
		/// </summary>
		public ACEnabledEventArgs(int acID, bool enabled)
		{
			_id = acID;
			_enabled = enabled;
		}

		public int WhichAC()
		{
			return _id;
		}
		public bool IsEnabled()
		{
			return _enabled;
		}
	}

	#endregion
}
