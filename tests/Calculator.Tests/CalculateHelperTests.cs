/*
 * Checks CalculateHelper.Analysis on token lists written as space-separated strings. Each case
 * asserts the result string together with the helper's code: 0 for success, 1 for a zero divisor
 * and 2 for invalid input.
 */
using System;
using System.Collections;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// CalculateHelper on the token lists the two pages push, written space-separated.
    /// </summary>
    public class CalculateHelperTests
    {
        /// <summary>
        /// Each call builds a fresh helper, so code from an earlier expression cannot carry over.
        /// Empty entries are removed, so an empty string gives an empty list.
        /// </summary>
        private static (string Result, int Code) Analyse(string tokens)
        {
            var helper = new CalculateHelper();
            var result = helper.Analysis(new ArrayList(tokens.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
            return (result, helper.code);
        }

        /// <summary>
        /// Multiplication binds first: 3 × 4 = 12, then 12 + 12 = 24.
        /// </summary>
        [Fact]
        public void BasicPage_TwelvePlusThreeTimesFour_GivesTwentyFour()
        {
            // 12 + 3 × 4 =
            Assert.Equal(("24", 0), Analyse("12 + 3 × 4"));
        }

        /// <summary>
        /// Function keys reach the helper as ^ tokens: x² as ^ 2, √x as ^ 0.5, 1/x as ^ -1, and y√x
        /// as ^ ( 1 / 3 with the bracket left open.
        /// </summary>
        [Theory]
        [InlineData("3 ^ 2 + 1", "10")]             // 3 x² + 1 =
        [InlineData("9 ^ 0.5", "3")]                // 9 √x =
        [InlineData("2 ^ -1", "0.5")]               // 2 1/x =
        [InlineData("2 ^ ( 10", "1024")]            // 2 xʸ 10 =
        [InlineData("8 ^ ( 1 / 3", "2")]            // 8 y√x 3 =
        [InlineData("-8 ^ ( 1 / 3", "-2")]          // 8 ± y√x 3 =
        [InlineData("5 !", "120")]                  // 5 n! =
        [InlineData("sin( 30 )", "0.5")]            // 30 sin =
        [InlineData("( 2 + 3 ) × 4", "20")]         // ( 2 + 3 ) × 4 =
        [InlineData("π × 2", "6.28318530717959")]   // π × 2 =
        [InlineData("e ^ ( 2 )", "7.38905609893065")] // 2 e^x =
        [InlineData("10 ^ ( 3 )", "1000")]          // 3 10^x =
        public void ScientificPage_Keys_GiveTheirResult(string tokens, string expected)
        {
            Assert.Equal((expected, 0), Analyse(tokens));
        }

        /// <summary>
        /// Traces: 2 ^ 3 ! is 2 ^ 6 = 64, 2 ^ 3 ^ 2 is 2 ^ 9 = 512, and 7 - 9 % 4 is 7 - 1 = 6.
        /// </summary>
        [Theory]
        [InlineData("2 ^ 3 !", "64")]       // ! before ^
        [InlineData("2 ^ 3 ^ 2", "512")]    // ^ right to left
        [InlineData("2 × 3 ^ 2", "18")]     // ^ before ×
        [InlineData("7 - 9 % 4", "6")]      // % before -
        [InlineData("8 ÷ 4 ÷ 2", "1")]      // left to right
        [InlineData("10 - 4 - 3", "3")]
        [InlineData("2 × ( 3 + 4", "14")]   // an open bracket closes at the end
        public void Precedence_AndOpenBracket(string tokens, string expected)
        {
            Assert.Equal((expected, 0), Analyse(tokens));
        }

        /// <summary>
        /// Results are expected to be exact, so sin( 180 ) must print 0 rather than a tiny residue
        /// of the double calculation.
        /// </summary>
        [Theory]
        [InlineData("sin-1( 0.5 )", "30")]
        [InlineData("cos-1( 0.5 )", "60")]
        [InlineData("tan-1( 1 )", "45")]
        [InlineData("cos( 180 )", "-1")]
        [InlineData("sin( 180 )", "0")]
        [InlineData("tan( 45 )", "1")]
        public void Angles_AreInDegrees(string tokens, string expected)
        {
            Assert.Equal((expected, 0), Analyse(tokens));
        }

        /// <summary>
        /// Printed results keep 15 significant digits, so 0.1 + 0.2 shows 0.3 and 1 ÷ 3 shows
        /// fifteen threes. -5 × 0 prints 0 without a sign.
        /// </summary>
        [Theory]
        [InlineData("+5 - -5", "10")]
        [InlineData("-π", "-3.14159265358979")]
        [InlineData("1E+20 × 10", "1E+21")]
        [InlineData("0.1 + 0.2", "0.3")]
        [InlineData("1 ÷ 3", "0.333333333333333")]
        [InlineData("-5 × 0", "0")]
        public void Numbers_AreReadAndPrintedInvariant(string tokens, string expected)
        {
            Assert.Equal((expected, 0), Analyse(tokens));
        }

        [Theory]
        [InlineData("1 ÷ 0")]
        [InlineData("1 / 0")]
        [InlineData("5 % 0")]
        [InlineData("0 ^ -1")]
        public void ZeroDivisor_GivesCodeOne(string tokens)
        {
            Assert.Equal(("", 1), Analyse(tokens));
        }

        /// <summary>
        /// Out-of-domain values count as invalid input, not as an overflow: the arcsine of 2, the
        /// factorial of 2.5 or -1, and the square root of -4.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("1 +")]
        [InlineData("1 2")]
        [InlineData("x")]
        [InlineData("1 )")]
        [InlineData("( 1 2")]
        [InlineData("2.5 !")]
        [InlineData("-1 !")]
        [InlineData("sin-1( 2 )")]
        [InlineData("tan( 90 )")]
        [InlineData("log( 1 )")]
        [InlineData("-4 ^ 0.5")]
        public void InvalidInput_GivesCodeTwo(string tokens)
        {
            Assert.Equal(("", 2), Analyse(tokens));
        }

        /// <summary>
        /// 10 ^ 400 is beyond the double range. The result is empty while code stays 0, so the code
        /// alone does not tell this apart from success.
        /// </summary>
        [Fact]
        public void Overflow_FailsWithCodeZero()
        {
            Assert.Equal(("", 0), Analyse("10 ^ 400"));
        }
    }
}
