/*
 * Lists the files in the text folder under the current directory and lets the user open one: a
 * double-click hides this window and hands the selected bare file name, together with this window,
 * to FileExplorer. Back and Close both make the hidden main window visible again before closing
 * this one.
 */
using System;
using System.IO;
using System.Windows;

namespace DRABEVIK
{
    public partial class DirectoryWindows : Window
    {
        /// <summary>
        /// Main window that was hidden when this one opened; Back and Close make it visible again.
        /// </summary>
        private MainWindow backWindows;

        public DirectoryWindows(MainWindow backWindows)
        {
            InitializeComponent();
            this.backWindows = backWindows;
            // 列出识别结果所在的 text 文件夹中的文件
            string textPath = Environment.CurrentDirectory + "\\text";
            // Creates the folder on first run so GetFiles does not throw; it does nothing if the
            // folder already exists.
            Directory.CreateDirectory(textPath);
            foreach (string file in Directory.GetFiles(textPath))
            {
                // Only the name is listed, so the selection passed on later holds no folder part.
                this.fileList.Items.Add(Path.GetFileName(file));
            }
        }

        private void fileList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.fileList.SelectedItem != null)
            {
                // Hidden rather than closed, since FileExplorer is given this window.
                this.Hide();
                FileExplorer fe = new FileExplorer(this, this.fileList.SelectedItem.ToString());
                fe.Show();
            }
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
