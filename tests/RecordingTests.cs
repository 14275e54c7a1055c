using System;
using System.Collections.Generic;
using Xunit;

public class RecordingTests : GameTest
{
	[Fact]
	public void PackedEventsReadBackInOrder()
	{
		List<IngameData> events = new List<IngameData> { new IngameDataCrash(1.5f, 3, CollisionType.BACK, true), new IngameDataMultiplierChanged(2f, 4), new IngameDataNitroChanged(3f, true), new IngameDataFinished(9f) };
		byte[] packed = new byte[events.Count * IngameData.LENGTH];
		for (int i = 0; i < events.Count; i++)
		{
			Buffer.BlockCopy(events[i].Serialize(), 0, packed, i * IngameData.LENGTH, IngameData.LENGTH);
		}
		MultiplayerData data = new MultiplayerData(new byte[0], packed);
		IngameDataCrash crash = (IngameDataCrash)data.GetNextIngameData();
		Assert.Equal((1.5f, 3, CollisionType.BACK, true), (crash.Time, crash.AIIndex, crash.CollisionType, crash.CarCrashed));
		Assert.Equal(4, ((IngameDataMultiplierChanged)data.GetNextIngameData()).Multiplier);
		Assert.True(((IngameDataNitroChanged)data.GetNextIngameData()).isOn);
		Assert.Equal(9f, data.GetNextIngameData().Time);
		Assert.False(data.HasIngameDataLeft);
	}

	[Fact]
	public void PositionSamplesAreTwentyBytes()
	{
		float[] samples = { 0.5f, 1f, 20f, 3f, 100f, 1f, 2f, 40f, 4f, 200f };
		byte[] packed = new byte[samples.Length * 4];
		Buffer.BlockCopy(samples, 0, packed, 0, packed.Length);
		MultiplayerData data = new MultiplayerData(packed, null);
		data.GetNextOppponentPosition();
		CarPositionData second = data.GetNextOppponentPosition();
		Assert.Equal((1f, 2f, 40f, 4f, 200f), (second.Time, second.PosX, second.PosZ, second.RotationX, second.Score));
		Assert.False(data.HasPositionDataLeft);
	}
}
