using UltimusCustomOC;
using Xunit;

namespace CustomOC.Tests
{
    // Calls a real OCSync through the Ultimus interfaces, as the server does, on data.sql's org chart.
    public class OCSyncTests : IClassFixture<OrgData>
    {
        private readonly IUltimusCustomOC objOC = new OCSync();

        [Fact]
        public void UserLookups()
        {
            Assert.Equal("bo.kim@example.com", objOC.GetEmailAddress("bkim"));
        }
    }
}
