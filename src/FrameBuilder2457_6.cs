namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    ///<summary>Class:  FrameBuilder2457_6   </summary>
    ///<remarks>Builds frames of type Frame2457_6</remarks>
    public class FrameBuilder2457_6 : FrameBuilder
    {
        public FrameBuilder2457_6(string barCode, ACData[] carriers, int outw, bool normalize)
            : base(barCode, carriers, outw, normalize)
        {
        }

        ///<Summary> returns the word size of Frame2457_6</Summary>
        public override int GetWordSize()
        {
            return Frame2457_6.WORD_SIZE;
        }

        /// <summary>returns a new FrameBuilder.Frame2457_6</summary>
        public override Frame CreateBasicFrame()
        {
            return new Frame2457_6();
        }

        public override int GetMaxNumIQPairs()
        {
            // Upper bound on IQ pairs per carrier waveform; half the 1228_8 limit.
            return 32000000;
        }
    }
}
