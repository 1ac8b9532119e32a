/*
 * Checks that App_RegexFloatMatch.IsFloat reads a decimal comma as a double and refuses exponent
 * notation, leaving the value 0.
 */
using TalveVio;
using Xunit;

namespace TalveVio.Tests
{
    public class FrameTests
    {
        [Theory]
        [InlineData("3,25", true, 3.25)]
        [InlineData("1e3", false, 0.0)]
        public void RegexFloatMatchAcceptsCommaOrDotAndRejectsOtherText(string text, bool ok, double expected)
        {
            Assert.Equal(ok, App_RegexFloatMatch.IsFloat(text, out double value));
            Assert.Equal(expected, value);
        }
    }
}
