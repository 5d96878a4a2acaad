using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using FluentCleaner.Models;

namespace FluentCleaner.Services
{
    /// <summary>
    /// Asks an OpenAI-compatible chat-completions endpoint, at the address, key and model saved on
    /// the AI page, what an entry cleans. The entry's name and its text as written in the database
    /// are sent; nothing else about the PC is.
    /// </summary>
    public static class ExplanationService
    {
        private const string SystemPrompt =
            "You explain entries of a Winapp2-format cleaner database to a user. Say in plain words " +
            "what the entry's program is, which files, folders and registry keys it deletes, and " +
            "whether deleting them loses anything the user may want to keep.";

        /// <summary>
        /// Returns the text of the first choice. A non-success status, a failed connection or a
        /// reply that is not a chat completion throws.
        /// </summary>
        public static async Task<string> ExplainAsync(CleanerEntry entry)
        {
            var s = AppSettings.Instance;
            var body = JsonSerializer.Serialize(new
            {
                model = s.AiModel,
                messages = new[]
                {
                    new { role = "system", content = SystemPrompt },
                    new { role = "user", content = "Entry: " + entry.Name + "\n\n" + entry.RawText }
                }
            });
            using (var http = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Post, s.AiEndpoint))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", s.AiApiKey);
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                using (var response = await http.SendAsync(request))
                {
                    response.EnsureSuccessStatusCode();
                    using (var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync()))
                        return doc.RootElement.GetProperty("choices")[0].GetProperty("message").GetProperty("content").GetString() ?? "";
                }
            }
        }
    }
}
