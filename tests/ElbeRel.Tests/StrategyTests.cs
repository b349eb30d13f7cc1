/*
 * Feeds one strategy XML document to MondoStrategies and checks each getter, including how a later
 * malformed document is handled.
 */
using ElbeRel;
using Xunit;

namespace ElbeRel.Tests
{
    public class StrategyTests
    {
        [Fact]
        public void StrategiesAreParsedFromTheFirstStrategyElementAndPickedOneBased()
        {
            var strategies = new MondoStrategies();
            Assert.True(strategies.ParseStrategiesXml(
                "<strategy><userAgentString value=\"Agent%201\"/><userAgentString value=\"%20\"/>" +
                "<userAgentString value=\"Agent%202\"/><sessionCookies value=\"a%3Db\"/>" +
                "<aspectRatio minWidth=\"100\" minHeight=\"50\" minAspectRatio=\"1.2\" maxAspectRatio=\"2.0\"/></strategy>"));
            // Values are URL-decoded, and indexes are one-based; the blank "%20" entry is not
            // counted, so index 2 gives Agent 2.
            Assert.Equal("Agent 1", strategies.GetUserAgentString(1));
            Assert.Equal("Agent 2", strategies.GetUserAgentString(2));
            // Index 0 is out of range and yields an empty string, not an exception.
            Assert.Equal(string.Empty, strategies.GetUserAgentString(0));
            Assert.Equal("a=b", strategies.SessionCookies);
            Assert.NotNull(strategies.GetAspectRatioStrategy(1));
            // Only one aspectRatio element was given, so index 2 has no strategy.
            Assert.Null(strategies.GetAspectRatioStrategy(2));
            // Badly formed XML keeps what was parsed before.
            Assert.False(strategies.ParseStrategiesXml("<strategy>"));
            Assert.Equal("Agent 1", strategies.GetUserAgentString(1));
        }
    }
}
