namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    ///<summary>Class:  FrameBuilder1228_8   </summary>
    ///<remarks>Builds frames of type Frame1228_8</remarks>
    public class FrameBuilder1228_8 : FrameBuilder
    {
        public FrameBuilder1228_8(string barCode, ACData[] carriers, int outw, bool normalize)
            : base(barCode, carriers, outw, normalize)
        {
        }

        ///<Summary> returns the word size of Frame1228_8</Summary>
        public override int GetWordSize()
        {
            return Frame1228_8.WORD_SIZE;
        }

        /// <summary>returns a new FrameBuilder.Frame1228_8</summary>
        public override Frame CreateBasicFrame()
        {
            return new Frame1228_8();
        }

        public override int GetMaxNumIQPairs()
        {
            // Upper bound on IQ pairs per carrier waveform for this frame type.
            return 64000000;
        }
    }
}
