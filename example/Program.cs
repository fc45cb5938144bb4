/*
 * Turns the command line into a carrier array, picks the frame builder for the requested rate and
 * copies every UMTS frame it yields into the output file. It then prints the frame count, the
 * licence check result and any unrecognized-waveform message. Exit code 2 means bad arguments, 1
 * any thrown error and 0 success.
 */
using System;
using System.IO;

namespace Agilent.BasebandStudio.N5103.FrameBuilder.Example
{
	/// <summary>
	/// Builds the UMTS frames of up to MAX_NUM_CARRIERS waveform files at one rate and writes
	/// them, one after another, to an output file.
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			// Arguments after the first three come in triples, so 9 arguments give (9 - 3) / 3 = 2
			// waveforms; the check needs at least one whole triple and no more than
			// MAX_NUM_CARRIERS.
			int numWaveforms = (args.Length - 3) / 3;
			if(args.Length < 6 || (args.Length - 3) % 3 != 0 || numWaveforms > FrameBuilder.MAX_NUM_CARRIERS)
			{
				Console.WriteLine("usage: BARCODE RATE OUTPUT WAVEFORM W B [WAVEFORM W B ...]");
				return 2;
			}
			try
			{
				// Every slot holds a disabled carrier with no waveform and its index as ID; only
				// the first numWaveforms slots are filled and enabled below.
				ACData[] carriers = new ACData[FrameBuilder.MAX_NUM_CARRIERS];
				for(int i = 0; i < carriers.Length; i++)
					carriers[i] = new ACData(i, false, null, 1, 0);
				for(int i = 0; i < numWaveforms; i++)
				{
					string file = args[3 + 3 * i];
					// The match is case-sensitive, so "x.BIN" is read as a WcdmaWaveform.
					if(file.EndsWith(".bin"))
						carriers[i].WaveformData = new BinWaveform(file);
					else
						carriers[i].WaveformData = new WcdmaWaveform(file);
					carriers[i].WAddress = int.Parse(args[4 + 3 * i]);
					carriers[i].BAddress = int.Parse(args[5 + 3 * i]);
					carriers[i].IsEnabled = true;
				}

				FrameBuilder builder;
				switch(args[1])
				{
					case "614.4":
						// 16 is the output sample width and false leaves normalization off, as the
						// builder tests that vary these arguments show.
						builder = new FrameBuilder614_4(args[0], carriers, 16, false);
						break;
					case "1228.8":
						builder = new FrameBuilder1228_8(args[0], carriers, 16, false);
						break;
					case "2457.6":
						builder = new FrameBuilder2457_6(args[0], carriers, 16, false);
						break;
					default:
						throw new ArgumentException("RATE must be 614.4, 1228.8 or 2457.6, not " + args[1]);
				}

				int numWritten = 0;
				using(FileStream output = File.Create(args[2]))
				{
					while(builder.HasMoreUmtsFrames())
					{
						byte[] frame = builder.GetNextUmtsFrame();
						output.Write(frame, 0, frame.Length);
						numWritten++;
					}
				}
				builder.CloseAllFiles();

				Console.WriteLine("UMTS frames written: " + numWritten);
				Console.WriteLine("License check passed: " + builder.PassLicenseCheck());
				if(builder.HasUnrecognizedWaveform())
					Console.Write(builder.UnrecognizedWaveformMessage());
				return 0;
			}
			catch(Exception e)
			{
				Console.WriteLine("error: " + e.Message.Replace("\n", " "));
				return 1;
			}
		}
	}
}
