using Xunit;
namespace BeastBreaker.Tests
{
    public class SmokeTest : GameTest
    {
        [Fact]
        public void Runs() { Frames(2); Assert.Empty(log); }
    }
}
