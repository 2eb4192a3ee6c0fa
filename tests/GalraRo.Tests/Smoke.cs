using Xunit;
namespace GalraRo.Tests { public class Smoke { [Fact] public void Runs() { Assert.True(true); } } }
