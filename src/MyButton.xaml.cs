/*
 * A user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DRABEVIK
{
    /// <summary>
    /// MyButton.xaml 的交互逻辑
    /// </summary>
    public partial class MyButton : UserControl
    {       
        public MyButton()
        {
            InitializeComponent();
        }
    }
}
