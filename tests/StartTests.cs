using Xunit;

namespace JALRILOR.Tests
{
public class StartTests
{
[Fact]
public void Placeholder() { Assert.True(true); }
}
}
