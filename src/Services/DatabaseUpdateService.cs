/*
 * Fetches two ini databases over HTTP and saves each in the application base directory, replacing
 * any existing copy; both public update methods share one helper that reads the whole response as
 * a string, writes it, then reports its length.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace FluentCleaner.Classic.Services
{
    /// <summary>
    /// Downloads Winapp2.ini and Winapp3.ini and writes them to the application
    /// directory.
    /// Returns the number of characters downloaded on success.
    /// </summary>
    public static class DatabaseUpdateService
    {
        private const string Winapp2Url =
            "https://downloads.example/cleaner/master/Winapp2.ini";
        private const string Winapp3Url =
            "https://downloads.example/community/master/Winapp3/Winapp3.ini";

        public static string Winapp2LocalPath   => Path.Combine(AppContext.BaseDirectory, "Winapp2.ini");
        public static string Winapp3LocalPath   => Path.Combine(AppContext.BaseDirectory, "Winapp3.ini");

        public static Task<long> UpdateWinapp2Async() => DownloadAsync(Winapp2Url, Winapp2LocalPath);
        public static Task<long> UpdateWinapp3Async() => DownloadAsync(Winapp3Url, Winapp3LocalPath);

        private static async Task<long> DownloadAsync(string url, string destination)
        {
            using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
            {
                // A non-success status or the 30-second timeout throws here, so the file is left
                // untouched and the exception reaches the caller.
                var content = await http.GetStringAsync(url);
                // Task.Run keeps the synchronous file write off the calling thread.
                await Task.Run(() => File.WriteAllText(destination, content));
                // This counts UTF-16 characters, not bytes written to disk.
                return content.Length;
            }
        }
    }
}
