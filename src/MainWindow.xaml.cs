/*
 * Suspends the GTA5.exe process for a fixed time and then resumes it, using the PsSuspend
 * command-line tool. Ticking the checkbox enables the button. The click picks the 32- or 64-bit
 * tool, downloads it into System32 if it is absent, starts it on the process, then chains
 * countdowns: Timer calls Resume, which starts another Timer that ends in Idle. Resume reads
 * PSSuspendFilePath, which only the click sets. The button stays disabled until Idle or an error
 * re-enables it.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Diagnostics;

namespace GTA_Online_Solo_Public_Session
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        string PSSuspendFileName;
        string PSSuspendFilePath;
        string process = "GTA5.exe";
        string PSSuspendFolder = @"C:\Windows\System32";

        public MainWindow()
        {
            InitializeComponent();
        }

        public void CheckBox01_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                if (CheckBox01.IsChecked == true)
                { Button01.IsEnabled = true; }
                else { Button01.IsEnabled = false; }
            }));
        }

        public void Button01_Click(object sender, RoutedEventArgs e)
        {
            // The async delegate gives control back at its first await, so Invoke does not wait
            // for the download.
            Application.Current.Dispatcher.Invoke(new Action(async delegate
            {
                Button01.IsEnabled = false;
                string DownloadLink = null;

                if (Environment.Is64BitOperatingSystem == false)
                {
                    PSSuspendFileName = "pssuspend.exe";
                    DownloadLink = "https://tools.example/pssuspend/pssuspend.exe";
                }
                else
                {
                    PSSuspendFileName = "pssuspend64.exe";
                    DownloadLink = "https://tools.example/pssuspend/pssuspend64.exe";
                }

                PSSuspendFilePath = Path.Combine(PSSuspendFolder, PSSuspendFileName);

                // The tool is downloaded only when the file is missing; an existing file at that
                // path is used as it is.
                if (File.Exists(PSSuspendFilePath) == false)
                {
                    TextBlock03.Text = "Downloading file";

                    using (WebClient client = new WebClient())
                    {
                        // This sets TLS 1.2 for the whole process, before the request is made.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        // On failure the message is shown and the button is re-enabled, and
                        // nothing is suspended.
                        try { await client.DownloadFileTaskAsync(DownloadLink, PSSuspendFilePath); }
                        catch (Exception ex) { TextBlock03.Text = ex.Message; Button01.IsEnabled = true; return; }
                    }
                }

                TextBlock03.Text = "Suspending " + process + " for 12 seconds";
                // The handle of the started tool is disposed at once, without waiting for the tool
                // to finish.
                Process.Start(PSSuspendFilePath, process)?.Dispose();
                Timer(12, "Suspending " + process + " for #timer# seconds", Resume);
            }));
        }
        int Resume()
        {
            TextBlock03.Text = "Resumed";
            // The -r argument makes the same tool resume the process.
            Process.Start(PSSuspendFilePath, "-r " + process)?.Dispose();
            // "Resumed" has no #timer# placeholder, so the text stays fixed while the timer runs.
            Timer(3, "Resumed", Idle);
            return 0;
        }
        int Idle()
        {
            TextBlock03.Text = "Idle";
            Button01.IsEnabled = true;
            return 0;
        }

        private void Timer(int duration, string text, Func<int> method)
        {
            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = TimeSpan.FromSeconds(1);

            dt.Tick += (_, a) =>
            {
                // The check uses the value before the decrement. With duration 12, the ticks show
                // 11 down to 0, and the 13th tick stops the timer and calls method.
                if (duration-- == 0)
                {
                    dt.Stop();
                    // Exceptions from method, such as a failed Process.Start in Resume, are shown
                    // and re-enable the button.
                    try { method(); }
                    catch (Exception ex) { TextBlock03.Text = ex.Message; Button01.IsEnabled = true; }
                }
                else { TextBlock03.Text = text.Replace("#timer#", duration + ""); }
            };

            dt.Start();
        }

        public void Image01_MouseUp(object sender, RoutedEventArgs e)
        {
            Process.Start("https://tools.example/author");
        }
        public void Image02_MouseUp(object sender, RoutedEventArgs e)
        {
            Process.Start("https://tools.example/pssuspend");
        }
    }
}
