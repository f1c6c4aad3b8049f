using System.Windows;

namespace GTA_Online_Solo_Public_Session
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    { }
}
