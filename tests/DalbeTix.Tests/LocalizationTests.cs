/*
 * Tests reading a language code from a culture name and looking up translated texts by key,
 * including what is returned for a missing or null key.
 */
using DalbeTix.DependencyServices;
using Xunit;

namespace DalbeTix.Tests;

public class LocalizationTests
{
    [Theory]
    [InlineData("gsw-CH", "gsw")]
    [InlineData("en-US", "en")]
    [InlineData("ja", "ja")]
    public void PlatformCultureLanguageIsThePartBeforeTheDash(string name, string language)
    {
        // A name without a dash is the language code as a whole.
        Assert.Equal(language, new PlatformCulture(name).LanguageCode);
    }

    [Fact]
    public void AKeyThatIsThereIsTranslated()
    {
        var translate = new TranslateExtension { Text = "Front forword" };

        Assert.Equal("Front forward", translate.ProvideValue(null));
        Assert.Equal("Front forward", translate.GetStringById("Front forword"));
    }

    [Fact]
    public void AMissingKeyShowsTheKeyButGivesNullById()
    {
        var translate = new TranslateExtension { Text = "No such key" };

        // A missing key shows as itself through ProvideValue, while GetStringById gives null; with
        // no key, both give an empty string.
        Assert.Equal("No such key", translate.ProvideValue(null));
        Assert.Null(translate.GetStringById("No such key"));
        Assert.Equal("", new TranslateExtension().ProvideValue(null));
        Assert.Equal("", translate.GetStringById(null));
    }
}
