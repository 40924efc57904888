/*
 * Unit tests for the angle and toe arithmetic: GeoAngle splitting decimal degrees into parts and
 * formatting them, PELVATORMath's toe, truncation and parsing helpers, and how ToeInHistoryItem
 * derives a toe only when both widths of its axle are set.
 */
using System.Globalization;
using DalbeTix.Database;
using DalbeTix.Libs;
using Xunit;

namespace DalbeTix.Tests;

public class GeoAngleTests
{
    [Fact]
    public void FromDoubleSplitsDegreesMinutesSecondsAndMilliseconds()
    {
        // 0.5078125 degrees is 30.46875 minutes, and 0.46875 minutes is 28.125 seconds, giving
        // 12°, 30', 28" and 125 ms.
        var angle = GeoAngle.FromDouble(12.5078125);

        Assert.Equal((false, 12, 30, 28, 125), (angle.IsNegative, angle.Degrees, angle.Minutes, angle.Seconds, angle.Milliseconds));
        Assert.Equal("12° 30'", angle.ToString());
        Assert.Equal("12.30", angle.ToString2());
        Assert.Equal("12° 30' 28\".125 N", angle.ToString("NS"));
        Assert.Equal("12° 30' 28\".125 E", angle.ToString("WE"));
    }

    [Fact]
    public void NegativeAnglesKeepTheSignApart()
    {
        var angle = GeoAngle.FromDouble(-12.5078125);

        Assert.Equal("-12° 30'", angle.ToString());
        Assert.Equal("-12.30", angle.ToString2());
        Assert.Equal("-0.30", GeoAngle.FromDouble(-0.5).ToString2());
        Assert.Equal("12° 30' 28\".125 S", angle.ToString("NS"));
        Assert.Equal("12° 30' 28\".125 W", angle.ToString("WE"));
    }

    [Theory]
    [InlineData(190, "-170° 00'")]
    [InlineData(-190, "170° 00'")]
    [InlineData(180, "180° 00'")]
    [InlineData(550, "-170° 00'")]
    public void AnglesPast180AreBroughtIntoRange(double degrees, string expected)
    {
        // Values are wrapped into the range up to 180: 190 becomes -170, 550 minus 360 is 190 and
        // so also -170, while 180 stays 180.
        Assert.Equal(expected, GeoAngle.FromDouble(degrees).ToString());
    }

    [Fact]
    public void AnotherFormatThrows()
    {
        Assert.Throws<NotImplementedException>(() => GeoAngle.FromDouble(1).ToString("DMS"));
    }

    [Fact]
    public void DegreeToDmsTruncatesTowardZero()
    {
        Assert.Equal((12, 20, 44.16m), GeoAngle.DegreeToDMS(12.3456));
        // Each part carries the sign: -1.5 gives -1 degree and -30 minutes.
        Assert.Equal((-1, -30, 0m), GeoAngle.DegreeToDMS(-1.5));
    }
}

public class PELVATORMathTests
{
    [Fact]
    public void CalcToeIsTheAngleOfTheWidthDifferenceOver558()
    {
        // Swapping the widths flips the sign of the toe, and equal widths give zero.
        Assert.Equal(0.2054, (double)PELVATORMath.CalcToe(3, 1), 4);
        Assert.Equal(-0.2054, (double)PELVATORMath.CalcToe(1, 3), 4);
        Assert.Equal(0, PELVATORMath.CalcToe(5, 5));
    }

    [Fact]
    public void ToRoundDownTruncatesTowardZero()
    {
        Assert.Equal(1.23, PELVATORMath.ToRoundDown(1.239, 2));
        Assert.Equal(-1.23, PELVATORMath.ToRoundDown(-1.239, 2));
    }

    [Fact]
    public void ParseDmsToDegreeReadsDegreesMinutesAndSeconds()
    {
        // 12 + 20/60 + 44.16/3600 is 12.3456.
        Assert.Equal(12.3456, PELVATORMath.ParseDmsToDegree("12.20.44.16"), 10);
        // Two fields leave no seconds part, so reading it indexes past the split.
        Assert.Throws<IndexOutOfRangeException>(() => PELVATORMath.ParseDmsToDegree("12.20"));

        var culture = CultureInfo.CurrentCulture;
        // Under a culture whose decimal separator is a comma, the same text must parse to the same
        // value; the finally restores the culture for the other tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(12.3456, PELVATORMath.ParseDmsToDegree("12.20.44.16"), 10);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}

public class ToeInHistoryItemTests
{
    [Fact]
    public void AToeNeedsBothWidthsOfItsAxle()
    {
        // Front widths 3 and 1 give 0° 12'; the rear has no backward width, so RearToe is null and
        // its text falls back to 0° 00'.
        var item = new ToeInHistoryItem { FrontForwardWidth = 3, FrontBackwardWidth = 1, RearForwardWidth = 1 };

        Assert.Equal("0° 12'", item.FrontToeText);
        Assert.Null(item.RearToe);
        Assert.Equal("0° 00'", item.RearToeText);

        item.RearBackwardWidth = 3;
        // Rear widths 1 and 3 give the same size of toe with the sign reversed.
        Assert.Equal("-0° 12'", item.RearToeText);
    }
}
