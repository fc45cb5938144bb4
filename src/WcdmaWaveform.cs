/*
 * Streams the IQ samples of a WCDMA waveform file through a reader in blocks of at most 38400
 * samples and supplies the amplitude limits for its output. Init opens the file, records its
 * length and preloads the first block. GetNextSample hands out buffered samples and refills the
 * buffer when it is used up. HasMoreSamples compares the samples read with the total and closes
 * the reader at the end. The limits stay 0 until ComputeAmpScale runs, so it must be called before
 * samples are checked.
 */
using System;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    [Serializable]
    public class WcdmaWaveform : WaveformData
    {
        public const int NUM_BASIC_IN_UMTS = 38400;

        public WcdmaWaveform() : base() { }

        ///<param name="filename">name of the waveform file to be read</param>
        public WcdmaWaveform(string filename)
            : base(filename)
        {
        }


        private TallalorWPLFileWaveformReader _reader = null;

        /// <summary>
        /// Stays -1 until Init reads the file length.
        /// </summary>
        private long _totalNumSamples = -1;
        private int _numSamplesRead = 0;
        private double[] _idata = null;
        private double[] _qdata = null;
        /// <summary>
        /// The count that ReadSamples actually returned for the current block, which may be fewer
        /// than requested. _curPtr indexes into that block.
        /// </summary>
        private int _numValidSamples = 0;
        private int _curPtr = 0;

        private int _posLimit = 0;
        private int _negLimit = 0;
        ///<summary>computes the amplitude scale</summary>
        public override double ComputeAmpScale(int outputSampleWidth, double powerScaling, bool normalize)
        {
            // compute the limits
            int maxlimit = (int)System.Math.Pow(2, outputSampleWidth - 1);

            _posLimit = maxlimit - 1;
            _negLimit = -maxlimit;
            // consider the power scaling
            double multiplier = System.Math.Pow(10, System.Math.Abs(powerScaling) / 20); // both increase/decrease power increases the multiplier

            _posLimit = (int)(_posLimit / multiplier);
            _negLimit = (int)(_negLimit / multiplier);
            // Returns the narrowed positive limit as the result.
            return _posLimit;
        }

        public override int GetPosAmpLimit()
        {
            return _posLimit;
        }
        public override int GetNegAmpLimit()
        {
            return _negLimit;
        }

        /// <summary>
        /// open and initialize file a given file
        /// </summary>
        public override void Init()
        {
            // The first call creates the reader and sets its file name. Later calls reuse the
            // existing reader and call Open on it.
            if (_reader == null)
            {
                _reader = new TallalorWPLFileWaveformReader();
                _reader.FileName = FileName;
            }
            else
            {
                _reader.Open();
            }

            _totalNumSamples = _reader.Length;
            _numSamplesRead = 0;
            _curPtr = 0;

            // A file with no samples leaves the buffers unset. HasMoreSamples then returns false,
            // because 0 < 0 is false.
            if (0 >= _totalNumSamples)
            {
                return;
            }
            long numSamples = System.Math.Min(_totalNumSamples, NUM_BASIC_IN_UMTS);
            _idata = new double[numSamples];
            _qdata = new double[numSamples];
            // ReadSamples hands back its own arrays through the out parameters, replacing the ones
            // just allocated.
            _numValidSamples = (int)_reader.ReadSamples(out _idata, out _qdata, numSamples);
        }

        /// <summary>
        /// Gets the Total Number sampes of the file
        /// </summary>
        public override long TotalNumSamples()
        {
            return _totalNumSamples;
        }

        /// <summary>Reads the next sample</summary>
        public override void GetNextSample(out double idata, out double qdata)
        {
            // Past the end, both outputs are double.MaxValue. FrameBuilder calls HasMoreSamples
            // first, so it never receives them.
            if (!HasMoreSamples())
            {
                idata = double.MaxValue;
                qdata = double.MaxValue;
                return;
            }
            // Refills once the block is consumed. For 50000 samples, the first block holds 38400,
            // and the refill at sample 38400 reads the remaining 11600.
            if (_curPtr == _numValidSamples)
            {
                if (_totalNumSamples > _numSamplesRead)
                {
                    long remainingSamples = _totalNumSamples - _numSamplesRead;
                    long numToRead = System.Math.Min(remainingSamples, NUM_BASIC_IN_UMTS);
                    _numValidSamples = (int)_reader.ReadSamples(out _idata, out _qdata, numToRead);
                    _curPtr = 0;
                }
                else
                {
                    throw new System.ApplicationException("No more samples to read");
                }
            }
            idata = _idata[_curPtr];
            qdata = _qdata[_curPtr];
            _curPtr++;
            _numSamplesRead++;
        }

        /// <summary>
        /// checks if there is more samples to read
        /// </summary>
        public override bool HasMoreSamples()
        {
            if (_numSamplesRead < _totalNumSamples)
            {
                return true;
            }
            else
            {
                // The reader is closed as soon as the end is reached. Init reopens it through
                // Open.
                _reader.Close();
                return false;
            }
        }

        public override void CloseFile()
        {
            // The check covers a call made before Init has created the reader.
            if (_reader != null)
                _reader.Close();
        }

    } // class WcdmaWaveform
}
