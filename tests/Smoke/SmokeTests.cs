using Xunit;
namespace VisuNetCC.Tests.Smoke
{
    public class SmokeTests
    {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
