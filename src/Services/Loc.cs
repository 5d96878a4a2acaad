/*
 * Serves localized UI strings from <locale>.json files in a Localization folder beside the
 * executable. The English file is loaded once as a fallback. Init picks the active dictionary and
 * sets the current cultures; until it runs, the active set is the fallback. Get tries the active
 * set, then the fallback, then returns the key itself, and Format builds on Get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace FluentCleaner.Classic.Services;

public static class Loc
{
    public const string DefaultLocale = "en";
    private const string MetaDisplayNameKey = "_Meta_LanguageDisplayName";
    private const string MetaTranslatorNameKey = "_Meta_TranslatorName";
    private const string MetaTranslatorWebsiteKey = "_Meta_TranslatorWebsite";

    /// <summary>
    /// Loaded on first use of the class; a missing or unreadable English file yields an empty
    /// dictionary, so Get then returns raw keys for anything the active file lacks.
    /// </summary>
    private static readonly Dictionary<string, string> Fallback = LoadFile(DefaultLocale);

    private static Dictionary<string, string> _active = Fallback;
    public static string CurrentLocale { get; private set; } = DefaultLocale;

    public static string TranslatorName => GetActiveMetadata(MetaTranslatorNameKey);
    public static string TranslatorWebsite => GetActiveMetadata(MetaTranslatorWebsiteKey);

    public static void Init(string locale)
    {
        var culture = ResolveCulture(locale);

        // CurrentLocale is the chosen file name, which can differ from the culture: requesting
        // pt-BR with only pt.json present sets culture pt-BR but locale pt.
        CurrentLocale = ResolveLocaleFile(locale, culture);
        CultureInfo.CurrentUICulture = culture;
        CultureInfo.CurrentCulture = culture;
        _active = CurrentLocale == DefaultLocale
            ? Fallback
            : LoadFile(CurrentLocale);
    }

    private static CultureInfo ResolveCulture(string locale)
    {
        if (!string.IsNullOrWhiteSpace(locale))
        {
            try
            {
                return CultureInfo.GetCultureInfo(locale);
            }
            catch (CultureNotFoundException)
            {
            }
        }

        // An unknown name throws CultureNotFoundException and falls through to the installed OS UI
        // culture, with the default locale as the last resort.
        try
        {
            return CultureInfo.InstalledUICulture;
        }
        catch
        {
            return CultureInfo.GetCultureInfo(DefaultLocale);
        }
    }

    /// <summary>
    /// Tries the requested name, then the full culture name, then its two-letter language: no
    /// request on a de-AT system with only de.json gives de, and with neither file gives en.
    /// </summary>
    private static string ResolveLocaleFile(string requestedLocale, CultureInfo culture)
    {
        if (!string.IsNullOrWhiteSpace(requestedLocale) && TranslationFileExists(requestedLocale))
            return requestedLocale;

        if (!string.IsNullOrWhiteSpace(culture.Name) && TranslationFileExists(culture.Name))
            return culture.Name;

        var twoLetter = culture.TwoLetterISOLanguageName;
        return TranslationFileExists(twoLetter) ? twoLetter : DefaultLocale;
    }

    private static bool TranslationFileExists(string locale)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Localization", $"{locale}.json");
        return File.Exists(path);
    }

    public static IReadOnlyList<LanguageOption> GetAvailableLanguages()
    {
        // The empty code means following the system language, matching how Init treats a blank
        // locale.
        var options = new List<LanguageOption>
        {
            new("", Get("BasicSettings_LangSystem"))
        };

        var localizationDir = Path.Combine(AppContext.BaseDirectory, "Localization");
        if (!Directory.Exists(localizationDir))
            return options;

        // Each file is read in full for its display-name meta key, falling back to the file name;
        // only these entries are sorted, so the system entry stays first.
        var fileOptions = Directory.GetFiles(localizationDir, "*.json")
            .Select(file =>
            {
                var locale = Path.GetFileNameWithoutExtension(file);
                var values = ReadJson(file);
                var displayName = values.TryGetValue(MetaDisplayNameKey, out var value) ? value : locale;
                return new LanguageOption(locale, displayName);
            })
            .OrderBy(l => l.DisplayName, StringComparer.CurrentCultureIgnoreCase);

        options.AddRange(fileOptions);
        return options;
    }

    public static string Get(string key)
    {
        if (_active.TryGetValue(key, out var value))
            return value;
        return Fallback.TryGetValue(key, out var fb) ? fb : key;
    }

    public static string Format(string key, params object[] args)
    {
        try
        {
            // Placeholders that don't match the arguments, such as {1} with one argument, throw
            // FormatException, and the unformatted template is returned instead.
            return string.Format(Get(key), args);
        }
        catch (FormatException)
        {
            return Get(key);
        }
    }

    private static string GetActiveMetadata(string key)
    {
        // Reads only the active file, not the fallback, so missing metadata gives an empty string;
        // a JSON null also becomes empty.
        return _active.TryGetValue(key, out var value)
            ? value?.Trim() ?? ""
            : "";
    }

    private static Dictionary<string, string> LoadFile(string locale)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Localization", $"{locale}.json");
        return ReadJson(path);
    }

    /// <summary>
    /// A missing file, bad JSON, non-string values or a literal JSON null all yield an empty
    /// dictionary, so callers never get null.
    /// </summary>
    private static Dictionary<string, string> ReadJson(string path)
    {
        try
        {
            var text = File.ReadAllText(path);
            var dict = JsonSerializer.Deserialize<Dictionary<string, string>>(text);
            if (dict != null) return dict;
        }
        catch
        {
        }
        return new Dictionary<string, string>();
    }

    public readonly struct LanguageOption
    {
        public string Code { get; }
        public string DisplayName { get; }

        public LanguageOption(string code, string displayName)
        {
            Code = code;
            DisplayName = displayName;
        }
    }
}
