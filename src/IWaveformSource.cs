/*
 * Describes a readable source of IQ samples and marker flags. It has seek and position control, an
 * optional peek, and reads by length, to the end or in full, plus an optional stream mode.
 */
using System.IO;

namespace Agilent.BasebandStudio.N5103.FrameBuilder
{
    public interface IWaveformSource
    {
        bool IsSupportStreamMode { get;}
        bool StreamModeEnabled { get;set;}
        void Seek(int offset, SeekOrigin origin);
        bool CanPeek { get;}
        long Position { get;}

        void Peek(out double[] I, out double[] Q, out bool[,] Markers, int length);
        void ReadNext(out double[] I, out double[] Q, out bool[,] Markers, int length);
        void ReadToEnd(out double[] I, out double[] Q, out bool[,] Markers);
        void ReadAll(out double[] I, out double[] Q, out bool[,] Markers);
        int NumberOfMarkers { get;set;}
        long Length { get;}
    }
}
