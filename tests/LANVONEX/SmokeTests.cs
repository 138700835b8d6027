using LANVONEX;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void Converts() { Assert.Equal(12, 工.转.ToInt("12")); }
}
