using System;
using System.Diagnostics;
using System.Windows;

namespace DAXDemo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static string MediaItemsPath = AppDomain.CurrentDomain.BaseDirectory;
        public static double _DPIFactor; 

        /// <summary>
        /// Computed on first use and cached, with 0 meaning not yet computed. Combines the system
        /// DPI scale with the primary screen width relative to a 1920-pixel layout. E.g. 1.25 on a
        /// 2560-wide screen gives 1.25 * 1920 / 2560 = 0.9375.
        /// </summary>
        public static double DPIFactor
        {
            get
            {
                if (_DPIFactor == 0)
                {
                    // A temporary HwndSource exists only to read the device transform; M11 is the
                    // horizontal DPI scale.
                    using (var source = new System.Windows.Interop.HwndSource(new System.Windows.Interop.HwndSourceParameters()))
                    {                        
                        _DPIFactor = source.CompositionTarget.TransformToDevice.M11;                                                
                    }
                    var width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                    if (width != 1920)
                    {
                        _DPIFactor = _DPIFactor * 1920 / width;
                    }
                }  
                return _DPIFactor; 
            }
        }
               
        private const string HDEndpointBusName = "HDAUDIO";
        private const string BTEndpointBusName = "ACPI";


        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // We need to control when the application will shut down
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // If the DesktopUI executable is already running then terminate it
            // if we do not do this then multiple DesktopUI executables will be
            // running, and then show the UI that we don't want
            var processesByName = Process.GetProcessesByName("DAX3DesktopUI");
            foreach (var process in processesByName)
            {
                process.Kill();
            }
        }
    }
}
