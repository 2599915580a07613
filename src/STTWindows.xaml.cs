/*
 * Runs speech recognition when the window loads. Every WAV in the temp folder under the current
 * directory is sent, in name order, to the recognizer with credentials from app settings. The
 * results are joined, saved under a timestamp name in the text folder and shown in the rich text
 * box. Any failure along the way is caught and its message shown instead, with nothing saved.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace DRABEVIK
{
    public partial class STTWindows : Window
    {
        /// <summary>
        /// Main window that was hidden when this one opened; Back and Close make it visible again.
        /// </summary>
        private MainWindow backWindows;

        public STTWindows(MainWindow backWindows)
        {
            InitializeComponent();
            this.backWindows = backWindows;
        }

        /// <summary>
        /// 用百度语音识别 temp 文件夹中的 wav，显示并保存到 text 文件夹
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string text = string.Empty;
            try
            {
                Baidu.Aip.Speech.Asr asr = new Baidu.Aip.Speech.Asr(ConfigurationManager.AppSettings["APP_ID"],
                    ConfigurationManager.AppSettings["API_KEY"], ConfigurationManager.AppSettings["SECRET_KEY"]);
                Dictionary<string, object> options = new Dictionary<string, object>();
                options.Add("dev_pid", int.Parse(Model.LanguageModel.dev_pid));
                string[] files = Directory.GetFiles(Environment.CurrentDirectory + "\\temp", "*.wav");
                // Sorting by name keeps the pieces in order, since their texts are joined in this
                // order.
                Array.Sort(files);
                foreach (string file in files)
                {
                    JObject result = asr.Recognize(File.ReadAllBytes(file), "wav", 16000, options);
                    // The first piece the service rejects ends the whole run, so a partial text is
                    // never written.
                    if ((int)result["err_no"] != 0)
                    {
                        throw new Exception((string)result["err_msg"]);
                    }
                    // Only the first candidate of each piece is kept, and pieces are joined with
                    // no separator.
                    text += (string)result["result"][0];
                }
                string textPath = Environment.CurrentDirectory + "\\text";
                Directory.CreateDirectory(textPath);
                // The name has one-second resolution, so a second save within the same second
                // overwrites the earlier file.
                string name = DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
                File.WriteAllText(textPath + "\\" + name, text, Encoding.Default);
                this.topLabel.Content = name;
            }
            catch (Exception ex)
            {
                // The error text replaces whatever was recognised, and the top label keeps its old
                // content. A missing temp folder or a language code that is not a number also ends
                // up here.
                text = ex.Message;
            }
            System.Windows.Documents.FlowDocument fd = new System.Windows.Documents.FlowDocument();
            fd.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(text)));
            this.richTextBox.Document = fd;
        }

        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            this.backWindows.Visibility = Visibility.Visible;
            this.Close();
        }

        private void minusBtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            this.backWindows.Visibility = Visibility.Visible;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
