/*
 * Holds fixed web addresses the app uses, builds query-string variants of two of them, and opens
 * any address with the shell's default handler. Each builder passes its variable parts through
 * Uri.EscapeDataString, so spaces, ampersands and other reserved characters cannot break the query
 * string.
 */
using System;
using System.Diagnostics;

namespace FluentCleaner.Classic.Services
{
    public static class AppLinks
    {
        public const string GitHub   = "https://github.com/calvelio/FluentCleaner";
        public const string Issues   = "https://github.com/calvelio/FluentCleaner/issues";
        public const string Releases = "https://github.com/calvelio/FluentCleaner/releases";
        public const string Donate   = "https://www.paypal.com/donate/?hosted_button_id=YOUR_HOSTED_BUTTON_ID";
        public const string KoFi     = "https://ko-fi.com/calvelio";
        public const string Help     = "https://github.com/calvelio/FluentCleaner/blob/main/FluentCleaner.Classic/HELP.md";
        public const string Inspector = "https://calvelio.github.io/FluentCleaner/";

        /// <summary>
        /// Appends the edition and version as escaped query parameters to Inspector. For example,
        /// edition "Classic" and version "1.2 beta" give a URL ending in
        /// ?edition=Classic&amp;version=1.2%20beta.
        /// </summary>
        public static string CreateInspectorUrl(string edition, string version) =>
            $"{Inspector}?edition={Uri.EscapeDataString(edition)}&version={Uri.EscapeDataString(version)}";

        /// <summary>
        /// Builds a donation URL with a fixed item text and recipient. Because amount is an int, it
        /// is always written in whole units: 5 becomes &amp;amount=5.
        /// </summary>
        public static string CreatePayPalDonationUrl(int amount, string currency)
        {
            var item     = Uri.EscapeDataString("Support development of FluentCleaner Classic");
            var business = Uri.EscapeDataString("zaldero@calvelio.com");

            return $"https://www.paypal.com/cgi-bin/webscr?cmd=_donations" +
                   $"&business={business}" +
                   $"&amount={amount}" +
                   $"&currency_code={Uri.EscapeDataString(currency)}" +
                   $"&item_name={item}";
        }

        /// <summary>
        /// UseShellExecute lets the OS choose the handler for the address. Any exception from
        /// starting it is caught and dropped, so the caller gets no result either way.
        /// </summary>
        public static void Open(string url)
        {
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch { }
        }
    }
}
