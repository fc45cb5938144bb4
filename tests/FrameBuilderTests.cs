/*
 * Builds frames from temporary .bin files and reads samples back bit by bit to check where each
 * carrier lands and how many frames and bytes each rate yields. It also checks how width, power
 * scaling and normalization shape a sample. A further check is that enabled carriers without a
 * readable file are refused. FrameTests reuses the Read helper.
 */
using System;
using System.IO;
using Xunit;

namespace Agilent.BasebandStudio.N5103.FrameBuilder.Tests
{
	public class FrameBuilderTests
	{
		/// <summary>
		/// Writes a .bin file of count samples: little-endian 16-bit I, then Q.
		/// </summary>
		public static string WriteBin(int count, Func<int, short> i, Func<int, short> q)
		{
			// A fresh GUID name keeps tests apart; the files are left in the temp folder.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
			using(BinaryWriter writer = new BinaryWriter(File.Create(path)))
			{
				for(int n = 0; n < count; n++)
				{
					writer.Write(i(n));
					writer.Write(q(n));
				}
			}
			return path;
		}

		public static ACData[] Carriers(params ACData[] enabled)
		{
			ACData[] carriers = new ACData[FrameBuilder.MAX_NUM_CARRIERS];
			for(int i = 0; i < carriers.Length; i++)
				carriers[i] = new ACData(i, false, null, 1, 0);
			foreach(ACData ac in enabled)
				carriers[ac.CarrierID] = ac;
			return carriers;
		}

		/// <summary>
		/// Reads back the I (or Q) value of width bits written at (word, bit) of a basic frame,
		/// sign-extended.
		/// </summary>
		internal static int Read(byte[] umts, int basic, int wordSize, int word, int bit, int width, bool q)
		{
			int value = 0;
			for(int k = 0; k < width; k++)
			{
				int pos = basic * 16 * wordSize + word * wordSize + bit + 2 * k + (q ? 1 : 0);
				value |= ((umts[pos / 8] >> (pos % 8)) & 1) << k;
			}
			// Shifting up and then back down arithmetically sign-extends the width-bit value.
			return (value << (32 - width)) >> (32 - width);
		}

		[Fact]
		public void BuildsInterleavedFramesFromBinCarriers()
		{
			string longFile = WriteBin(40000, n => (short)(n % 2000), n => (short)-(n % 2000));
			string shortFile = WriteBin(10, n => (short)(-1000 * n), n => (short)(n + 7));
			FrameBuilder builder = new FrameBuilder1228_8("ID", Carriers(
				new ACData(0, true, new BinWaveform(longFile), 1, 0),
				new ACData(5, true, new BinWaveform(shortFile), 3, 0)), 16, false);

			// A frame holds 38400 basic frames (1228800 bytes × 8 / 256 bits), each with one
			// sample per carrier, so the 40000-sample file needs two frames.
			Assert.Equal(2, builder.NumUmtsFrames());
			byte[] first = builder.GetNextUmtsFrame();
			Assert.Equal(1228800, first.Length);
			Assert.Equal(-3000, Read(first, 3, 16, 3, 0, 16, false));
			Assert.Equal(10, Read(first, 3, 16, 3, 0, 16, true));
			// The 10-sample file has no sample 10, so that basic frame is zero rather than a
			// repeat of the file.
			Assert.Equal(0, Read(first, 10, 16, 3, 0, 16, false) | Read(first, 10, 16, 3, 0, 16, true));

			byte[] second = builder.GetNextUmtsFrame();
			Assert.Equal(1228800, second.Length);
			// The second frame carries sample 38405, and 38405 % 2000 = 405.
			Assert.Equal(405, Read(second, 5, 16, 1, 0, 16, false));
			Assert.Equal(-405, Read(second, 5, 16, 1, 0, 16, true));
			Assert.False(builder.HasMoreUmtsFrames());
			Assert.Throws<ApplicationException>(() => builder.GetNextUmtsFrame());
			builder.CloseAllFiles();
		}

