namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    ///<summary>Class:  FrameBuilder614_4   </summary>
    ///<remarks>Builds frames of type Frame614_4</remarks>
    public class FrameBuilder614_4 : FrameBuilder
    {
        public FrameBuilder614_4(string barCode, ACData[] carriers, int outw, bool normalize)
            : base(barCode, carriers, outw, normalize)
        {
        }

        ///<Summary> returns the word size of Frame614_4</Summary>
        public override int GetWordSize()
        {
            return Frame614_4.WORD_SIZE;
        }

        /// <summary>returns a new FrameBuilder.Frame614_4</summary>
        public override Frame CreateBasicFrame()
        {
            return new Frame614_4();
        }

        public override int GetMaxNumIQPairs()
        {
            // Upper bound on IQ pairs per carrier waveform; twice the 1228_8 limit.
            return 128000000;
        }
    }
}
