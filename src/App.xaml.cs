using System.Windows;

namespace DRABEVIK
{
    public partial class App : Application
    {
    }
}
