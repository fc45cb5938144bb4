/*
 * Turns the IQ samples of up to MAX_NUM_CARRIERS carriers into byte frames, one UMTS frame per
 * call. The constructor checks each enabled carrier, computes its amplitude scale and runs the
 * license check for WCDMA waveforms. It then opens every waveform through MaximumNumSamples and
 * sizes the job as the longest waveform divided into 38400-sample UMTS frames. Callers loop on
 * HasMoreUmtsFrames and GetNextUmtsFrame. Each UMTS frame is 38400 basic frames grouped into 150
 * hyperframes of 256, and each basic frame takes one sample from every enabled carrier that still
 * has samples. Subclasses supply the frame type, the word size and the per-carrier sample limit.
 */
using System;
using System.IO;
using Agilent.BasebandStudio.Licensing;
using System.ComponentModel;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    ///<summary>Class: FrameBuilder</summary>
    public abstract class FrameBuilder
    {
        /// <summary>
        /// 150 hyperframes of 256 basic frames each give 38400 basic frames per
        /// UMTS frame.
        /// </summary>
        public const int NUM_HYPER_IN_UMTS = 150;
        public const int NUM_BASIC_IN_HYPER = 256;
        public const int NUM_BASIC_IN_UMTS = 38400;
        /// <summary>
        /// A WCDMA waveform whose file option equals this string triggers the license check. Any
        /// other option is recorded as an unrecognized waveform instead.
        /// </summary>
        public const string WCDMA_OPTION = "WT1401";

        /// <summary>
        /// Per-carrier limit on sample count. MaximumNumSamples closes all files and throws when an
        /// enabled waveform holds more samples than this.
        /// </summary>
        public abstract int GetMaxNumIQPairs();

        ///<summary>  Creates a frame appropriate for the chosen bit width
        ///</summary>
        public abstract Frame CreateBasicFrame();

        ///<summary> output will be imported directly into the flash of the board,
        ///   thus it is in the byte format.
        ///</summary>
        public abstract int GetWordSize();


        /// <summary>
        /// class for checking the N5120AOption121 licensing
        /// </summary>
        [LicenseProvider(typeof(N5101ALicenseProvider))]
        [Agilent.BasebandStudio.Licensing.LicensedFeature("N5120A-121", "1.0")]
        public class N5120AOption121
        {
            public N5120AOption121()
            {
            }
        }

        /// <summary>
        /// The constructor does not set this, so it stays 16 unless a subclass changes it. It
        /// drives the bit shift and the WriteData call for non-WCDMA waveforms.
        /// </summary>
        protected int _inputSampleWidth = 16;
        protected int _outputSampleWidth = 16;
        protected bool _normalization = false;
        /// <summary>
        /// Every loop indexes this array from 0 to MAX_NUM_CARRIERS - 1, so it must hold at least
        /// that many non-null entries.
        /// </summary>
        protected ACData[] _carriers = null;

        /// <summary>
        /// Holds the sample count of the longest enabled waveform, which sets how many UMTS frames
        /// are built.
        /// </summary>
        private long _maxNumSamples = 0;
        private int _numUmtsFrames = 0;
        /// <summary>
        /// Counts basic frames built so far. It is used only as the sample index in the
        /// limit-exceeded message.
        /// </summary>
        private int _sampleCount = 0;
        private int _numUmtsFramesSent = 0;
        #region lisensing
        /// <summary>
        /// Starts true, so it stays true when no enabled WCDMA waveform carries the licensed option
        /// and CheckLicense never runs.
        /// </summary>
        private bool _passLicensing = true;
        /// <summary>
        /// /Pass lisening check or not
        /// </summary>
        public bool PassLicenseCheck()
        {
            return this._passLicensing;
        }
        /// <summary>
        /// Lisense Check
        /// </summary>
        private bool CheckLicense(string barCode)
        {
            // A null barcode raises ApplicationException, which the LicenseException handler does
            // not catch, so it propagates out of the constructor. A failed validation and a
            // LicenseException both give false.
            try
            {
                if (barCode == null)
                {
                    throw new System.ApplicationException("Invalid N5101A ID:" + barCode);
                }
                // The barcode is passed to the provider through a static property before IsValid
                // is asked about N5120AOption121.
                N5101ALicenseProvider.Barcode = barCode;
                if (LicenseManager.IsValid(typeof(N5120AOption121)))
                {
                    _passLicensing = true;
                }
                else
                {
                    _passLicensing = false;
                }
            }
            catch (LicenseException)
            {
                _passLicensing = false;
            }
            return this._passLicensing;
        }

        /// <summary>
        /// Accumulates one line per enabled WCDMA carrier whose file option does not match. It
        /// stays empty when all match, which is what HasUnrecognizedWaveform tests.
        /// </summary>
        private string _unrecognizedWaveform = string.Empty;
        public string UnrecognizedWaveformMessage() { return _unrecognizedWaveform; }
        public bool HasUnrecognizedWaveform()
        {
            if (_unrecognizedWaveform == string.Empty)
                return false;
            else return true;
        }
        #endregion

        public FrameBuilder(string barCode, ACData[] carriers, int outputSampleWidth, bool normalize)
        {
            _carriers = carriers;
            _outputSampleWidth = outputSampleWidth;
            _normalization = normalize;
            // Makes CheckLicense run at most once, even when several carriers carry the licensed
            // option.
            bool passCheck = false;
            for (int i = 0; i < MAX_NUM_CARRIERS; i++)
            {
                if (_carriers[i].IsEnabled)
                {
                    if (_carriers[i].WaveformData == null)
                    {
                        throw new ApplicationException("AxC" + i + ": no waveform specified");
                    }
                    if (!File.Exists(_carriers[i].WaveformData.FileName))
                    {
                        throw new ApplicationException("AxC" + i + ": cannot find file " + _carriers[i].WaveformData.FileName);
                    }

                    // The scale is computed here, before any sample is read, because
                    // GetOneBasicFrame multiplies every sample by GetAmpScale.
                    _carriers[i].ComputeAmpScale(_outputSampleWidth, normalize);

                    //Check the license of waveform is WT1401
                    if (_carriers[i].WaveformData is WcdmaWaveform)
                    {
                        // A separate reader is opened only to read the file's option and is closed
                        // at the end of this block. The carrier's own reader is opened later by
                        // Init inside MaximumNumSamples.
                        TallalorWPLFileWaveformReader wfmReader = new TallalorWPLFileWaveformReader();
                        wfmReader.FileName = _carriers[i].WaveformData.FileName;
                        string waveformOption = wfmReader.Option;
                        if (waveformOption == WCDMA_OPTION)
                        {
                            if (!passCheck)
                            {
                                _passLicensing = CheckLicense(barCode);
                                passCheck = true;
                            }
                        }
                        else
                        {
                            // Unrecognized options do not stop construction. The message is
                            // collected for the caller to query.
                            _unrecognizedWaveform = _unrecognizedWaveform + "AxC" + i + " waveform is unrecognized.\n";
                        }

                        wfmReader.Close();
                    }
                }
            }
            _maxNumSamples = MaximumNumSamples();
            // Rounds up, so a partial last frame still counts. For example, 100000 samples gives
            // 100000 / 38400 = 2.6, which rounds up to 3 frames. With no enabled carrier the
            // result is 0, and HasMoreUmtsFrames is false from the start.
            _numUmtsFrames = (int)Math.Ceiling((double)_maxNumSamples / NUM_BASIC_IN_UMTS);
        }


        /// <summary>
        /// Closes the waveform of each enabled carrier that has one. MaximumNumSamples also calls
        /// it before throwing on an oversized waveform.
        /// </summary>
        public void CloseAllFiles()
        {
            for (int i = 0; i < MAX_NUM_CARRIERS; i++)
            {
                if (_carriers[i].IsEnabled)
                {
                    if (_carriers[i].WaveformData != null)
                    {
                        _carriers[i].WaveformData.CloseFile();
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether there are more frames to be built for this file
        /// </summary>
        ///<returns>true if more frames available, false if not</returns>
        public bool HasMoreUmtsFrames()
        {
            if (_numUmtsFramesSent < _numUmtsFrames)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  access method to returns the next UMTS frame to send to the downloader
        /// </summary>
        public byte[] GetNextUmtsFrame()
        {
            // The sent counter is increased only after a frame is built. If building throws, for
            // example on an out-of-limit sample, the count is unchanged.
            if (!HasMoreUmtsFrames())
            {
                throw new System.ApplicationException("No more UMTS frames.  Access failed.");
            }
            byte[] nextUmtsFrame = BuildNextUmtsFrame();
            _numUmtsFramesSent++;

            return nextUmtsFrame;
        }

        /// <summary>
        ///  builds the next valid UMTS frame from the waveform samples stored in the carriers
        /// </summary>
        private byte[] BuildNextUmtsFrame()
        {
            // One slot per hyperframe. Each slot receives the concatenated bytes of 256 basic
            // frames.
            byte[][] basicFrameArray = new byte[NUM_HYPER_IN_UMTS][];
            int frameCount = 0;

            int sizeOfBasicsInHyper = 0;
            int numBasicsInHyper = 0;
            // Reused for every hyperframe. Entries are nulled after copying so finished frames are
            // not kept alive.
            Frame[] basicFrames = new Frame[NUM_BASIC_IN_HYPER];

            int framesRemaining = _numUmtsFrames - _numUmtsFramesSent;
            if (framesRemaining == 0)
            {
                throw new System.ApplicationException("No more UMTS frames to be built");
            }

            // Runs 38400 times, flushing every 256 frames, so exactly 150 hyperframes fill
            // basicFrameArray. Frames are still built after a carrier runs out, but no sample is
            // written for it. With 100000 samples, the third UMTS frame gets 23200 samples from
            // that carrier and 15200 frames without them.
            for (int i = 0; i < NUM_BASIC_IN_UMTS; i++)
            {
                Frame oneFrame = GetOneBasicFrame();
                // Byte lengths are summed as frames arrive, so the flush can allocate the
                // hyperframe at its exact size.
                sizeOfBasicsInHyper += oneFrame.GetData().Length;
                basicFrames[numBasicsInHyper++] = oneFrame;

                if (numBasicsInHyper == NUM_BASIC_IN_HYPER)
                {
                    byte[] newFrame = new byte[sizeOfBasicsInHyper];
                    int offset = 0;
                    for (int j = 0; j < basicFrames.Length; j++)
                    {
                        byte[] basicFrameData = basicFrames[j].GetData();
                        System.Array.Copy(basicFrameData, 0, newFrame, offset, basicFrameData.Length);
                        offset += basicFrameData.Length;
                        basicFrames[j] = null;
                    }
                    basicFrameArray[frameCount++] = newFrame;
                    numBasicsInHyper = 0;
                    sizeOfBasicsInHyper = 0;
                }
            }

            // stitch the hyperframes together
            frameCount = 0;
            // The output is sized as 150 times the first hyperframe's length. The hyperframes are
            // then copied in order, each at the running offset.
            int totalLength = NUM_HYPER_IN_UMTS * basicFrameArray[0].Length;
            byte[] oneUmtsFrame = new byte[totalLength];
            int offset2 = 0;
            for (int i = 0; i < NUM_HYPER_IN_UMTS; i++)
            {
                byte[] hyperFrame = basicFrameArray[frameCount++];
                System.Array.Copy(hyperFrame, 0, oneUmtsFrame, offset2, hyperFrame.Length);
                offset2 += hyperFrame.Length;
            }

            return oneUmtsFrame;
        }

        public int NumUmtsFrames()
        {
            return _numUmtsFrames;
        }

        /// <summary>
        /// Calls Init on each enabled waveform, which opens the file and preloads samples, and
        /// returns the largest sample count. For example, carriers of 50000 and 80000 samples give
        /// 80000.
        /// </summary>
        private long MaximumNumSamples()
        {
            long maxNumSamples = 0;
            for (int i = 0; i < MAX_NUM_CARRIERS; i++)
            {
                ACData ac = _carriers[i];
                if (ac.IsEnabled)
                {
                    Console.WriteLine("AxC#" + ac.CarrierID + " enabled, W=" + ac.WAddress + ", B=" + ac.BAddress);

                    if (ac.WaveformData == null)
                    {
                        Console.WriteLine("AxC " + ac.CarrierID + " is enabled, but there is no waveform file");
                        continue;
                    }
                    ac.WaveformData.Init();

                    long totalSamples = ac.WaveformData.TotalNumSamples();

                    // Comes from the subclass; FrameBuilder2457_6, for example, returns 32000000.
                    int maxSamples = GetMaxNumIQPairs();

                    if (totalSamples > maxSamples)
                    {
                        CloseAllFiles();
                        throw new ApplicationException("AxC" + ac.CarrierID + " waveform size exceeds limit." +
                            " Number of samples in waveform=" + totalSamples + ", limit=" + maxSamples);
                    }

                    Console.WriteLine("     Number of samples = " + totalSamples);
                    if (totalSamples > maxNumSamples)
                    {
                        maxNumSamples = totalSamples;
                    }
                }
            }
            return maxNumSamples;
        }

        /// <summary>
        ///  Builds a single basic frame.
        /// </summary>
        ///<returns> a new Frame builder containing one frame of data scaled appropriately to the enabled AxC data </returns>
        private Frame GetOneBasicFrame()
        {
            // Creates one empty frame of the subclass type and writes at most one sample from each
            // enabled carrier into it, at that carrier's W and B addresses.
            Frame frame = CreateBasicFrame();
            for (int i = 0; i < MAX_NUM_CARRIERS; i++)
            {
                ACData ac = _carriers[i];
                if (ac.IsEnabled)
                {
                    double idata = 0, qdata = 0;
                    // A carrier whose samples are exhausted is skipped, which leaves its slot
                    // unwritten in this frame.
                    if (ac.WaveformData.HasMoreSamples())
                    {
                        ac.WaveformData.GetNextSample(out idata, out qdata);
                        double i1 = idata;
                        double q1 = qdata;


                        // WCDMA samples, and all samples when normalization is on, are only
                        // multiplied by the scale. Other samples are first shifted to the output
                        // width.
                        if (ac.WaveformData is WcdmaWaveform)
                        {
                            //scaling the amp
                            idata *= ac.GetAmpScale();
                            qdata *= ac.GetAmpScale();
                        }
                        else if (_normalization)
                        {
                            //scaling the amp
                            idata *= ac.GetAmpScale();
                            qdata *= ac.GetAmpScale();
                        }
                        else
                        {
                            //				 width amplification algorithm:
                            // Only the most significant  _outputSampleWidth bits in the samples have significance.
                            // shift the waveform the difference between the input and output bit widths, then amplitude scale
                            if (_outputSampleWidth < _inputSampleWidth)
                            {
                                // For example, 16-bit input into 12-bit output shifts right by
                                // 4, keeping the top 12 bits.
                                int xoffset = _inputSampleWidth - _outputSampleWidth;
                                // Convert.ToInt16 rounds to the nearest integer and throws
                                // OverflowException outside -32768..32767. The shift is
                                // arithmetic, so with an offset of 4, 1000 becomes 62 and -1000
                                // becomes -63.
                                idata = Convert.ToInt16(idata) >> xoffset;
                                qdata = Convert.ToInt16(qdata) >> xoffset;
                            }

                            //scaling the amp
                            idata *= ac.GetAmpScale();
                            qdata *= ac.GetAmpScale();
                        }
                        // The cast truncates toward zero, so 10.7 becomes 10 and -10.7 becomes
                        // -10, before the limit check.
                        int idata2 = (int)idata;
                        int qdata2 = (int)qdata;

                        int posLimit = ac.WaveformData.GetPosAmpLimit();
                        int negLimit = ac.WaveformData.GetNegAmpLimit();
                        // The limits come from the waveform, for example [-32768, 32767] for a
                        // 16-bit WCDMA output at 0 dB. A sample outside them aborts the whole
                        // frame with both the raw and the scaled values in the message.
                        if (((idata2 < 0 && idata2 < negLimit) || (idata2 > 0 && idata2 > posLimit)) ||
                            ((qdata2 < 0 && qdata2 < negLimit) || (qdata2 > 0 && qdata2 > posLimit)))
                        {
                            string message;
                            message = "Output sample width=" + _outputSampleWidth + ", power scaling=" + ac.PowerScaling + "db, amplitude limit=[" + negLimit + "," + posLimit + "]\n";
                            message = message + "sample value exceeds limit! sample #" + _sampleCount + " = (" + i1 + "," + q1 + "), after scaling = (" + idata2 + "," + qdata2 + ")";
                            throw new System.ApplicationException(message);
                        }

                        if (ac.WaveformData is WcdmaWaveform)
                        {
                            // WCDMA samples are written with only the output width. Other samples
                            // also pass the input width and the carrier's AlignOption.
                            frame.WriteData(idata2, qdata2, ac.WAddress, ac.BAddress, _outputSampleWidth);
                        }
                        else
                        {
                            frame.WriteData(idata2, qdata2, ac.WAddress, ac.BAddress, _inputSampleWidth, _outputSampleWidth, ac.AlignOption);
                        }
                    }
                }
            }
            // Incremented once per basic frame, even when no carrier supplied a sample.
            _sampleCount++;
            return frame;
        }

        /// <summary>
        /// Static and not const. Every carrier loop uses it as its bound.
        /// </summary>
        public static int MAX_NUM_CARRIERS = 24;
    }
}
