/*
 * Plays a chosen media file, keeps a daily usage total in an INI file, and gets a transcript into
 * the rich text box. It can save that transcript, pass it to a translation window, or send it for
 * a server-side summary. On load, the upload path (PutObject) sends the whole file and shows the
 * returned text. PostFileCN and PostFile instead cut the audio into numbered wav segments and
 * recognise them, in parallel tasks or one at a time. Both segment paths write into the shared
 * recognizedText slots and show partial text as each segment completes. They are coordinated
 * through the endStatus, canRecognition, i and count fields, which ReStt_Click and Goback reset or
 * tear down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DRABEVIK.Param;
using DRABEVIK.Tool;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRABEVIK
{
	/// <summary>
	/// STTWindow.xaml 的交互逻辑
	/// </summary>
	public partial class STTWindow : Window
	{
		private BaiduParam baiduapi = new BaiduParam();
		/// <summary>
		/// Set in Window_Loaded to the first file ending in "mp3" under TextPath; it stays empty
		/// when there is none.
		/// </summary>
		private string filePath = string.Empty;
		/// <summary>
		/// Segment files matching "audio*" in TempPath; their count sizes recognizedText, the task
		/// array and the countdown.
		/// </summary>
		private string[] recogFile;
		private string reconStr = string.Empty;
		/// <summary>
		/// Holds the total duration after MediaOpened, then the current playback position after
		/// each timer tick.
		/// </summary>
		private double timeCount = 0;
		private bool playStatus = true;
		/// <summary>
		/// Acts as a gate for PostFile's loop: a recognised segment sets it true, and ShowRichText
		/// sets it back to false once the text is on screen.
		/// </summary>
		private bool canRecognition = false;
		/// <summary>
		/// ReStt_Click resets it to 0; PostFileCN continues only while it is not above the segment
		/// count.
		/// </summary>
		private int state = 0;
		/// <summary>
		/// One slot per segment, filled by index, so the text follows segment order whatever order
		/// the replies arrive in. Slots still null add nothing when concatenated.
		/// </summary>
		private string[] recognizedText = null;
		private string displaytext = string.Empty;

		/// <summary>
		/// Created with the segment count; each MyHttpRequest that finishes signals once, and
		/// PostFileCN waits on it.
		/// </summary>
		private CountdownEvent count = null;
		private Task[] task = null;

		/// <summary>
		/// Expected wav paths, indexed by task number so that task k reads segment k.
		/// </summary>
		private List<string> segmentFiles = new List<string>();

		private int doneCount = 0;
		/// <summary>
		/// Next segment index for PostFile; it persists between calls, which is why ReStt_Click
		/// sets it back to 0.
		/// </summary>
		private int i = 0;
		private bool failed = false;
		/// <summary>
		/// Once true, MyHttpRequest calls still running return before storing text or signalling.
		/// </summary>
		private bool endStatus = false;

		private Thread postThread = null;
		private Thread showThread = null;
		private IniFileUtils iniFileUtils;

		private bool regstatus = true;
		/// <summary>
		/// Ticks every second once MediaOpened starts it, moving the slider and the position label.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
		private int retryLimit = 13;


		/// <summary>
		/// Keys in the UserInfo section: PSE_PC holds the generated account id, Time the seconds of
		/// media opened today, and ToDay the yyyyMMdd day that Time belongs to.
		/// </summary>
		private string Settinginifilename = "Setting.ini";
		private string UserIniSec = "UserInfo";
		private string UserIniPSE_PC = "PSE_PC";

		private string UserIniTime = "Time";
		private string UserIniToDay = "ToDay";
		private int rep = 0;

		public STTWindow()
		{
			this.InitializeComponent();
			if (iniFileUtils == null)
			{
				iniFileUtils = new IniFileUtils(null, Settinginifilename);
			}
			// FilePath1 must be an absolute path or URI, because it is parsed with
			// UriKind.Absolute.
			mediaElement.Source = new Uri(FilePath.FilePath1, UriKind.Absolute);

			mediaElement.Play();
			if (!String.IsNullOrWhiteSpace(FilePath.UrlPath))
			{
				// DownloadFile is synchronous, so the constructor does not return until the photo
				// is saved, and a failed download throws out of the constructor.
				using (WebClient w = new WebClient())
				{
					w.DownloadFile(FilePath.UrlPath, FilePath.PhotoPath);
				}
			}
		}

		/// <summary>
		/// Sets up the controls and the daily counter, then starts the upload transcription if
		/// today's total allows it.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			playBtn.Visibility = Visibility.Visible;
			pauseBtn.Visibility = Visibility.Hidden;
			SummaryBtn.IsEnabled = false;
			// Setting SelectedIndex raises ComboBox_SelectionChanged, which stores the initial
			// translation language.
			if (InitialLanguage.Dev_pid.Contains("1737"))
			{
				comBoBox.SelectedIndex = 29;
			}
			else
			{ comBoBox.SelectedIndex = 11; }
			string[] tempfiles = Directory.GetFiles(FilePath.TempPath, "temp*", SearchOption.AllDirectories);

			// content1 stays visible while work is in progress and is hidden by ShowRichText or by
			// an error path.
			content1.Dispatcher.Invoke(new Action(() =>
			{
				content1.Visibility = Visibility.Visible;
			}));
			playBtn.Content = "暂停";
			playStatus = true;
			playBtn.Visibility = Visibility.Hidden;
			pauseBtn.Visibility = Visibility.Visible;
			string preday = iniFileUtils.ReadString(UserIniSec, UserIniToDay, "");
			string day = DateTime.Now.ToString("yyyyMMdd");
			// The stored day is compared with today's yyyyMMdd, so a different day resets Time to
			// 0 and the total covers one calendar day.
			if (preday == "" || preday != day)
			{
				
				iniFileUtils.WriteInteger(UserIniSec, UserIniTime, 0);
				iniFileUtils.WriteString(UserIniSec, UserIniToDay, day);
			}
			int cur_time = iniFileUtils.ReadInteger(UserIniSec, UserIniTime, 0);			
			// The limit is 5 * 3600 = 18000 seconds. For example, opening files of 17000 s and
			// 2000 s stores 19000, and the next load shows the error instead of transcribing.
			if (cur_time <= 5 * 3600)
			{
			PutObject();
			}
			else
			{
				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Todaytimeerror"), "",
											MessageBoxButton.OK, MessageBoxImage.Error);
			}

			string[] mp3files = Directory.GetFiles(FilePath.TextPath, "*mp3", SearchOption.AllDirectories);
			if (mp3files.Length != 0)
			{
				filePath = mp3files[0];
			}
			ChLabel.Content = InitialLanguage.RegnitionLanguage;
		}

		/// <summary>
		/// Uses the opened media's length to set the slider range, start the timer and add to the
		/// daily usage total.
		/// </summary>
		private void MediaElement_MediaOpened(object sender, RoutedEventArgs e)
		{
			mediaElement.Play();
			Console.WriteLine("{0}", mediaElement.NaturalDuration.TimeSpan.TotalSeconds);
			sliderPosition.Maximum = mediaElement.NaturalDuration.TimeSpan.TotalSeconds;
			timer.Interval = TimeSpan.FromSeconds(1);
			timer.Tick += Timer_tick;
			timer.Start();
			timeCount = mediaElement.NaturalDuration.TimeSpan.TotalSeconds;
			int itimecount = iniFileUtils.ReadInteger(UserIniSec, UserIniTime, 0);
			// The duration is truncated before it is added, so a 3725.9 s file adds 3725 to Time.
			itimecount = itimecount + (int)timeCount;
			iniFileUtils.WriteInteger(UserIniSec, UserIniTime, itimecount);

			// For 3725 s: hours 1, minutes 62.08 % 60 → 2, seconds 5, giving "01:02:05". The
			// seconds are truncated like the hours and minutes, so 59.6 s shows "00:00:59".
			totalTimeLabel.Content = string.Format("{0:00}:{1:00}:{2:00}",
				(int)(timeCount / 3600),
				(int)(((timeCount / 60) < 60) ? (int)(timeCount / 60) : ((timeCount / 60) % 60)),
				(int)(timeCount % 60));
		}


		private void MediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
		{
			System.Windows.MessageBox.Show("播放异常!");
		}
		/// <summary>
		/// Setting the slider to 0 raises Slider_ValueChanged, which also seeks the stopped media
		/// back to the start.
		/// </summary>
		private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
		{
			mediaElement.Stop();
			playStatus = false;
			sliderPosition.Value = 0;
			playBtn.Visibility = Visibility.Visible;
			pauseBtn.Visibility = Visibility.Hidden;
		}

		private void Timer_tick(object sender, EventArgs e)
		{
			// The handler is detached while the tick moves the slider, so only the user's and
			// MediaEnded's changes seek the media.
			sliderPosition.ValueChanged -= Slider_ValueChanged;
			sliderPosition.Value = mediaElement.Position.TotalSeconds;
			sliderPosition.ValueChanged += Slider_ValueChanged;

			// Uses the same hh:mm:ss arithmetic as the total label, applied to the current
			// position.
			timeCount = mediaElement.Position.TotalSeconds;
			propessLabel.Content = string.Format("{0:00}:{1:00}:{2:00}",
					(int)(timeCount / 3600),
					(int)(((timeCount / 60) < 60) ? (int)(timeCount / 60) : ((timeCount / 60) % 60)),
				   (int)(timeCount % 60));
		}

		/// <summary>
		/// playStatus guards both toggle handlers, so a second click on a button already in that
		/// state does nothing.
		/// </summary>
		private void PlayBtn_Click(object sender, RoutedEventArgs e)
		{
			if (playStatus == false)
			{
				mediaElement.Play();
				playBtn.Content = "暂停";
				playStatus = true;
				playBtn.Visibility = Visibility.Hidden;
				pauseBtn.Visibility = Visibility.Visible;
			}
		}

		private void PauseBtn_Click(object sender, RoutedEventArgs e)
		{
			if (playStatus == true)
			{
				playBtn.Content = "播放";
				mediaElement.Pause();
				playStatus = false;
				playBtn.Visibility = Visibility.Visible;
				pauseBtn.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Seeks to the slider value in seconds, the same unit as sliderPosition.Maximum.
		/// </summary>
		private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			mediaElement.Position = TimeSpan.FromSeconds(sliderPosition.Value);
		}

		/// <summary>
		/// Builds the segments, recognises all of them at once with one task each, blocks until
		/// every task signals, and then shows the joined text.
		/// </summary>
		private void PostFileCN()
		{
			// The per-host connection limit is raised so that the parallel segment requests are
			// not queued behind a few connections.
			System.Net.ServicePointManager.DefaultConnectionLimit = 512;

			Audiodeal.CopyFile(FilePath.FilePath1);
			string tempfilename = FilePath.TempPath + "\\" + "tempt.mp3";
			Audiodeal.ConvertVideo(tempfilename);
			Audiodeal.CutFile();

			recogFile = Directory.GetFiles(FilePath.TempPath, "audio*", SearchOption.TopDirectoryOnly);

			// Names are rebuilt with a three-digit index: 7 gives audio007.wav, 42 gives
			// audio042.wav and 123 gives audio123.wav. This matches the files only if CutFile
			// numbers them from 000 without gaps.
			for (int i = 0; i < recogFile.Length; i++)
			{
				if (i < 10)
				{
					segmentFiles.Add(FilePath.TempPath + "\\" + "audio00" + i.ToString() + ".wav");
				}
				else if (i < 100)
				{
					segmentFiles.Add(FilePath.TempPath + "\\" + "audio0" + i.ToString() + ".wav");
				}
				else { segmentFiles.Add(FilePath.TempPath + "\\" + "audio" + i.ToString() + ".wav"); }
			}
			// No segments means the conversion produced nothing, so the busy indicator is hidden
			// and an error is shown.
			if (recogFile.Length == 0)
			{
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.richTextBox1.IsReadOnly = false;
					content1.Visibility = Visibility.Hidden;
				}));

				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Fileparsingerror"), "", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			else
			{
				recognizedText = new string[recogFile.Length];


				if (state <= recogFile.Length)
				{
					if (canRecognition == false)
					{
						// Each task receives its index as boxed state, which MyHttpRequest unboxes
						// to pick its segment and result slot.
						count = new CountdownEvent(recogFile.Length);
						task = new Task[recogFile.Length];
						for (int i = 0; i < task.Length; i++)
						{
							failed = false;
							task[i] = new Task(MyHttpRequest, i);

							task[i].Start();

						}
						// This thread blocks here until every task has called Signal.
						count.Wait();

						// Set before joining so that any request still running stops writing into
						// the array being read.
						endStatus = true;
						foreach (string s in recognizedText)
						{
							Console.WriteLine("city " + s);
							displaytext += s;
						}
						this.ShowRichText(displaytext);
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							this.richTextBox1.IsReadOnly = false;
						}));
						content1.Dispatcher.Invoke(new Action(() => content1.Visibility = Visibility.Hidden));
						string message = "文本转写完成";

						System.Windows.MessageBox.Show(message, ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
						postThread.Abort();
						postThread = null;
					}
					else
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Pairs the window with a segment index, so MyHttpRequest can be started through the
		/// parameterless ThreadProc.
		/// </summary>
		public class ThreadTest
		{
			private STTWindow sTTWindow;
			private readonly int index;

			public ThreadTest(STTWindow sTTWindow, int index)
			{
				this.sTTWindow = sTTWindow;
				this.index = index;
			}

			public void ThreadProc()
			{
				sTTWindow.MyHttpRequest(index);
			}
		}
		/// <summary>
		/// Runs as one pool task per segment; state is the boxed segment index. It retries while
		/// the reply equals the "Networkexception" text and the connection check passes, up to
		/// retryLimit times. With 13 that is 1 + 13 = 14 calls before the segment is marked
		/// failed.
		/// </summary>
		private void MyHttpRequest(object state)
		{
			int retryCount = 0;
			int index = (int)state;
			string strtext = SttCN.GetStrText(segmentFiles[index]);
			// Checked again after the first call, because Goback or the end of PostFileCN may have
			// set endStatus while the request was running.
			if (endStatus)
			{
				return;
			}
			while (strtext == ResourseUtils.FindResourceKey("Networkexception"))
			{
				if (Tool.Internet.IsConnectInternet() && retryCount < retryLimit)
				{
					Console.WriteLine(retryCount);
					strtext = SttCN.GetStrText(segmentFiles[index]);
				}
				else
				{
					strtext = ResourseUtils.FindResourceKey("Thenetworkisabnormal");
					failed = true;
					break;
				}
				retryCount++;
			}
			if (endStatus)
			{
				return;
			}
			// Strips the bracketed list wrapping and turns quotes into spaces. For example,
			// "[\r\n\"hello\"\r\n]" becomes " hello ", then "hello" after Trim.
			strtext = strtext.Replace("[" + "\r\n", "").Replace("\r\n" + "]", "").Replace("\"", " ");
			strtext = strtext.Trim();
			// A UTF-8 round trip leaves well-formed text unchanged and replaces lone surrogates
			// with U+FFFD.
			strtext = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(strtext));
			Console.WriteLine(">>>{0}", index);
			recognizedText[index] = strtext;

			doneCount++;

			string displaystr = string.Empty;
			// Joins every slot filled so far, so the box shows the finished segments in order,
			// with the gaps closed up.
			foreach (String l in recognizedText)
			{

				displaystr = displaystr + l;
			}

			ShowRichText(displaystr, false);

			// Signal is reached once per task that was not stopped by endStatus.
			count.Signal();
		}


		/// <summary>
		/// Called from worker tasks and from the UI thread. Invoke waits for its delegate, so a
		/// background caller stays blocked until the message box inside it is dismissed. The
		/// per-segment calls pass done = false, which shows the text without the message box.
		/// </summary>
		private void ShowRichText(string text, bool done = true)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
			}));
			text = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(text));
			// CurLanguage 2 converts the text to Traditional Chinese before display.
			if (ResourseUtils.getInstance().CurLanguage == 2)
			{
				text = Microsoft.VisualBasic.Strings.StrConv(text, VbStrConv.TraditionalChinese, 0);
			}

			richTextBox1.Dispatcher.Invoke(new Action(() =>
			{
				richTextBox1.Document.Blocks.Clear();
				// The document is rebuilt each call, with a leading line break, a four-space
				// indent and a line height of 30.
				FlowDocument document = new FlowDocument(new Paragraph(new Run("\r\n" + "    " + text))) { LineHeight = 30 };
				richTextBox1.Focus();
				richTextBox1.ScrollToEnd();
				richTextBox1.Document = document;
				richTextBox1.CaretPosition = document.ContentEnd;

				content1.Dispatcher.Invoke(new Action(() =>
				{
					content1.Visibility = Visibility.Hidden;
				}));
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.richTextBox1.IsReadOnly = false;
				}));
				if (done)
				{
					System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Texttranslationcompleted"));
				}
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					SummaryBtn.IsEnabled = true;
				}));
			}));
			// Runs after the synchronous Invoke returns, so PostFile's loop moves on only once the
			// text is displayed.
			canRecognition = false;
		}


		/// <summary>
		/// Called from UI handlers, so the await resumes on the dispatcher and ShowRichText runs
		/// its Invoke inline on the UI thread.
		/// </summary>
		public async void PutObject()
		{

			string text = await UploadHelp.TransferUploadFile(FilePath.FilePath1, InitialLanguage.Dev_pid);
			ShowRichText(text);
		}


		/// <summary>
		/// Recognises segments one at a time on the calling thread, showing the text after each
		/// one.
		/// </summary>
		private void PostFile()
		{
			Audiodeal.CopyFile(FilePath.FilePath1);
			string tempfilename = FilePath.TempPath + "\\" + "tempt.mp3";
			Audiodeal.ConvertVideo(tempfilename);
			Audiodeal.CutFile();

			recogFile = Directory.GetFiles(FilePath.TempPath, "audio*", SearchOption.TopDirectoryOnly);

			if (recogFile.Length == 0)
			{
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.richTextBox1.IsReadOnly = false;
					content1.Visibility = Visibility.Hidden;
				}));

				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Fileparsingerror"), "", MessageBoxButton.OK, MessageBoxImage.Error);

			}
			else
			{
				recognizedText = new string[recogFile.Length];


				// Trace for 3 segments: i runs 0, 1 and 2 through the else branch, then i == 3
				// takes the finishing branch, which raises i to 4 and breaks.
				while (i <= recogFile.Length)
				{
					if (canRecognition == false)
					{
						if (i == recogFile.Length)
						{
							i++;
							canRecognition = true;
							endStatus = true;
							content1.Dispatcher.Invoke(new Action(() => content1.Visibility = Visibility.Hidden));
							this.Dispatcher.BeginInvoke(new Action(() =>
							{
								this.richTextBox1.IsReadOnly = false;
							}));
							System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Texttranslationcompleted"));
							this.Dispatcher.BeginInvoke(new Action(() =>
							{
								SummaryBtn.IsEnabled = true;
							}));
							postThread.Abort();
							postThread = null;
							break;
						}
						else
						{
							if (i < 10)
							{
								// The segment path is passed through the static
								// BaiduParam.APIRecord before STT.GetStrText is called.
								BaiduParam.APIRecord = FilePath.TempPath + "\\" + "audio00" + i.ToString() + ".wav";
							}
							else if (i < 100)
							{
								BaiduParam.APIRecord = FilePath.TempPath + "\\" + "audio0" + i.ToString() + ".wav";
							}
							else { BaiduParam.APIRecord = FilePath.TempPath + "\\" + "audio" + i.ToString() + ".wav"; }
							// The index is advanced before recognition, so the result goes in slot
							// i - 1.
							i++;
							reconStr = STT.GetStrText();
							// A reply equal to the Unknownerror2 text leaves canRecognition false
							// and the slot null, so the loop goes straight on to the next segment.
							if (reconStr != ResourseUtils.FindResourceKey("Unknownerror2"))
							{
								reconStr = reconStr.Replace("[" + "\r\n", "").Replace("\r\n" + "]", "").Replace("\"", " ");
								reconStr = reconStr.Trim();
								canRecognition = true;
								recognizedText[i - 1] = reconStr;
								// With more than one segment, a last slot holding "3301" followed
								// by the Unknownerror2 text is blanked before display.
								if (recogFile.Length > 1 && recognizedText[recogFile.Length - 1] == "3301" + ResourseUtils.FindResourceKey("Unknownerror2"))
								{
									recognizedText[recogFile.Length - 1] = "";
								}
								string displaystr = string.Empty;
								foreach (String s in recognizedText)
								{

									displaystr = displaystr + s;
								}
								ShowRichText(displaystr, false);

							}
						}

					}
				}

			}
		}

		/// <summary>
		/// Hides this window and hands the plain text of the document, together with this window,
		/// to TransWindow.
		/// </summary>
		private void TransBtn_Click(object sender, RoutedEventArgs e)
		{
			TextRange textrange = new TextRange(richTextBox1.Document.ContentStart, richTextBox1.Document.ContentEnd);
			this.Visibility = Visibility.Hidden;
			TransWindow transwindow = new TransWindow(this, textrange.Text);
			transwindow.Show();
		}
		/// <summary>
		/// Runs only when content1 is hidden, meaning no transcription is being shown as in
		/// progress. It clears shared state and uploads again.
		/// </summary>
		private void ReStt_Click(object sender, RoutedEventArgs e)
		{
			if (content1.Visibility == Visibility.Hidden)
			{
				content1.Visibility = Visibility.Visible;
				recognizedText = null;
				displaytext = string.Empty;
				richTextBox1.Document.Blocks.Clear();
				state = 0;
				i = 0;
				canRecognition = false;
				endStatus = false;
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.richTextBox1.IsReadOnly = true;
				}));
				PutObject();
			}
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			// Ends the whole process, not just this window.
			Environment.Exit(0);
		}

		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				DragMove();
			}
		}

		private void BackBtn_Click(object sender, RoutedEventArgs e)
		{
			Goback();
		}

		/// <summary>
		/// endStatus is set first so that running requests stop writing. The thread and countdown
		/// are then torn down, and the first open MainWindow is shown.
		/// </summary>
		private void Goback()
		{
			this.Close();
			endStatus = true;
			if (postThread != null)
			{
				postThread.Abort();
				postThread = null;
				if (count != null)
				{
					count.Dispose();
					count = null;
				}
				task = null;
			}
			if (state == 0)
			{
				// First() throws if no MainWindow is open.
				MainWindow mw = Application.Current.Windows.OfType<MainWindow>().First();
				mw.Show();
			}
			else
			{
				MainWindow mw = Application.Current.Windows.OfType<MainWindow>().First();
				mw.Show();
			}
			this.Close();
		}

		private void PartMin_Click(object sender, RoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
		}

		/// <summary>
		/// Empty or whitespace-only text saves nothing.
		/// </summary>
		private void SaveBtn_Click(object sender, RoutedEventArgs e)
		{
			TextRange textrange = new TextRange(richTextBox1.Document.ContentStart, richTextBox1.Document.ContentEnd);
			string temstr = textrange.Text.Trim();
			if (string.IsNullOrEmpty(temstr))
			{
			}
			else
			{
				temstr = "    " + temstr;
				if (!Directory.Exists(FilePath.TextPath))
				{
					Directory.CreateDirectory(FilePath.TextPath);
				}

				String path = string.Empty;
				string googletrans = InitialLanguage.GoogleTrans;
				// Takes the last two characters of the code, so "cmn-Hans-CN" gives "CN" and a
				// name like AudioTranscription text + yyyyMMddHHmmss + "CN.txt". A code shorter
				// than two characters throws.
				googletrans = googletrans.Substring(googletrans.Length - 2);

				path = FilePath.TextPath + "\\" + ResourseUtils.FindResourceKey("AudioTranscription") + DateTime.Now.ToString("yyyyMMddHHmmss") + googletrans + ".txt";
				if (googletrans.Contains("CN"))
				{
					//  以utf-8 编码 追加写数据
					using (StreamWriter sw = new StreamWriter(path, true, UTF8Encoding.UTF8))
					{
						sw.WriteLine(temstr);
						sw.Close();
					}
				}
				else
				{
					//  以utf-8 编码 写数据 会覆盖原文本内容
					using (StreamWriter sw = new StreamWriter(path))
					{
						sw.WriteLine(temstr);
						sw.Close();
					}
				}
				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Savesuccessfully"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}

		/// <summary>
		/// Each character comes from 4 random bytes masked to a non-negative int. An even value
		/// gives a digit (12 → '2'), and an odd value gives a capital letter (7 → 'A' + 7 = 'H').
		/// </summary>
		private string GenerateCheckCode(int codeCount)
		{
			string str = string.Empty;
			byte[] buffer = new byte[4];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				for (int i = 0; i < codeCount; i++)
				{
					char ch;
					random.GetBytes(buffer);
					int num = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
					if ((num % 2) == 0)
					{
						ch = (char)(0x30 + ((ushort)(num % 10)));
					}
					else
					{
						ch = (char)(0x41 + ((ushort)(num % 0x1a)));
					}
					str = str + ch.ToString();
				}
			}
			return str;
		}


		/// <summary>
		/// Logs in with the persisted account id to get a token, then starts the summary request
		/// without awaiting it. It returns before the summary completes, and GetSummaryResultAsync
		/// calls SummaryEnd when it finishes.
		/// </summary>
		string GetSummarytoken()
		{
			string responseText = string.Empty;
			TextRange textrange = new TextRange(richTextBox1.Document.ContentStart, richTextBox1.Document.ContentEnd);
			string temstr = textrange.Text.Trim();
			if (string.IsNullOrEmpty(temstr))
			{
				SummaryEnd();
				return responseText;
			}

			if (iniFileUtils == null)
			{
				iniFileUtils = new IniFileUtils(null, Settinginifilename);
			}
			string PSE_PC = iniFileUtils.ReadString(UserIniSec, UserIniPSE_PC, "");
			// The id is generated once as "PSE_PC_" plus 6 characters and then reused from the INI
			// file.
			if (PSE_PC == "")
			{
				PSE_PC = "PSE_PC_" + GenerateCheckCode(6);
				iniFileUtils.WriteString(UserIniSec, UserIniPSE_PC, PSE_PC);
			}

			string url = Properties.Settings.Default.SummaryServer + "/login/account2?account=" + PSE_PC + "&companyType=PCSTT";
			Console.WriteLine($"{url}");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "Get";
			request.Timeout = 3000;
			try
			{
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				Stream myResponseStream = response.GetResponseStream();
				using (StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8))
				{
					responseText = myStreamReader.ReadToEnd();
					JObject jobresult = (JObject)JsonConvert.DeserializeObject(responseText);
					// The data field is itself a JSON object; its text is parsed again to read the
					// token.
					if (jobresult["code"].ToString() == "200")//成功
					{
						JObject jobj = (JObject)JsonConvert.DeserializeObject(jobresult["data"].ToString());
						GetSummaryResultAsync(temstr, jobj["token"].ToString());
					}
					else
					{
						System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Unknownerror7"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
						SummaryEnd();
					}
				}
			}
			catch (Exception ee)
			{
				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Unknownerror7"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
				SummaryEnd();
				responseText = ee.Message;
			}
			return responseText;
		}

		// 摘要请求结束（成功或失败）后收起等待提示，按钮恢复可用，可再次摘要
		private void SummaryEnd()
		{
			SummaryLoading.Visibility = Visibility.Collapsed;
			transBtn.IsEnabled = true;
			SummaryBtn.IsEnabled = true;
		}


		/// <summary>
		/// Posts the text as JSON with the token header and a 30 s timeout. On code "200" it writes
		/// the summary to a timestamped file and opens ListWindow on that file.
		/// </summary>
		async Task<string> GetSummaryResultAsync(string str, string token)
		{
			string result = string.Empty;
			//接口地址
			string url = Properties.Settings.Default.SummaryServer + "/AI/VIPSumUpLg";

			Dictionary<string, string> paramDic = new Dictionary<string, string>();
			string path = string.Empty;
			string fileName;
			fileName = ResourseUtils.FindResourceKey("Summary") + DateTime.Now.ToString("yyyyMMddHHmmss") + InitialLanguage.Dev_pid + ".txt";
			path = FilePath.TextPath + "\\" + fileName;

			//参数添加
			paramDic.Add("content", str);
			paramDic.Add("format", "false");
			paramDic.Add("language", InitialLanguage.Dev_pid);
			paramDic.Add("textIs", "false");
			paramDic.Add("textName", fileName);
			//参数序列化
			string jsonParam = JsonConvert.SerializeObject(paramDic);
			string responseString = "";
			try
			{
				using (HttpClient client = new HttpClient())
				{
					client.DefaultRequestHeaders.Add("token", token);
					client.Timeout = TimeSpan.FromSeconds(30);

					HttpContent content = new StringContent(jsonParam, Encoding.UTF8, "application/json");
					HttpResponseMessage response = await client.PostAsync(url, content);

					result = await response.Content.ReadAsStringAsync();

					if (!Directory.Exists(FilePath.TextPath))
					{
						Directory.CreateDirectory(FilePath.TextPath);
					}

					JObject jobresult = (JObject)JsonConvert.DeserializeObject(result);
					if (jobresult["code"].ToString() == "200")
					{
						JObject job = (JObject)JsonConvert.DeserializeObject(jobresult["data"].ToString());
						// A Dev_pid containing "zh" appends with a byte-order mark; any other
						// value writes without one.
						if (InitialLanguage.Dev_pid.Contains("zh"))
						{
							using (StreamWriter sr = new StreamWriter(path, true, UTF8Encoding.UTF8))
							{
								sr.WriteLine(job["data"]);
								sr.Close();
							}
						}
						else
						{
							using (StreamWriter sw = new StreamWriter(path))
							{
								sw.WriteLine(job["data"]);
								sw.Close();
							}
						}
						System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("GenerateSuccess"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
						this.Hide();
						ListWindow listWindows = new ListWindow(fileName);
						listWindows.Show();
					}
					else
					{
						System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Unknownerror7"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
					}


				}
			}
			catch (Exception)
			{
				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Unknownerror7"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
				responseString = "500";
			}
			// Runs after success, a failure reply or an exception, so the loading state is always
			// cleared. The method returns "" or, after an exception, "500".
			SummaryEnd();
			return responseString;

		}


		/// <summary>
		/// A blocking version of the summary request that maps the GoogleTrans code to a language
		/// value, defaulting to 16k_zh. It returns the raw reply or "500", and does not call
		/// SummaryEnd.
		/// </summary>
		string GetSummaryResult(string str, string token)
		{
			string responseString = string.Empty;
			//接口地址
			string strUrl = Properties.Settings.Default.SummaryServer + "/AI/VIPSumUpLg";

			Dictionary<string, string> paramDic = new Dictionary<string, string>();
			string fileName;
			string language = "16k_zh";
			if (InitialLanguage.GoogleTrans == "cmn-Hans-CN")
			{
				language = "16k_zh";
			}
			if (InitialLanguage.GoogleTrans == "en-US")
			{
				language = "16k_en";
			}
			if (InitialLanguage.GoogleTrans == "yue-Hant-HK")
			{
				language = "16k_yue";
			}
			string path = string.Empty;

			string googletrans = InitialLanguage.GoogleTrans;
			googletrans = googletrans.Substring(googletrans.Length - 2);

			fileName = "摘要总结" + DateTime.Now.ToString("yyyyMMddHHmmss") + googletrans + ".txt";
			path = FilePath.TextPath + "\\" + fileName;

			//参数添加
			paramDic.Add("content", str);
			paramDic.Add("format", "false");
			paramDic.Add("language", language);
			paramDic.Add("textIs", "false");
			paramDic.Add("textName", fileName);
			//参数序列化
			string jsonParam = JsonConvert.SerializeObject(paramDic);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
			request.Method = "POST";
			request.Headers.Add("token", token);
			request.ContentType = "application/json;charset=UTF-8";

			request.ServicePoint.Expect100Continue = false;
			byte[] buffer = Encoding.UTF8.GetBytes(jsonParam);
			// ContentLength is the UTF-8 byte count, not the character count; each Chinese
			// character, for example, adds 3.
			request.ContentLength = buffer.Length;
			//parse请求体赋值
			Stream outstream = request.GetRequestStream();
			outstream.Write(buffer, 0, buffer.Length);
			outstream.Close();

			string result = "";
			try
			{

				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				result = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")).ReadToEnd();

				if (!Directory.Exists(FilePath.TextPath))
				{
					Directory.CreateDirectory(FilePath.TextPath);
				}

				JObject jobresult = (JObject)JsonConvert.DeserializeObject(result);
				if (jobresult["code"].ToString() == "200")
				{
					JObject job = (JObject)JsonConvert.DeserializeObject(jobresult["data"].ToString());
					if (googletrans.Contains("CN"))
					{
						using (StreamWriter sw = new StreamWriter(path, true, UTF8Encoding.UTF8))
						{
							sw.WriteLine(job["data"]);
							sw.Close();
						}
					}
					else
					{
						using (StreamWriter sw = new StreamWriter(path))
						{
							sw.WriteLine(job["data"]);
							sw.Close();
						}
					}
					System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Savesuccessfully"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
					this.Hide();
					ListWindow listWindows = new ListWindow();
					listWindows.Show();
				}
				else
				{
					System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Unknownerror7"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
				}

			}

			catch (Exception)
			{
				System.Windows.MessageBox.Show(ResourseUtils.FindResourceKey("Unknownerror7"), ResourseUtils.FindResourceKey("Tips"), MessageBoxButton.OK, MessageBoxImage.Information);
				result = "500";
			}


			return result;

		}

		/// <summary>
		/// Shows the loading indicator and disables both buttons until SummaryEnd enables them
		/// again.
		/// </summary>
		private void SummaryBtn_Click(object sender, RoutedEventArgs e)
		{

			SummaryLoading.Visibility = Visibility.Visible;
			transBtn.IsEnabled = false;
			SummaryBtn.IsEnabled = false;
			GetSummarytoken();
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

			// Each item's Tag holds the language code and its Content the display name, and both
			// are stored in the static TransLanguage. An item that is not a ComboBoxItem would
			// make comboBoxItem null and throw.
			System.Windows.Controls.ComboBoxItem comboBoxItem = comBoBox.SelectedItem as System.Windows.Controls.ComboBoxItem;
			string googletrans = comboBoxItem.Tag.ToString();
			string tralanguage = comboBoxItem.Content.ToString();
			TransLanguage.TraLanguage = googletrans;
			TransLanguage.TraLanguageName = tralanguage;
		}
	}

}
