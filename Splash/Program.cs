using System;
using System.Windows;

namespace Lannetra.Components.SplashCore
{
  static class Program
  {
    /// <summary>
    /// Shows the splash for the command line, for example "Splash.exe 08848" or
    /// "Splash.exe name s k", and turns a SplashException into the exit code of its reason.
    /// </summary>
    [STAThread]
    static int Main()
    {
      // RemoveSpecialState throws on the factory's timer thread; it ends the process the same way.
      AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
      {
        if (e.ExceptionObject is SplashException splashException)
        {
          Environment.Exit((int)splashException.Reason);
        }
      };

      try
      {
        // RemoveSpecialState marshals to Application.Current.Dispatcher, so the application runs
        // while the window lives on the factory's own UI thread.
        var application = new Application();
        new SplashFactory().CreateSplashWindowFromSplashExe(Environment.GetCommandLineArgs()).Show();
        return application.Run();
      }
      catch (SplashException splashException)
      {
        return (int)splashException.Reason;
      }
    }
  }
}
