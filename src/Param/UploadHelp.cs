/*
 * Transcribes a whole file on a thread-pool task. The ffmpeg steps run in a fixed order, each
 * reading the previous step's output in the temp folder: copy to tempt.mp3, convert to tempt.wav,
 * then cut into pieces. The pieces are then recognized one by one, and the text of each successful
 * piece is joined.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 整个文件的转写
    /// </summary>
    public static class UploadHelp
    {
        /// <summary>
        /// 在后台转写文件：复制、转成 16k wav、切成 60 秒的片段，再按顺序逐段以 devPid 识别。
        /// 没有语音的片段 (3301) 跳过；其他错误返回 SttCN 的错误文本
        /// </summary>
        public static Task<string> TransferUploadFile(string path, string devPid)
        {
            return Task.Run(() =>
            {
                Audiodeal.CopyFile(path);
                Audiodeal.ConvertVideo(Path.Combine(FilePath.TempPath, "tempt.mp3"));
                Audiodeal.CutFile();
                // This finds the audio### files that CutFile writes into the temp folder.
                string[] pieces = Directory.GetFiles(FilePath.TempPath, "audio*.wav");
                if (pieces.Length == 0)
                {
                    return ResourseUtils.FindResourceKey("Fileparsingerror");
                }
                // The three-digit padding makes ordinal order match the piece order. For example,
                // audio009 sorts before audio010.
                Array.Sort(pieces, StringComparer.Ordinal);
                List<string> texts = new List<string>();
                foreach (string piece in pieces)
                {
                    JObject reply = SttCN.Recognize(piece, devPid);
                    // No-speech pieces are checked first so they are skipped instead of ending the
                    // run.
                    if (reply != null && reply["err_no"].ToString() == "3301")
                    {
                        continue;
                    }
                    if (reply == null || reply["err_no"].ToString() != "0")
                    {
                        // The first failed piece ends the whole run, and any text gathered so far
                        // is dropped.
                        return SttCN.ToText(reply, "Networkexception");
                    }
                    // This joins the items of the result array into one string.
                    texts.Add(string.Concat(reply["result"]));
                }
                return string.Join(" ", texts);
            });
        }
    }
}
