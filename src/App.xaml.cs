using System.Windows;

namespace StanIDE
{
    public partial class App : Application
    {
    }
}
