/*
 * Tests the text Transcriptor against a temporary rules file. Each rule is a regex and its
 * replacement, separated by a tab; "$1" refers back to a captured group, and "|" in a replacement
 * lists variants. The test switches single rules, all rules and the variator on and off and checks
 * the rewritten sentence each time. It then checks the rule counts after Close and after Dispose.
 */
using System.IO;
using Grammar;
using Xunit;

public class StdTests
{
    [Fact]
    public void TranscriptorAppliesTheRulesThatAreSwitchedOn()
    {
        var rules = Path.GetTempFileName();
        File.WriteAllLines(rules, new[] { @"\bт\.е\." + "\tто есть", @"(\d+)%" + "\t$1 процентов", @"\bг\." + "\tгод|года" });
        const string text = "Рост 5%, т.е. больше, чем за 2010 г.";
        using (var transcriptor = new Transcriptor(new Transcriptor.Params { RulesFile = rules }))
        {
            Assert.Equal(3, transcriptor.RulesCount());
            // With the variator off, only the first variant of "год|года" is written.
            Assert.Equal("Рост 5 процентов, то есть больше, чем за 2010 год", transcriptor.Transcribe(text));

            // Rules are numbered from 0, so 1 is the percent rule: "5%" stays as it is.
            transcriptor.EnableRule(1, false);
            // With the variator on, the whole "год|года" alternative is written.
            transcriptor.EnableVariator(true);
            Assert.Equal("Рост 5%, то есть больше, чем за 2010 год|года", transcriptor.Transcribe(text));

            transcriptor.EnableAll(false);
            Assert.Equal(text, transcriptor.Transcribe(text));
            transcriptor.EnableAll(true);
            Assert.Equal("Рост 5 процентов, то есть больше, чем за 2010 год|года", transcriptor.Transcribe(text));

            transcriptor.Close();
            // Close empties the rules (count 0). After Dispose the count is −1 and Transcribe
            // hands the text back unchanged.
            Assert.Equal(0, transcriptor.RulesCount());
            transcriptor.Dispose();
            Assert.Equal(-1, transcriptor.RulesCount());
            Assert.Equal(text, transcriptor.Transcribe(text));
        }
        File.Delete(rules);
    }
}
