/*
 * Two checks. The Test scene must build its sound manager and twenty navigation markers. The
 * protocol structs must marshal to fixed byte sizes and field offsets, so a change to a field's
 * type, order or packing fails here.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace DiceClient.Tests
{
	public class TestSceneTests
	{
		[Fact]
		public void TheTestSceneSetsUpSoundAndTwentyMarkers()
		{
			using (var play = new Play("Test"))
			{
				string screen = play.Do("screen");

				Assert.Contains("== screen: scene Test ==", screen);
				// Counts the screen-dump lines whose object path starts with the marker prefix,
				// one line per marker.
				Assert.Equal(20, screen.Split('\n').Count(l => l.StartsWith("TestScene/navi/marker")));
				Assert.Contains("SoundManager [SoundManager, sound", screen);
			}
		}
	}

	public class ProtocolTests
	{
		[Fact]
		public void MarshalledSizesAreThoseTheCommentsState()
		{
			Assert.Equal(5, Marshal.SizeOf<sAskUseChanceCard>());
			Assert.Equal(6, Marshal.SizeOf<sDiceInfo>());
			Assert.Equal(4, Marshal.SizeOf<sFootholdInfo>());
			Assert.Equal(5, Marshal.SizeOf<sOnGABonusCoin>());
			Assert.Equal(5, Marshal.SizeOf<sOnGAPlayerMana>());
			// OffsetOf looks the field up by name, so renaming the field makes it throw instead of
			// returning an offset.
			Assert.Equal(2, (int)Marshal.OffsetOf<sOnGAChanceCardInstall>("chanceCardID"));
			Assert.Equal(3, (int)Marshal.OffsetOf<sOnGAMoveSkill>("skillIndex"));
			Assert.Equal(4, Marshal.SizeOf<sOnMovePawn>());
			Assert.Equal(9, Marshal.SizeOf<sOnUseChanceCard>());
			Assert.Equal(8, (int)Marshal.OffsetOf<sOnUseSkill>("targetNodeId"));
			Assert.Equal(81, Marshal.SizeOf<sPlayerInfo>());
			Assert.Equal(10, Marshal.SizeOf<sReqBSAuth>());
			Assert.Equal(8, Marshal.SizeOf<sReqUseChanceCard>());
			Assert.Equal(1, (int)Marshal.OffsetOf<sReqUseKeepBufSlot>("askUseKeepBufIndex"));
			Assert.Equal(7, Marshal.SizeOf<sReqUseSkill>());
			Assert.Equal(15, Marshal.SizeOf<sRoomInfoHeader>());
			Assert.Equal(11, (int)Marshal.OffsetOf<sRoomInfoHeader>("mapId"));
			Assert.Equal(46, Marshal.SizeOf<sServerConnectInfo>());
			Assert.Equal(130, Marshal.SizeOf<RoomPlayer>());
			// The expected size is 270 bytes plus the embedded sBlueVipInfo, so it holds whatever
			// size that struct has.
			Assert.Equal(270 + Marshal.SizeOf<sBlueVipInfo>(), Marshal.SizeOf<sUserInfo>());
		}
	}
}
