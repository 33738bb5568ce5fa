/*
 * Tests for Localization run against the engine host from EngineTest. Each test sets the system
 * language or the current locale, then checks which locale results, which messages are read and
 * whether a choice is saved in PlayerPrefs. ResetStatics clears Localization's static state, so
 * the locale must be worked out again as on a new launch. LoadLanguages handlers show when the
 * language table is built and how often.
 */
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Localization: the language table from the shipped configuration, the current locale from the
/// system language or the saved choice, and messages from the locale's string files.
/// </summary>
public class LocalizationTests : EngineTest
{
    [Fact]
    public void ReadsMessagesInTheSystemLanguage()
    {
        // Ukrainian is expected to come out as Russian, so the system language is mapped onto one
        // of the table's locales rather than used as it is.
        Application.systemLanguage = SystemLanguage.Ukrainian;

        Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
        Assert.Equal("Лидерство", Localization.GetMessage("Attributes.Leadership.Title"));
        Assert.Equal("Удалить это сохранение?", Localization.GetMessage("MainMenu.SlotDeletePrompt"));
        // A key with no message comes back as the key itself wrapped in a red color tag, not as
        // null or an empty string.
        Assert.Equal("<color=red>MainMenu.Missing</color>", Localization.GetMessage("MainMenu.Missing"));
        // Following the system language saves nothing under the Language key.
        Assert.False(PlayerPrefs.HasKey("Language"));
    }

    [Fact]
    public void TheChosenLocaleOutlivesARestart()
    {
        Application.systemLanguage = SystemLanguage.Belarusian;
        Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);

        Localization.currentLocale = SystemLanguage.English;
        Assert.Equal("Rage", Localization.GetMessage("Rage.Rage"));
        // After the statics are cleared, English is still current, so the explicit choice was kept
        // outside Localization's memory.
        ResetStatics(typeof(Localization));

        Assert.Equal(SystemLanguage.English, Localization.currentLocale);
        // Setting Unknown drops the saved choice, so the locale falls back to the one derived from
        // the system language and the Language key is gone.
        Localization.currentLocale = SystemLanguage.Unknown;
        Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
        Assert.False(PlayerPrefs.HasKey("Language"));
    }

    [Fact]
    public void LoadLanguagesHandlersEditTheTableOnce()
    {
        Localization.LoadLanguages += (sender, e) => e.locales.Remove(SystemLanguage.English);

        // Reading the current locale builds the table and runs the handler, which removes English,
        // so English then has no locale code.
        Assert.Equal(SystemLanguage.Russian, Localization.currentLocale);
        Assert.Null(Localization.GetLocaleCode(SystemLanguage.English));
        // This handler would empty the table, but Russian still has its name afterwards, so
        // handlers added after the table is built are not run again.
        Localization.LoadLanguages += (sender, e) => e.locales.Clear();
        Assert.Equal("Русский", Localization.GetLocaleName(SystemLanguage.Russian));
    }
}
