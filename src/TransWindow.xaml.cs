/*
 * Shows the text passed in from the speech window beside its translation. The constructor fills
 * the left box; Window_Loaded, Close, Back and Save are in TransWindow.Translation.cs. Subsection
 * cuts the text into chunks of at most 80 characters and calls GetTransResult once per chunk, in
 * order, handing each chunk over through the chunkText field. Each call appends the reply to
 * resultText and redraws the right box through the dispatcher.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace DRABEVIK
{
    /// <summary>
    /// TransWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TransWindow : Window
    {
        /// <summary>
        /// Window that Back shows again after this one closes.
        /// </summary>
        STTWindow sTTWindow;
        /// <summary>
        /// Raw text from the caller; Window_Loaded strips its line breaks and trims it before it is
        /// chunked.
        /// </summary>
        string str;
        /// <summary>
        /// Worker running Subsection; stays null when the text is empty, and Back and Close set it
        /// to null after aborting it.
        /// </summary>
        Thread th = null;
        public TransWindow(STTWindow sTTWindow,string str)
        {
            InitializeComponent();
            this.sTTWindow = sTTWindow;
            this.str = str;
            // Only the parameter is cleaned here, so the left box shows the text without line
            // breaks while the str field keeps them until Window_Loaded.
            str = str.Replace("\n", "").Replace("\r", "");

            // When the source code is "cmn-Hans-CN" and the ResourseUtils language index is 2, the
            // shared source setting is changed in place to "cmn-Hant-TW"; GetTransResult puts this
            // setting into every request URL.
            if (Param.InitialLanguage.GoogleTrans == "cmn-Hans-CN")
            {
                if (Param.ResourseUtils.getInstance().CurLanguage == 2)
                {
                    Param.InitialLanguage.GoogleTrans = "cmn-Hant-TW";
                }
            }
            FlowDocument mFlowDoc = new FlowDocument(new Paragraph(new Run(Param.ResourseUtils.FindResourceKey("Originaltext") + "：\n" + str))) { LineHeight = 30 };//限制行间距
            originalRich.Document = mFlowDoc;

        }

        /// <summary>
        /// Translated text gathered so far: each chunk's reply is appended, and a network failure
        /// replaces it with the Networkexception text.
        /// </summary>
        string resultText = string.Empty;
        private void Subsection()
        {
            int length = str.Length;
            int chunkLength = 80;
            if (length <= chunkLength)
            {
                chunkText = str;
                GetTransResult();
                
            }
            else
            {
                // Example: 200 characters give count 3, so the loop sends [0,80) and [80,160) and
                // the last call sends the 40 characters from 160; with exactly 160 characters
                // count is 2 and the tail chunk is a full 80.
                int i, count = (int)Math.Ceiling((double)length / chunkLength);
                for (i = 0; i < count - 1; i++)
                {
                    chunkText = str.Substring(i * chunkLength, chunkLength);
                    GetTransResult();
                }
                chunkText = str.Substring(i * chunkLength, str.Length - i * chunkLength);
                GetTransResult();
            }
        }
        /// <summary>
        /// chunkText holds the chunk GetTransResult sends next; chunkResult holds that chunk's
        /// reply.
        /// </summary>
        string chunkText=string.Empty;
        string chunkResult=string.Empty;
        /// <summary>
        /// Unreadable replies to the current chunk so far; GetTransResult asks again at most 3 times.
        /// </summary>
        int retry = 0;
    
        /// <summary>
        /// Posts chunkText with the source and target language codes in the query string, reads the
        /// Msg field of the JSON reply, appends it to resultText and redraws.
        /// </summary>
        private void GetTransResult()
        {

            string retString = string.Empty;
            var url = Properties.Settings.Default.TranslateServer + "/Translate/Handler.ashx?action=getTransRes&sign=YOUR_SIGN&time=1514425625&slang=" + Param.InitialLanguage.GoogleTrans + "&alang=" + Param.TransLanguage.TraLanguage;
            Console.WriteLine("{0}", url);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Timeout = 30000;
            try
            {
                StringBuilder builder = new StringBuilder();
                // The body is "&text=" followed by the percent-encoded chunk, so "a b" is sent as
                // "&text=a%20b".
                builder.Append("&");
                builder.AppendFormat("text={0}", Uri.EscapeDataString(chunkText));
                //构造一个Post请求的实体主体
                byte[] postData = Encoding.UTF8.GetBytes(builder.ToString());
                // ContentLength must be set to the UTF-8 byte count before the request stream is
                // opened.
                request.ContentLength = postData.Length;
                using (Stream writer = request.GetRequestStream())
                {
                    //把构造好的Post请求的实体主体放到请求流中
                    writer.Write(postData, 0, postData.Length);
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                // On a failed response the accumulated text is replaced by the error message;
                // Subsection still goes on to later chunks, whose replies are appended after it.
                resultText = Param.ResourseUtils.FindResourceKey("Networkexception");
                ShowResult();
                return;
            }
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                retString = reader.ReadToEnd();
            }
            try
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(retString);

                // A reply that is not a JSON object, or has no Msg, throws here, and the catch
                // calls this method again with the same chunkText, up to 3 times.
                chunkResult= jObject["Msg"].ToString() ;
                Console.WriteLine(">>>{0}", chunkResult);
                
                retry = 0;
                resultText += chunkResult;
                ShowResult();
            }
            catch(Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                if (retry++ < 3)
                {
                    GetTransResult();
                    return;
                }
                // 仍无法读取时按网络异常显示，继续下一段
                retry = 0;
                resultText = Param.ResourseUtils.FindResourceKey("Networkexception");
                ShowResult();
            }
            
           

        }
        /// <summary>
        /// Rebuilds the whole right-hand document from resultText on every call; Dispatcher.Invoke
        /// is needed because it runs on the worker thread, and it blocks that thread until the UI
        /// thread has drawn.
        /// </summary>
        private void ShowResult()
    {

        Console.WriteLine("---{0}", resultText);
        transRich.Dispatcher.Invoke(new Action(() => {
          

            FlowDocument mFlowDoc = new FlowDocument(new Paragraph(new Run(Param.ResourseUtils.FindResourceKey("Translation") + "：\n    " + resultText))) { LineHeight = 30 };//限制行间距
            transRich.Document = mFlowDoc;

        }));
    }


        

    }
}
