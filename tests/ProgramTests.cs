using Xunit;

namespace DiagnosticsUtility.Tests
{
    [Collection("Program")]
    public class ProgramTests
    {
        readonly ProgramFixture mFixture;

        public ProgramTests(ProgramFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void StartReachesTheBackEndOverRemotingAtTheConnectionAddress()
        {
            Assert.True(mFixture.Program.BackEndIsRemoteAndValid());
        }
    }
}
