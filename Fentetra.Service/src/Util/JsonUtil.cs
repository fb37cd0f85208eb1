using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Fentetra.Domain;

namespace Fentetra.Service.Util
{
    public class JsonUtil
    {
        /// <summary>
        /// Gets the body of the url as text. When the body is the server's error object, it throws
        /// with the server's error_message, so no service caches or parses an error.
        /// </summary>
        public static string GetJsonResponse(string url)
        {
            string json;
            var request = (HttpWebRequest)WebRequest.Create(url);
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                json = reader.ReadToEnd();
            }

            if (json.TrimStart().StartsWith("{") && json.Contains("\"error_id\""))
            {
                JObject o = JObject.Parse(json);
                if (o["error_id"] != null && o["error_message"] != null)
                {
                    var error = new Error((int)o["error_id"], (string)o["error_message"]);
                    throw new Exception(error.error_message);
                }
            }

            return json;
        }
    }
}
