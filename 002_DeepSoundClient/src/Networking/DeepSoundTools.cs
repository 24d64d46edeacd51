using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DeepSound.Networking
{
    internal static class DeepSoundTools
    {
        /// <summary>
        /// Posts the content with the shared client and gives the reply's body, whatever its status.
        /// </summary>
        internal static async Task<string> PostRequestApi(string url, HttpContent content)
        {
            var response = await DeepSoundApi.GetClient().PostAsync(url, content);
            return await response.Content.ReadAsStringAsync();
        }

        internal static void PrintConsole(string message, ConsoleColor color, int line)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(line + ": " + message);
        }
    }
}
