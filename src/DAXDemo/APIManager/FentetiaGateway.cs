using DAX;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace DAXDemo.APIManager
{
    /// <summary>
    /// The program's one connection to the sound driver's audio API. When the process that serves
    /// the API exits, the connection is made anew and APIServiceExited is raised on the UI thread.
    /// </summary>
    public class FentetiaGateway
    {
        public static FentetiaGateway Instance { get; } = new FentetiaGateway();

        public IDAXManager DAXMgr { get; private set; }

        public event Action APIServiceExited;

        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        private FentetiaGateway()
        {
            Connect();
        }

        private void Connect()
        {
            DAXMgr = (IDAXManager)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(Constant.ClassId)));
            WatchService();
        }

        /// <summary>
        /// Watches the process named by the class's LocalServer32 registration; an in-process
        /// server has none, and then nothing is watched.
        /// </summary>
        private void WatchService()
        {
            string server;
            using (var key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{" + Constant.ClassId + @"}\LocalServer32"))
            {
                server = key?.GetValue(null) as string;
            }
            if (string.IsNullOrEmpty(server))
                return;
            // The value may be quoted and followed by arguments, e.g. "C:\x\svc.exe" -Embedding.
            var end = server.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            var name = Path.GetFileNameWithoutExtension(server.Substring(0, end < 0 ? server.Length : end + 4).Trim('"', ' '));
            var process = Process.GetProcessesByName(name).FirstOrDefault();
            if (process == null)
                return;
            process.EnableRaisingEvents = true;
            process.Exited += (sender, e) => _dispatcher.BeginInvoke(new Action(delegate
            {
                Connect();
                APIServiceExited?.Invoke();
            }));
        }
    }
}
