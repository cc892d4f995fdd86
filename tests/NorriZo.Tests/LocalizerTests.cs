/*
 * Registers an English language resource of key=value lines before each test and checks lookups
 * through Localizer.
 */
using UnityEngine;
using Xunit;

namespace NorriZo.Tests
{
    // Localized texts from the language file.
    [Collection("Engine")]
    public class LocalizerTests : EngineTest
    {
        public LocalizerTests()
        {
            // The key "empty" has an empty value, which reads back as KEY NOT FOUND, while a key
            // that is absent from the file comes back as the key itself.
            Resources.Register("SmartLocalizationLanguage/Language.en", new TextAsset("menu.play=Play\nresults.best=Best: {0}\nempty=\n"));
        }

        [Fact]
        public void TextsComeFromTheLanguageFile()
        {
            Assert.Equal("Play", Localizer.GetText("menu.play"));
            Assert.Equal("Best: 42", Localizer.GetFormattedText("results.best", "42"));
        }

        [Fact]
        public void MissingKeyShowsTheKeyAndEmptyTextSaysSo()
        {
            Assert.Equal("menu.quit", Localizer.GetText("menu.quit"));
            Assert.Equal("KEY NOT FOUND", Localizer.GetText("empty"));
        }
    }
}
