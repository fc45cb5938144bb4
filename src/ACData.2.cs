using System.Xml.Serialization;


namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    /// <summary>
    /// Chooses which side of a word is padded with zeros when a sample is narrower than the output
    /// width.
    /// </summary>
    public enum AlignOption { TrailingZeros = 0, LeadingZeros = 1 }
    /// <summary>
    /// Event handler for event announcing AxCs becoming selected or unselected
    /// </summary>
    public delegate void ACEnabledEventHandler(object sender, ACEnabledEventArgs e);

}
