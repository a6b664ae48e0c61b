/*
 * Checks two Common helpers. addSeperator puts a dot every three digits and keeps a minus sign,
 * and convertXpToRank treats thresholds as exclusive: 100 xp is rank 1, while 101 is rank 2.
 */
using Xunit;

public class CommonTests
{
    [Fact]
    public void ChipCountsTakeADotEveryThreeDigits()
    {
        Assert.Equal("999", Common.addSeperator(999));
        Assert.Equal("123.456", Common.addSeperator(123456));
        Assert.Equal("1.234.567", Common.addSeperator(1234567));
        Assert.Equal("-1.500", Common.addSeperator(-1500));
    }

    [Fact]
    public void RankThresholdsAreExclusiveAndGrowPastFiveMillion()
    {
        Assert.Equal(1, Common.convertXpToRank(100));
        Assert.Equal(2, Common.convertXpToRank(101));
        Assert.Equal(15, Common.convertXpToRank(5000000));
        Assert.Equal(17, Common.convertXpToRank(7000000));
    }
}
