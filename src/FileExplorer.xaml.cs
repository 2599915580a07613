/*
 * Displays a text file, named by a path relative to the text folder under the current working
 * directory, in a rich text box. It hides itself and re-shows the directory window that opened it.
 * The constructor reads the whole file at once. The back and close buttons both restore the caller
 * before closing.
 */
using System;
using System.Text;
using System.Windows;
using System.IO;

namespace DRABEVIK
{
    public partial class FileExplorer : Window
    {
        private DirectoryWindows backWindows;

        public FileExplorer(DirectoryWindows backWindows, string path)
        {
            InitializeComponent();
            this.backWindows = backWindows;
            this.topLabel.Content = path;
            // The path is built from Environment.CurrentDirectory, so the file is looked up
            // relative to the working directory at run time. The platform's default encoding is
            // used unless the file starts with a byte order mark.
            StreamReader streamReader = new StreamReader(Environment.CurrentDirectory + "\\text\\" + path, Encoding.Default);
            string text = streamReader.ReadToEnd();
            streamReader.Close();
            // The whole text goes into a single Run inside one Paragraph, so its line breaks stay
            // inside that run's text.
            System.Windows.Documents.FlowDocument fd = new System.Windows.Documents.FlowDocument();
            System.Windows.Documents.Paragraph para = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.Run run = new System.Windows.Documents.Run(text);
            para.Inlines.Add(run);
            fd.Blocks.Add(para);
            this.richTextBox.Document = fd;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            // The directory window was hidden when this one opened, so it must be made visible
            // again or no window would remain on screen.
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
