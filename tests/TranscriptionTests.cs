using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DRABEVIK.Param;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DRABEVIK.Tests
{
    public class TranscriptionTests
    {
        const string Numbers = "one two three four five six seven eight nine ten. ";
        const string Park = "the weather is nice today and we are going to the park.";

        public TranscriptionTests()
        {
            StandIn.Start();
            FilePath.TempPath = StandIn.NewFolder();
            BaiduParam.APIAccessToken = Token.GetStrAccess();
        }

        static string[] Pieces()
        {
            // Sorting the names makes the expected piece list independent of the order the file
            // system returns them in.
            return Directory.GetFiles(FilePath.TempPath, "audio*.wav").Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public async Task SpokenMp3_OverAMinute_IsTranscribedPieceByPieceInOrder()
        {
            // 67 秒的数字之后说 Park：它只在第二段里
            string mp3 = StandIn.Speak(string.Concat(Enumerable.Repeat(Numbers, 20)) + Park, 0, Path.Combine(StandIn.NewFolder(), "talk.mp3"));

            string text = await UploadHelp.TransferUploadFile(mp3, "1737");

            Assert.Equal(new[] { "audio000.wav", "audio001.wav" }, Pieces());
            Assert.Contains("three", text);
            // Park must come after the last "three", which holds only if the second piece's text
            // was appended after the first's.
            Assert.True(text.LastIndexOf("three") < text.IndexOf("park"), text);
        }

        [Fact]
        public async Task SpokenWav_WithSilentLastPiece_KeepsTheSpeech()
        {
            string wav = StandIn.Speak(Park, 60, Path.Combine(StandIn.NewFolder(), "talk.wav"));

            string text = await UploadHelp.TransferUploadFile(wav, "1737");

            // A few seconds of speech plus 60 s of padding runs past one minute, so a second,
            // nearly silent piece is cut; the text must still keep the first piece's words.
            Assert.Equal(new[] { "audio000.wav", "audio001.wav" }, Pieces());
            Assert.Contains("going to the park", text);
        }

        [Fact]
        public void SttCN_GivesTheResultArrayThatPostFileCNStrips()
        {
            // PostFileCN 的步骤：复制、转码、切分，再识别每一段
            Audiodeal.CopyFile(StandIn.Speak(Park, 0, Path.Combine(StandIn.NewFolder(), "park.wav")));
            Audiodeal.ConvertVideo(Path.Combine(FilePath.TempPath, "tempt.mp3"));
            Audiodeal.CutFile();

            JArray result = JArray.Parse(SttCN.GetStrText(Path.Combine(FilePath.TempPath, "audio000.wav")));

            Assert.Contains("going to the park", (string)result.Single());
        }
    }
}
