using System.Runtime.InteropServices;

namespace Lannetra.Components.SplashCore
{
  /// <summary>
  /// The COM interface of SplashScreen, through which a native host shows and closes the splash.
  /// </summary>
  [ComVisible(true)]
  [Guid("3B0F6C2E-8D4A-4F1B-9E57-A2C6D1E4B903")]
  public interface ISplashScreen
  {
    void Create(string commandLine, int hWndOwner);

    void Close(bool wait);
  }
}
