/*
 * Fetches a user record by sending the escaped name and password to the API and deserializing the
 * reply; nothing is cached, so each call reaches the server.
 */
using System;
using Newtonsoft.Json;
using Fentetra.Domain;
using Fentetra.Service.Util;

namespace Fentetra.Service
{
    public class UserService : ServiceBase
    {
        public static User GetUser(string username, string password)
        {
            string response = JsonUtil.GetJsonResponse(string.Format("{0}?client=winmobile&username={1}&password={2}&q=user", API_URL, EscapeQueryValue(username), EscapeQueryValue(password)));
            User user = JsonConvert.DeserializeObject<User>(response);

            return user;
        }

        /// <summary>
        /// Same escaping as in SpotService: null or empty gives an empty query value.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
        }
    }
}
