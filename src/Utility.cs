using System.Net;

namespace Raldavan
{
    public static class Utility
    {
        public static void PostTextToUrl(string url, string text)
        {
            using (var client = new WebClient())
            {
                client.UploadString(url, text);
            }
        }
    }
}
