/*
 * Exercises ACData's validation and events: out-of-range addresses and positive power scaling are
 * refused, ACEnabled fires only when IsEnabled actually changes, every setter throws while
 * IsPlaying is set, and an array of carriers survives an XML round trip.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace Agilent.BasebandStudio.N5103.FrameBuilder.Tests
{
	public class ACDataTests
	{
		[Fact]
		public void InvalidSettingsAreRefused()
		{
			ACData ac = new ACData(0, false, null, 1, 0);
			Assert.Throws<ArgumentOutOfRangeException>(() => ac.WAddress = 0);
			Assert.Throws<ArgumentOutOfRangeException>(() => ac.WAddress = 16);
			Assert.Throws<ArgumentOutOfRangeException>(() => ac.BAddress = 3);
			Assert.Throws<ArgumentOutOfRangeException>(() => ac.BAddress = -2);
			// PowerScaling refuses +1, while -1, -3 and -6 are accepted elsewhere in these tests.
			Assert.Throws<ArgumentOutOfRangeException>(() => ac.PowerScaling = 1);
		}

		[Fact]
		public void ACEnabledIsRaisedOncePerChange()
		{
			ACData ac = new ACData();
			int raised = 0;
			ac.ACEnabled += (sender, e) => raised++;
			ac.IsEnabled = true;
			// Setting the same value again raises nothing, so true, true, false counts 2.
			ac.IsEnabled = true;
			ac.IsEnabled = false;
			Assert.Equal(2, raised);
		}

		[Fact]
		public void SettersThrowWhilePlaying()
		{
			ACData ac = new ACData(0, false, null, 1, 0);
			ac.IsPlaying = true;
			Assert.Throws<ApplicationException>(() => ac.IsEnabled = true);
			// The values are ones the setters otherwise accept, so the ApplicationException comes
			// from IsPlaying alone.
			Assert.Throws<ApplicationException>(() => ac.WAddress = 2);
			Assert.Throws<ApplicationException>(() => ac.BAddress = 2);
			Assert.Throws<ApplicationException>(() => ac.PowerScaling = -1);
			Assert.Throws<ApplicationException>(() => ac.AlignOption = AlignOption.LeadingZeros);
			Assert.Throws<ApplicationException>(() => ac.WaveformData = new BinWaveform("a.bin"));
		}

		[Fact]
		public void CarriersRoundTripThroughXml()
		{
			ACData ac = new ACData(3, true, new BinWaveform("carrier.bin"), 4, 6);
			ac.PowerScaling = -3;
			ac.AlignOption = AlignOption.LeadingZeros;
			XmlSerializer serializer = new XmlSerializer(typeof(ACData[]));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, new ACData[] { ac });

			ACData back = ((ACData[])serializer.Deserialize(new StringReader(writer.ToString())))[0];
			// The element comes back as BinWaveform, so the XML keeps the derived waveform type
			// and not just the base type.
			Assert.IsType<BinWaveform>(back.WaveformData);
			Assert.Equal("carrier.bin", back.WaveformData.FileName);
			Assert.Equal(3, back.CarrierID);
			Assert.True(back.IsEnabled);
			Assert.Equal(4, back.WAddress);
			Assert.Equal(6, back.BAddress);
			Assert.Equal(-3, back.PowerScaling);
			Assert.Equal(AlignOption.LeadingZeros, back.AlignOption);
		}
	}
}
