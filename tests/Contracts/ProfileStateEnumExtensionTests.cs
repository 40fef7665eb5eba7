/*
 * Checks which profile states allow starting or stopping a profile, and that a missing state
 * allows neither. Idle, disconnected and failed profiles may start, connecting and connected ones
 * may stop, and ServerNotReachable allows neither.
 */
using VisuNetServiceContracts;
using Xunit;

namespace VisuNetCC.Tests.Contracts
{
    public class ProfileStateEnumExtensionTests
    {
        [Theory]
        [InlineData(ProfileStateEnum.Idle, true, false)]
        [InlineData(ProfileStateEnum.Disconnected, true, false)]
        [InlineData(ProfileStateEnum.ConnectionFailed, true, false)]
        [InlineData(ProfileStateEnum.Connecting, false, true)]
        [InlineData(ProfileStateEnum.Connected, false, true)]
        [InlineData(ProfileStateEnum.ServerNotReachable, false, false)]
        public void DeviceStates_DecideStartAndStop(ProfileStateEnum state, bool canStart, bool canStop)
        {
            // The extensions take a nullable state, so the value is lifted to ProfileStateEnum?
            // first.
            ProfileStateEnum? value = state;
            Assert.Equal(canStart, value.CanProfileBeStarted());
            Assert.Equal(canStop, value.CanProfileBeStopped());
        }

        [Fact]
        public void UnknownState_CanNeitherStartNorStop()
        {
            // null is the case where no state is known yet.
            ProfileStateEnum? value = null;
            Assert.False(value.CanProfileBeStarted());
            Assert.False(value.CanProfileBeStopped());
        }
    }
}
