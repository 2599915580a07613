/*
 * Lets the user choose an audio file, checks it with DecodeTool.isRecorderFile, and puts a 16 kHz,
 * 16-bit mono wav form of it into the temp folder. The select button does this on a
 * BackgroundWorker behind a progress overlay and opens the speech-to-text window on success. The
 * convert button does the same conversion on the UI thread and only reports errors. filePath and
 * selectStatus are written on the UI thread before RunWorkerAsync and read by the worker. Both
 * buttons empty the temp folder first. The language combo box writes the shared dev_pid value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace DRABEVIK
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs the copy and conversion off the UI thread while the progress overlay is shown; a
        /// second RunWorkerAsync while it is busy throws, so no new file is taken until it is done.
        /// </summary>
        System.ComponentModel.BackgroundWorker backWork = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// Only the select button sets this to true. DoWork does its work only while it is true and
        /// resets it at once, so a worker run started any other way does nothing.
        /// </summary>
        bool selectStatus = false;//是否选择文件而非转换文件
        /// <summary>
        /// The select button writes this before starting the worker, and DoWork reads it on the
        /// worker thread. It cannot change mid-run because both buttons return early while the
        /// worker is busy.
        /// </summary>
        string filePath = string.Empty;//选择文件的路径
        public MainWindow()
        {
            InitializeComponent();
            //隐藏转换界面
            this.ConvertPanel.Visibility = Visibility.Hidden;

            // The handlers are attached once here. The worker is started from the UI thread, so
            // RunWorkerCompleted runs back on that thread and may touch controls.
            backWork.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            backWork.RunWorkerCompleted +=
                new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// 选择录音文件
        /// </summary>
        private void selectBtn_Click(object sender, RoutedEventArgs e)
        {
            // While the worker still converts, show its overlay again and leave the temp files alone.
            if (this.backWork.IsBusy)
            {
                this.ConvertPanel.Visibility = Visibility.Visible;
                return;
            }
            Microsoft.Win32.OpenFileDialog od = new Microsoft.Win32.OpenFileDialog();
            od.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            od.Filter = "音频文件|*.MP3;*.WAV;*.PCM";
            if (od.ShowDialog() == true)
            {
                filePath = od.FileName;
                if (!string.IsNullOrEmpty(od.FileName))
                {
                    selectStatus = true;
                    string currentDir = Environment.CurrentDirectory;
                    if (!System.IO.Directory.Exists(currentDir + "\\temp"))
                    {
                        System.IO.Directory.CreateDirectory(currentDir + "\\temp");
                    }
                    // Directory.GetFiles is not recursive, so only files directly in temp are
                    // deleted. Clearing the folder keeps ConvertToWav's non-overwriting File.Copy
                    // from meeting an existing name.
                    string[] files = System.IO.Directory.GetFiles(currentDir + "\\temp");
                    if (files.Length > 0)
                    {
                        for (int i = 0; i < files.Length; i++)
                        {
                            System.IO.File.Delete(files[i]);
                        }
                    }

                    if (HelpTool.DecodeTool.isRecorderFile(filePath))
                    {
                        this.ConvertPanel.Visibility = Visibility.Visible;
                        // Starts the overlay's animation, looked up by key in the window's
                        // resources.
                        Storyboard story = (Storyboard)this.Resources["Storyboard_Copy1"];
                        story.Begin();
                        // The completion handler opens the speech-to-text window only if the work
                        // did not throw.
                        this.backWork.RunWorkerAsync();

                    }
                    else
                    {
                        MessageBox.Show("请选择录音笔文件");
                    }
                }
            }
        }

        private void directoryBtn_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            DirectoryWindows dw = new DirectoryWindows(this);
            dw.Show();

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void comboBox1_SelectionChanged(object sender, RoutedEventArgs e)
        {
            ComboBoxItem selectItem = (ComboBoxItem)this.comboBox1.SelectedItem;
            // The chosen item's Tag becomes the language id shared through LanguageModel, so every
            // item needs a non-null Tag. Window_Loaded selects index 0, so a value is set before
            // any conversion.
            Model.LanguageModel.dev_pid = selectItem.Tag.ToString();
        }

        /// <summary>
        /// 获取wav文件
        /// </summary>
        private void convertBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.backWork.IsBusy)
            {
                this.ConvertPanel.Visibility = Visibility.Visible;
                return;
            }
            Microsoft.Win32.OpenFileDialog od = new Microsoft.Win32.OpenFileDialog();
            od.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            od.Filter = "音频文件|*.MP3;*.WAV;*.PCM";
            if (od.ShowDialog() == true)
            {
                string fName = od.FileName;
                string currentDir = Environment.CurrentDirectory;
                if (!System.IO.Directory.Exists(currentDir + "\\temp"))
                {
                    System.IO.Directory.CreateDirectory(currentDir + "\\temp");
                }
                string[] files = System.IO.Directory.GetFiles(currentDir + "\\temp");
                if (files.Length > 0)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        System.IO.File.Delete(files[i]);
                    }
                }
                if (HelpTool.DecodeTool.isRecorderFile(fName))
                {
                    try
                    {
                        // This runs on the UI thread, so the window does not respond until it
                        // ends. Failures appear only as a message, and no recognition window opens
                        // on this path.
                        this.ConvertToWav(fName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    MessageBox.Show("请选择录音笔文件");
                }
            }
            else
            {
                // Unlike the select button, which ignores a cancelled dialog, this path reports
                // it.
                MessageBox.Show("没有选择文件");
            }
        }

        /// <summary>
        /// 转换wav格式
        /// </summary>
        /// <param name="filePath"></param>
        private void ConvertToWav(string filePath)
        {
            // A file is converted unless it is a non-MP3 whose header already reads 16000 Hz, 16
            // bits and 1 channel. For example, a 44100 Hz stereo wav goes to ConvertAudio, while a
            // 16000 Hz 16-bit mono wav is copied into temp under its own file name.
            var wavInfo = tool.ClassUtils.getWavInfo(filePath);
            // The MP3 test uses the extension alone, compared case-insensitively, so a file named
            // x.MP3 always goes through ConvertAudio.
            if (filePath.EndsWith(".mp3", StringComparison.CurrentCultureIgnoreCase) ||
                wavInfo.dwsamplespersec != 16000 ||
                wavInfo.wbitspersample != 16 ||
                wavInfo.wchannels != 1)
            {
                tool.ClassUtils.ConvertAudio(filePath);
            }
            else
            {
                System.IO.File.Copy(filePath, Environment.CurrentDirectory + "\\temp\\" + System.IO.Path.GetFileName(filePath));
            }

        }

        private void minBtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process, including any hidden windows and a running worker.
            Environment.Exit(Environment.ExitCode);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.comboBox1.SelectedIndex = 0;
        }

        private void panelMinBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hiding the overlay does not stop the worker. Clicking select or convert while it is
            // busy shows the overlay again.
            this.ConvertPanel.Visibility = Visibility.Hidden;
        }

        private void panelCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.ConvertPanel.Visibility = Visibility.Hidden;
        }

        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (this.selectStatus)
            {
                this.selectStatus = false;
                //清空文件
                string temDir = Environment.CurrentDirectory + "\\tem";
                // The copy goes to the separate tem folder and is then passed to ConvertToWav,
                // whose output lands in temp.
                if (!System.IO.Directory.Exists(temDir))
                {
                    System.IO.Directory.CreateDirectory(temDir);
                }
                string[] files = System.IO.Directory.GetFiles(temDir);
                if (files.Length > 0)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        System.IO.File.Delete(files[i]);
                    }
                }
                // Copies under a fixed name so the working file does not depend on the source
                // file's name; the folder was emptied just before, so the copy cannot collide.
                // The source's extension stays, since it tells the conversion an MP3 or raw PCM.
                string tempP = temDir + "\\temp" + System.IO.Path.GetExtension(this.filePath);
                System.IO.File.Copy(this.filePath, tempP);
                // Any exception thrown here is caught by BackgroundWorker and handed to the
                // completion handler as e.Error.
                this.ConvertToWav(tempP);
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The overlay is hidden in both outcomes. The main window is hidden and the
            // recognition window opened only when the work completed without an error.
            this.ConvertPanel.Visibility = Visibility.Hidden;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }
            this.Hide();
            // The recognition window receives this window so that it can show it again later.
            STTWindows st = new STTWindows(this);
            st.Show();
        }
    }
}
