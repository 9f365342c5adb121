using Xunit;

namespace FrontEnd.Tests {
    public class SmokeTests {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
