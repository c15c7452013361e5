/*
 * Checks ResultsCalculators' round scoring, advice texts and shuffle. The scoring theory builds
 * two 30-slide parts with Part, where the listed indices are answered wrong, and scores them as
 * section 0. It then compares each rating and checks that the round keeps the same part arrays
 * rather than copies. The advice cases pick scores on either side of where the expected wording
 * changes.
 */
using System.Linq;
using Xunit;

public class ResultsCalculatorsTests
{
    //Section 0's slides 13 and 0-5 mix pass slides (0, 1, 3, 5, 13) and fail slides (2, 4, 6).
    [Theory]
    [InlineData(new[] { 13 }, new[] { 0, 1, 2, 3, 4, 5, 13 }, 2, 1, 86.67, 80, "Over Rejector", "Slow Accuracy", -6)]
    [InlineData(new[] { 2, 4, 6 }, new int[0], 2, 1, 95, 90, "Under Rejector", "Fast Accuracy", 3)]
    [InlineData(new int[0], new int[0], 1, 2, 100, 100, "Over Rejector", "Fast Accuracy", 0)]
    [InlineData(new[] { 0 }, new int[0], 1, 2, 98.33, 96.67, "Over Rejector", "Slow Accuracy", 1)]
    public void GenerateRoundScoresRatesTwoPartsOfAnswers(int[] wrong1, int[] wrong2, double time1, double time2, double accuracy, double repeat, string classify, string speed, int tendency)
    {
        GameManager.SlideDetail[] part1 = Part(wrong1, time1);
        GameManager.SlideDetail[] part2 = Part(wrong2, time2);

        GameManager.RoundDetail round = ResultsCalculators.GenerateRoundScores(part1, part2, 0);

        // The expected accuracy is correct answers out of 60: the first case misses 1 + 7, so
        // 52/60 is 86.67. Repeat fits the slides answered alike in both parts: 24 of 30 (80)
        // there, as slides 0-5 differ.
        Assert.Equal(accuracy, round.accuracyScore, 2);
        Assert.Equal(repeat, round.repeatScore, 2);
        Assert.Equal(classify, round.classifyText);
        Assert.Equal(speed, round.speedText);
        Assert.Equal(tendency, round.tendencyScore);
        Assert.Same(part1, round.part1Details);
        Assert.Same(part2, round.part2Details);
    }

    /// <summary>
    /// Slide j is correct unless listed, gets a second argument growing by gap each slide (gap 2
    /// gives 2, 4, …, 60) and gets gap as the third.
    /// </summary>
    static GameManager.SlideDetail[] Part(int[] wrong, double gap)
    {
        return Enumerable.Range(0, 30).Select(j => new GameManager.SlideDetail(!wrong.Contains(j), gap * (j + 1), gap)).ToArray();
    }

    [Theory]
    [InlineData(48, "Under Rejector", "Slow Accuracy", -1, new[] { "Random guessing", "lenient", "Quick decisions are not good", "higher the first time" })]
    [InlineData(49, "Over Rejector", "Fast Accuracy", 0, new[] { "average to good", "overly critical", "decided to accept or reject immediately", "higher the second time" })]
    [InlineData(90, "Over Rejector", "Fast Accuracy", 0, new[] { "superior" })]
    public void GetAdviceFollowsEachScore(int accuracy, string classify, string speed, int tendency, string[] expected)
    {
        string advice = ResultsCalculators.GetAdvice(accuracy, classify, speed, tendency);

        Assert.StartsWith("Accuracy Advice\n", advice);
        Assert.EndsWith("\n\n", advice);
        Assert.All(expected, e => Assert.Contains(e, advice));
    }

    [Fact]
    public void GetSectionAdviceGivesEachSectionsCriteria()
    {
        Assert.StartsWith("The confectionaries", ResultsCalculators.GetSectionAdvice(0));
        Assert.StartsWith("Brand new clothes pins", ResultsCalculators.GetSectionAdvice(1));
        Assert.StartsWith("Stones", ResultsCalculators.GetSectionAdvice(2));
        Assert.Equal(string.Empty, ResultsCalculators.GetSectionAdvice(3));
    }

    [Fact]
    public void GetRandomListIsAPermutation()
    {
        // Sorting and comparing with 0-29 shows each index comes back exactly once, whatever the
        // order.
        Assert.Equal(Enumerable.Range(0, 30), ResultsCalculators.GetRandomList(30).OrderBy(i => i));
    }
}
