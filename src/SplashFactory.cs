/*
 * Turns splash arguments into a SplashWindow built on its own STA thread with a running
 * dispatcher. Meanwhile the calling thread polls until that thread publishes either the window or
 * a construction exception through shared fields. Arguments are split, checked and resolved to a
 * name and a product line, and a registry value can disable the splash. After construction, a
 * one-shot timer closes the window after 200 seconds, and a 200-millisecond poll watches which
 * process owns the foreground window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Contexts;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Lannetra.Components.SplashCore
{
  public class SplashFactory
  {
    #region Import Microsoft APIs 

    [DllImport("user32.dll", SetLastError = false)]
    static extern IntPtr GetForegroundWindow();

    [DllImport("user32.dll", SetLastError = true)]
    static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

    #endregion

    private SplashWindow _splashWindow;
    private Exception _uiThreadException;
    private const int timeout = 20;

    private Timer _timeoutTimer;
    private Timer _overlayTestTimer;
    /// <summary>
    /// _onceWasMe becomes true the first time the foreground window belongs to this process and
    /// then stays true; _timerHitCount counts every poll.
    /// </summary>
    private bool _onceWasMe = false;
    private int _timerHitCount = 0;

    public SplashWindow CreateSplashWindowFromSplashExe(string[] parameters)
    {
      return CreateSplashWindowInternal(parameters, true, IntPtr.Zero);
    }

    public SplashWindow CreateSplashWindow(string commandLine, IntPtr hWndOwner)
    {
      var parameters = SplitIntoParameters(commandLine);
      return CreateSplashWindowInternal(parameters, false, hWndOwner);
    }

    /// <summary>
    /// Splits on spaces outside double quotes, drops the quote characters, and removes empty
    /// pieces. Example: a  "b c" gives ["a", "b c"].
    /// </summary>
    private string[] SplitIntoParameters(string commandLine)
    {
      var resultList = new List<string>();
      bool inDQuotesBlock = false;
      StringBuilder currentResult = new StringBuilder();

      foreach (var c in commandLine)
      { 
        if (c == '"')
        {
          inDQuotesBlock = !inDQuotesBlock;
        }
        else if (c == ' ' && !inDQuotesBlock)
        {
          resultList.Add(currentResult.ToString());
          currentResult.Clear();
        }
        else
        {
          currentResult.Append(c);
        }
      }
      resultList.Add(currentResult.ToString());
      return resultList.Where(p => p.Length > 0).ToArray();
    }

    private SplashWindow CreateSplashWindowInternal(string[] parameters, bool fromSplashExe, IntPtr hWndOwner)
    {
      (string, string) scenario = default;
      bool debugMode = false;
      bool keepOpen = false;

      try
      {
        // A trailing "k" requests KeepSplashOpen and is removed before counting, so "x 08848 k"
        // counts as two parameters.
        if (parameters.Length > 0 && parameters[parameters.Length-1] == "k")
        {
          keepOpen = true;
          parameters = parameters.Take(parameters.Length - 1).ToArray();
        }

        // With two parameters, the second is resolved as a material number through ProductInfo.
        // With three, name and line are taken directly, as in "x name p". Element 0 is not read
        // here.
        switch (parameters.Length)
        {
          case 2:
            scenario = ProductInfo.GetProductInfo(parameters[1]);
            break;
          case 3:
            scenario = (parameters[1], parameters[2]);
            break;
          default:
            throw new SplashException(SplashException.ExitReason.InvalidArguments);
        }

        if (!debugMode)
        {
          if (scenario.Item2 != "s" && scenario.Item2 != "p")
          {
            throw new SplashException(SplashException.ExitReason.InvalidProductLine);
          }
        }
      }
      catch
      {
        // Any failure in this block, including the InvalidProductLine thrown just above, is
        // reported as InvalidArguments.
        throw new SplashException(SplashException.ExitReason.InvalidArguments);
      }
       
      Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

      if (!debugMode)
      {
        // ProductLine is set before "Mode" is read, so "Mode_s" or "Mode_p" takes precedence over
        // plain "Mode".
        RegistryReader.ProductLine = scenario.Item2;
        if (RegistryReader.GetRegistryValue("Mode") == "disabled")
        {
          throw new SplashException(SplashException.ExitReason.Disabled);
        }
      }

      // The window must be created on its own STA thread running a dispatcher. The caller polls
      // until that thread has assigned _splashWindow; if construction throws, the exception is
      // rethrown here.
      var uiThread = new Thread(() =>
        RunUiThread(scenario, parameters, keepOpen, fromSplashExe, hWndOwner));

      uiThread.SetApartmentState(ApartmentState.STA);
      uiThread.Start();

      // Polls every 100 ms, with no limit, until RunUiThread assigns one of the two fields.
      while (_splashWindow == null && _uiThreadException == null) 
      {
        Thread.Sleep(100);
      }

      if (_uiThreadException != null)
      {
        ExceptionDispatchInfo.Capture(_uiThreadException).Throw();
      }

      return _splashWindow;
    }

    private void RunUiThread((string, string) scenario, string [] parameters, bool keepOpen, bool fromSplashExe, IntPtr hWndOwner)
    {
      var dispatcher = Dispatcher.CurrentDispatcher;
      try
      {
        _splashWindow = new SplashWindow(scenario, parameters[1])
        {
          KeepSplashOpen = keepOpen,
          UseFullScreenOverlay = fromSplashExe,
          HWndOwner = hWndOwner,
          FromSplashExe = fromSplashExe,
        };
      }
      catch (Exception ex)
      {
        _uiThreadException = ex;
        return;
      }
      // Closing the window shuts its dispatcher down, which ends Dispatcher.Run and lets the
      // thread finish.
      _splashWindow.Closed += (s, e) => dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);

      SetTerminationTimer(_splashWindow);

			Dispatcher.Run();
		}

    private void SetTerminationTimer(SplashWindow splashWindow)
    {
      TimerCallback timeoutCallback = o =>
      {
        RegistryReader.DeleteRegistryValue(SplashWindow.KeepOpenRegValueName);
        splashWindow?.CloseSplash();
      };

      // Timer callbacks run on thread-pool threads. The timeout deletes the keep-open value first,
      // so CloseSplash does not wait on it. KeepOpenRegValueName stays null until some CloseSplash
      // has run, and until then the delete does nothing.
      _timeoutTimer = new Timer(timeoutCallback, null, TimeSpan.FromSeconds(200), Timeout.InfiniteTimeSpan);
      _overlayTestTimer = new Timer(OverlayTimerCallback(), null, TimeSpan.FromMilliseconds(200), TimeSpan.FromMilliseconds(200));
    }

    private TimerCallback OverlayTimerCallback()
    {
      return o =>
      {
        var hWnd = GetForegroundWindow(); // Es geht hier auf jeden Fall um das Vordergrundfenster. Das kann nie der Desktop sein.
        GetWindowThreadProcessId(hWnd, out var procId);
        var pid = (uint)Process.GetCurrentProcess().Id;
        var isCurrentProcessTopmostWindow = procId == pid;

        // RemoveSpecialState is called only when the foreground window belonged to this process on
        // an earlier tick, now belongs to another, and the hit count exceeds 5. That happens at
        // the earliest on the seventh tick, about 1.4 seconds in, and the poll timer then stops.
        if (!isCurrentProcessTopmostWindow && _onceWasMe && _splashWindow != null && hWnd != IntPtr.Zero)
        {
          if (_timerHitCount > 5)
          {
            _overlayTestTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _splashWindow?.RemoveSpecialState();
          }
        }

        _timerHitCount++;
        _onceWasMe |= isCurrentProcessTopmostWindow;
      };
    }
  }
}
