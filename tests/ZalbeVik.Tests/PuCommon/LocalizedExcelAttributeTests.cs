/*
 * Checks that the localized function attribute builds its description from a translation key. The
 * translated text comes first, then the example on a new line after the separator given to the
 * constructor.
 */
using PuCommon.Model;
using Xunit;

namespace ZalbeVik.Tests.PuCommon
{
    public class LocalizedExcelAttributeTests
    {
        // The key and separator that 005 puts on its CAGR function.
        private const string CAGR_KEY = "UDF_CAGR_RETURNS_THE_COMPOUND_ANNUAL_GROWTH_RATE_BETWEEN_2_VALUES_FOR_A_GIVE_NUMBER_OF_YEARSXEXAMPLE_COLON_CAGR_130_100_4_RETURNS_7";

        [Fact]
        public void FunctionDescriptionIsTheTranslationWithTheExampleOnItsOwnLine()
        {
            // The "\r\n" separator becomes the break before "Example:". Name is set in the
            // initializer and reads back unchanged.
            var attribute = new LocalizedExcelFunctionAttribute(CAGR_KEY, "\r\n") { Name = "CAGR", IsVolatile = true };

            Assert.Equal("Returns the compound annual growth rate between 2 values for a give number of years\r\nExample: CAGR 130 100 4 returns 7", attribute.Description);
            Assert.Equal("CAGR", attribute.Name);
        }
    }
}
