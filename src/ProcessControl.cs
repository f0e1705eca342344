/*
 * Launches an application's executable from under a base path and blocks until that program ends,
 * keeping its exit code and any error message. StartProcess builds the path from the app's folder
 * and executable and asks a still-running earlier instance with a matching process name to close.
 * It then starts the new process and polls until a main window appears or the process ends.
 * StartWatch runs a polling thread on that same process and joins it, so ExitCode is set only
 * after the process has exited.
 */
using System;
using System.Diagnostics;
using System.IO;
using DomainModel.Launcher.Acesso;
using System.Threading;

namespace ApplicationService.Launcher.WinApi
{
    public class ProcessControl
    {
        private App _app;
        private Process _process;
        private string _path;
        public int ExitCode;
        public string ErrorMsg;
        private Thread _watcher;
        public bool Running;

        public ProcessControl(App app, string path)
        {
            _path = path;
            _app = app;
            Running = false;
            _watcher = new Thread(() => Watcher(app));
        }

        public virtual void StartProcess(string arguments)
        {
            // A null Local folder counts as empty, so the executable is looked up directly under
            // the base path.
            string appPath = Path.Combine(_path, _app.Local ?? "", _app.Executable);
            if (!File.Exists(appPath))
            {
                ErrorMsg = "Aplicação não encontrada!";
                return;
            }

            if (_process != null && !_process.HasExited)
            {
                // Only an earlier process whose name matches the app's Process value is asked to
                // close, with a wait of just 60 milliseconds.
                if (_process.ProcessName == _app.Process)
                {
                    _process.CloseMainWindow();
                    _process.WaitForExit(60);
                }
            }

            _process = new Process
                           {
                               StartInfo =
                                   {
                                       FileName = appPath
                                   }
                           };
            if (arguments != null) _process.StartInfo.Arguments = arguments;
            try
            {
                _process.Start();
            }
            catch
            {
                // A start failure drops the unstarted process, so a later StartWatch does nothing.
                Running = false;
                ErrorMsg = "Processo não pode ser iniciado!";
                _process = null;
                return;
            }
            // Polls every 100 ms, so a process that never shows a window keeps the caller here
            // until it exits.
            while (_process.MainWindowHandle == IntPtr.Zero && !_process.HasExited)
                Thread.Sleep(100);
            if (_process.HasExited)
            {
                Running = false;
                ErrorMsg = "Processo não pode ser iniciado!" + Environment.NewLine +
                           " Código de Erro: " + _process.ExitCode;
            }
            else Running = true;
        }

        public void StartWatch()
        {
            if (_process != null)
            {
                _watcher.Start();
                // Blocks the calling thread until the process exits.
                _watcher.Join();
                // A thread starts only once, so the next call watches with a new one.
                _watcher = new Thread(() => Watcher(_app));
                ExitCode = _process.ExitCode;
            }
        }

        private void Watcher(App app)
        {
            // Watcher only returns once HasExited is true.
            if (_process == null) return;
            while (!_process.HasExited)
                Thread.Sleep(100);
        }
    }
}
