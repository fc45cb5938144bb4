/*
 * Checks TallalorWPLFileWaveformReader with no open file: streaming reads return nothing, while
 * seeking and non-streaming reads throw NotSupportedException. It also checks that the file name
 * survives the serialization constructor, GetObjectData and Clone.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace Agilent.BasebandStudio.N5103.FrameBuilder.Tests
{
	public class TallalorWPLFileWaveformReaderTests
	{
		[Fact]
		public void ClosedReaderReadsNothing()
		{
			TallalorWPLFileWaveformReader reader = new TallalorWPLFileWaveformReader();
			double[] I, Q;
			bool[,] markers;

			Assert.Equal(0, reader.ReadSamples(out I, out Q, 5));
			reader.ReadAll(out I, out Q, out markers);
			// ReadAll on a closed reader still yields one-element arrays, not empty ones.
			Assert.Single(I);
			Assert.Single(Q);
			Assert.Single(markers);
			// These match the importer's null option string and raw option of -1.
			Assert.Null(reader.Option);
			Assert.Equal(-1, reader.OptionRaw);
		}

		[Fact]
		public void NonStreamReadsAreNotSupported()
		{
			TallalorWPLFileWaveformReader reader = new TallalorWPLFileWaveformReader();
			double[] I, Q;
			bool[,] markers;

			Assert.Throws<NotSupportedException>(() => reader.Seek(0, SeekOrigin.Begin));
			Assert.Throws<NotSupportedException>(() => reader.ReadNext(out I, out Q, out markers, 1));
			Assert.Throws<NotSupportedException>(() => reader.ReadToEnd(out I, out Q, out markers));
		}

#pragma warning disable SYSLIB0050, SYSLIB0051
		[Fact]
		public void FileNameCarriesAcrossSerializationAndClone()
		{
			// The "File Name" key, space included, is the one the reader reads and writes.
			SerializationInfo info = new SerializationInfo(typeof(TallalorWPLFileWaveformReader), new FormatterConverter());
			info.AddValue("File Name", "carrier.wfm");
			TallalorWPLFileWaveformReader reader = new TallalorWPLFileWaveformReader(info, new StreamingContext());
			Assert.Equal("carrier.wfm", reader.FileName);
			Assert.Equal("carrier.wfm", ((TallalorWPLFileWaveformReader)reader.Clone()).FileName);

			SerializationInfo written = new SerializationInfo(typeof(TallalorWPLFileWaveformReader), new FormatterConverter());
			reader.GetObjectData(written, new StreamingContext());
			Assert.Equal("carrier.wfm", written.GetString("File Name"));

			// The deserialized reader has its own importer, so reading tries the file.
			double[] I, Q;
			bool[,] markers;
			// The importer's Open refuses every file, so ReadAll throws a plain Exception, the
			// exact type Assert.Throws<Exception> requires.
			Assert.Contains("could not open file", Assert.Throws<Exception>(() => reader.ReadAll(out I, out Q, out markers)).Message);
		}
#pragma warning restore SYSLIB0050, SYSLIB0051
	}
}