		[Fact]
		public void OtherRatesBuildFramesOfTheirSize()
		{
			string file = WriteBin(3, n => (short)(-100 * n), n => (short)(50 * n));

			byte[] frame614 = new FrameBuilder614_4("ID", Carriers(
				new ACData(0, true, new BinWaveform(file), 2, 0)), 16, false).GetNextUmtsFrame();
			Assert.Equal(614400, frame614.Length);
			// 614400 × 8 / 128 also gives 38400 basic frames; with 8-bit words the interleaved
			// 16-bit sample spans words 2 to 5.
			Assert.Equal(-200, Read(frame614, 2, 8, 2, 0, 16, false));

			byte[] frame2457 = new FrameBuilder2457_6("ID", Carriers(
				new ACData(0, true, new BinWaveform(file), 2, 4)), 16, false).GetNextUmtsFrame();
			Assert.Equal(2457600, frame2457.Length);
			// The B address of 4 moves the field to bit 4 of the 32-bit word.
			Assert.Equal(100, Read(frame2457, 2, 32, 2, 4, 16, true));
		}

		[Fact]
		public void EnabledCarrierWithoutUsableWaveformIsRefused()
		{
			Exception none = Assert.Throws<ApplicationException>(() => new FrameBuilder1228_8("ID",
				Carriers(new ACData(2, true, null, 1, 0)), 16, false));
			Assert.Contains("AxC2", none.Message);

			string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
			Exception notFound = Assert.Throws<ApplicationException>(() => new FrameBuilder1228_8("ID",
				Carriers(new ACData(4, true, new BinWaveform(missing), 1, 0)), 16, false));
			Assert.Contains("AxC4", notFound.Message);
			Assert.Contains("cannot find file", notFound.Message);
		}

		[Fact]
		public void OutputWidthAndPowerScalingShapeTheSample()
		{
			string file = WriteBin(1, n => 0x1234, n => -1000);

			byte[] narrow = new FrameBuilder1228_8("ID", Carriers(
				new ACData(0, true, new BinWaveform(file), 1, 0)), 12, false).GetNextUmtsFrame();
			// Only the top 12 bits of 0x1234 remain, giving 0x123.
			Assert.Equal(0x123, Read(narrow, 0, 16, 1, 0, 12, false));

			ACData scaled = new ACData(0, true, new BinWaveform(file), 1, 0);
			scaled.PowerScaling = -6;
			byte[] halved = new FrameBuilder1228_8("ID", Carriers(scaled), 16, false).GetNextUmtsFrame();
			// -6 dB scales the amplitude by about 0.501, so -1000 becomes about -501.
			Assert.InRange(Read(halved, 0, 16, 1, 0, 16, true), -502, -498);
		}

		[Fact]
		public void NormalizedCarrierReachesFullScale()
		{
			string file = WriteBin(3, n => (short)(500 * n), n => (short)-n);

			ACData full = new ACData(0, true, new BinWaveform(file), 1, 0);
			byte[] frame = new FrameBuilder1228_8("ID", Carriers(full), 16, true).GetNextUmtsFrame();
			Assert.InRange(Read(frame, 2, 16, 1, 0, 16, false), 32766, 32767);

			ACData scaled = new ACData(0, true, new BinWaveform(file), 1, 0);
			scaled.PowerScaling = -6;
			frame = new FrameBuilder1228_8("ID", Carriers(scaled), 16, true).GetNextUmtsFrame();
			int limit = scaled.WaveformData.GetPosAmpLimit();
			// With -6 dB the peak lands at the waveform's GetPosAmpLimit value instead of full
			// scale.
			Assert.InRange(Read(frame, 2, 16, 1, 0, 16, false), limit - 1, limit + 1);
		}

		[Fact]
		public void WcdmaCarrierStopsAtTheLockedImporter()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wfm");
			File.WriteAllBytes(file, new byte[16]);

			// Assert.Throws<Exception> needs the exact type, so the importer's refusal surfaces as
			// a plain Exception.
			Exception e = Assert.Throws<Exception>(() => new FrameBuilder1228_8("ID",
				Carriers(new ACData(1, true, new WcdmaWaveform(file), 1, 0)), 16, false));
			Assert.Contains("could not open file", e.Message);
		}
	}
}
