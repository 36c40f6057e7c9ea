using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using static System.Net.Mime.MediaTypeNames;

namespace Lannetra.Components.SplashCore
{
  [ComVisible(true)]
  [Guid("6E69FFAB-D67C-40B9-9A98-52E9A87D4415")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ISplashScreen))]
  [ProgId("")]
  public class SplashScreen : ISplashScreen
  {
    SplashWindow _splashWindow = null;
    ManualResetEvent _windowCreated;
    DateTime _startTime;

    /// <summary>
    /// The COM entry point. The command line is taken as the article number itself, and an unknown
    /// number gives a null name and the "p" design. The thread is a background thread so it does
    /// not keep the host process alive.
    /// </summary>
    void ISplashScreen.Create(string commandLine, int hWndOwner)
    {
      _startTime = DateTime.Now;
      _windowCreated = new ManualResetEvent(false);
      var scenario = ProductInfo.GetProductInfo(commandLine);
      var uiThread = new Thread(() =>
      {
        _splashWindow = new SplashWindow(scenario, commandLine)
        {
          KeepSplashOpen = true,
          UseFullScreenOverlay = false,
          HWndOwner = (IntPtr)hWndOwner,
          FromSplashExe = false,
        };
        _splashWindow.Closed += (s, e) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
        _windowCreated.Set();
        _splashWindow.Show();
        Dispatcher.Run();
      });
      uiThread.SetApartmentState(ApartmentState.STA);
      uiThread.IsBackground = true;
      uiThread.Start();
    }

    /// <summary>
    /// With wait set, the close is held until at least 4 seconds after Create. It sleeps on the UI
    /// thread, so the window is frozen during that time. Called before the UI thread has assigned
    /// _splashWindow, it waits for that; without Create it does nothing.
    /// </summary>
    void ISplashScreen.Close(bool wait)
    {
      _windowCreated?.WaitOne();
      if (_splashWindow != null)
      {
        _splashWindow.Dispatcher.Invoke(DispatcherPriority.Normal, (ThreadStart)(() =>
        {
          if (wait)
          {
            TimeSpan passedTime = DateTime.Now - _startTime;
            TimeSpan waitTime = TimeSpan.FromSeconds(4) - passedTime;
            if (waitTime.TotalMilliseconds > 0)
            {
              Thread.Sleep(waitTime);
            }
          }
          _splashWindow.Close();
        }));
      }
    }
  }
}
