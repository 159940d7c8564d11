/*
 * Sends a GET request to a web service and parses the JSON reply. When the reply's Code field is
 * not "0", the method calls itself to send the whole request again, so it returns only after the
 * service answers with "0".
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

namespace DRABEVIK.Tool
{
    class Regedit
    {
        public static void GetStrAccess()
        {
            string jsonStr = null;
            string code = null;
           string url = Properties.Settings.Default.LicenseServer + "/Handler.ashx?action=DevStc&dev=1";

            Console.WriteLine("Source = {0}", url);
            try
            {
                // SystemDefault lets the operating system choose the TLS version.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Timeout = 30000;
                request.Method = "GET";

                // The 30-second timeout set above applies while waiting for this response.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    jsonStr = reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message);
            }
            JObject jObject = JObject.Parse(jsonStr);
            code = jObject["Code"].ToString();
            if (code != "0")
            {
                GetStrAccess();
            }
            Console.WriteLine("4545" + code);
        }
    }
}
