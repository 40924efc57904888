/*
 * Tests the app's entry input rules by setting Text directly and reading back what each entry
 * keeps: the behaviors refuse a value by leaving the last accepted text, while NumberInputEntry
 * rewrites what it is given.
 */
using DalbeTix.Behaviors;
using DalbeTix.Controls;
using Xunit;

namespace DalbeTix.Tests;

public class EntryTests
{
    /// <summary>
    /// The behavior is attached before any Text is set, so every assignment in a test passes
    /// through it.
    /// </summary>
    static Entry WithBehavior(Behavior behavior)
    {
        var entry = new Entry();
        entry.Behaviors.Add(behavior);
        return entry;
    }

    [Fact]
    public void PlainNumericEntryKeepsAPlainNumberOrNothing()
    {
        var entry = WithBehavior(new PlainNumericEntryBehavior());

        entry.Text = "12.5";
        Assert.Equal("12.5", entry.Text);
        // A letter, a sign, an exponent, a second point and a leading space are each refused, so
        // the text stays 12.5 after every one.
        foreach (var text in new[] { "12.5a", "-12.5", "1e5", "12.5.", " 12" })
        {
            entry.Text = text;
            Assert.Equal("12.5", entry.Text);
        }
        entry.Text = "";
        Assert.Equal("", entry.Text);
    }

    [Fact]
    public void MaximumAmountEntryAllowsUpToTheMaximum()
    {
        var entry = WithBehavior(new MaximumAmountEntryBehavior());

        entry.Text = "10";
        entry.Text = "100";
        Assert.Equal("100", entry.Text);
        // 101 is over the maximum, so the text stays at the last accepted 100.
        entry.Text = "101";
        Assert.Equal("100", entry.Text);
        entry.Text = "10x";
        Assert.Equal("100", entry.Text);
    }

    [Fact]
    public void NumberInputEntryStripsAndFormatsToItsFormat()
    {
        var entry = new NumberInputEntry { Format = "0.0" };

        entry.Text = "12";
        Assert.Equal("12.0", entry.Text);
        // Non-digits are stripped first, so 1a2b becomes 12 and is then formatted as 12.0.
        entry.Text = "1a2b";
        Assert.Equal("12.0", entry.Text);
        entry.Text = null;
        Assert.Null(entry.Text);
    }

    [Fact]
    public void NumberInputEntryCutsTextPastMaxLength()
    {
        var entry = new NumberInputEntry { MaxLength = 3 };

        entry.Text = "abcdef";
        Assert.Equal("abc", entry.Text);
    }
}
