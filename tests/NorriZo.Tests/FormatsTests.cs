/*
 * Checks three helpers that need no engine: the JSON text CryptoHelper signs and its signature,
 * how Device maps a screen size to an aspect ratio, and the currency formatting extension on
 * decimal.
 */
using System.Collections.Generic;
using Bribedex.Mobile;
using Lanretor.Data;
using Lanretor.Formats;
using Xunit;

namespace NorriZo.Tests
{
    // The signature of user data, the screen's aspect ratio and the price format.
    public class FormatsTests
    {
        [Fact]
        public void UserDataIsSignedOverSortedMiniJsonText()
        {
            // Keys come out sorted, "a" before "b", and the é and the quote are escaped, so the
            // signed text does not depend on the order in which the dictionary was filled.
            string json = CryptoHelper.Format(new Dictionary<string, object> { { "b", 2 }, { "a", "\u00e9\"x" } });
            Assert.Equal("{\"a\":\"\\u00e9\\\"x\",\"b\":2}", json);
            Assert.Equal("xsuJTPcPgQYFKiVRlYeZWmep9J1=", CryptoHelper.Encode(json, "secret"));
            // With false as its last argument, Encode gives lowercase hex instead of the Base64
            // form it gives by default.
            Assert.Equal("c6bc26906559f9e140f5c0c6923c3959b75cdbc1", CryptoHelper.Encode(json, "secret", false));
        }

        [Theory]
        [InlineData(1080, 1920, AspectRatio._16x9)]
        [InlineData(2048, 1536, AspectRatio._4x3)]
        [InlineData(1080, 2340, AspectRatio._39x18)]
        [InlineData(1200, 1920, AspectRatio._16x10)]
        [InlineData(100, 1000, AspectRatio._4x3)]
        public void AspectRatioOfTheScreen(float width, float height, AspectRatio expected)
        {
            // Orientation does not matter: 1080 x 1920 and 2048 x 1536 both map to their ratio. A
            // 1:10 size, 100 x 1000, is still expected to give 4:3.
            Assert.Equal(expected, Device.RatioForSize(width, height));
        }

        [Fact]
        public void PricesAreFormattedInTheirCurrency()
        {
            Assert.Contains("12.50", 12.5m.FormatCurrency("usd"));
            Assert.Contains("$", 12.5m.FormatCurrency("USD"));
            Assert.Contains("\u20ac", 3m.FormatCurrency("EUR"));
            // An unknown code such as "XYZ" gives only the number with two decimals and no symbol.
            Assert.Equal("7.00", 7m.FormatCurrency("XYZ"));
        }
    }
}
