/*
 * Requests an access token from the speech server using the client-credentials grant and returns
 * it. The token and its absolute expiry in Unix seconds are saved to token.dat. On a web failure
 * the saved token is empty and the expiry is the current time.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 语音服务的访问令牌
    /// </summary>
    public static class Token
    {
        //语音服务的 API Key 与 Secret Key
        private const string ApiKey = "YOUR_API_KEY";
        private const string SecretKey = "YOUR_SECRET_KEY";

        /// <summary>
        /// 取访问令牌并写入 token.dat：第一行令牌，第二行到期时间 (Unix 秒)
        /// </summary>
        public static string GetStrAccess()
        {
            string token = string.Empty;
            // Starting from the current time makes a success give an absolute expiry. For example,
            // 1,000,000 plus an expires_in of 2,592,000 gives 3,592,000.
            int expires = Audiodeal.CurrentTimeToSecond();
            try
            {
                using (WebClient client = new WebClient())
                {
                    string url = Properties.Settings.Default.SpeechServer + "/oauth/2.0/token?grant_type=client_credentials&client_id=" + ApiKey + "&client_secret=" + SecretKey;
                    JObject reply = JObject.Parse(client.UploadString(url, ""));
                    token = reply["access_token"].ToString();
                    expires += (int)reply["expires_in"];
                }
            }
            catch (WebException ex)
            {
                // 取不到时令牌为空且已到期，下次启动重新获取
                Console.WriteLine(ex.Message);
            }
            // token.dat is a relative path, so it lands in the current working directory. It is
            // rewritten after failures too.
            File.WriteAllLines("token.dat", new string[] { token, expires.ToString() });
            return token;
        }
    }
}
