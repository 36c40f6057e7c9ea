/*
 * Converts the primary monitor's bounds and working area from device pixels into WPF coordinates.
 * The first access to either property does the measurement: it briefly shows a NullWindow at 0,0
 * and maps the corner points through PointFromScreen. Both rectangles are then cached in static
 * fields and returned on later calls. A sequential RECT struct and a GetWindowRect import follow
 * for native window rectangles.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Point = System.Windows.Point;

namespace Lannetra.Components.SplashCore
{
  static class ScreenCoords
  {
    private static Rect _screenAreaCoords;
    private static Rect _workingAreaCoords;

    public static Rect ScreenAreaCoords
    {
      get
      {
        CalcScreenCoords();
        return _screenAreaCoords;
      }
      private set => _screenAreaCoords = value;
    }

    public static Rect WorkingAreaCoords
    {
      get
      {
        CalcScreenCoords();
        return _workingAreaCoords;
      }
      private set => _workingAreaCoords = value;
    }

    private static void CalcScreenCoords()
    {
      // A default Rect means no measurement has run yet; afterwards both fields are set, so later
      // calls return at once.
      if (_screenAreaCoords != default)
        return;

      Screen primaryMonitor = Screen.PrimaryScreen;
      Rectangle rcPhScreen = primaryMonitor.Bounds;
      Rectangle rcWorkingArea = primaryMonitor.WorkingArea;

      var nullWindow = new NullWindow
      {
        WindowStartupLocation = WindowStartupLocation.Manual,
        Left = 0,
        Top = 0
      };
      try
      {
        // PointFromScreen requires a visual connected to a presentation source, so the window is
        // shown before converting and closed in the finally block.
        nullWindow.Show();

        // The conversion applies the window's DPI scale; at 150 percent scaling, a screen 1920
        // pixels wide spans 1280 units.
        var pointWindowScreenLeftTop = nullWindow.PointFromScreen(new Point(rcPhScreen.Left, rcPhScreen.Top));
        var pointWindowScreenRightBottom = nullWindow.PointFromScreen(new Point(rcPhScreen.Right, rcPhScreen.Bottom));

        ScreenAreaCoords = new Rect(pointWindowScreenLeftTop, pointWindowScreenRightBottom);

        pointWindowScreenLeftTop = nullWindow.PointFromScreen(new Point(rcWorkingArea.Left, rcWorkingArea.Top));
        pointWindowScreenRightBottom = nullWindow.PointFromScreen(new Point(rcWorkingArea.Right, rcWorkingArea.Bottom));

        WorkingAreaCoords = new Rect(pointWindowScreenLeftTop, pointWindowScreenRightBottom);
      }
      finally
      {
        nullWindow?.Close();
      }
    }
  }

  public static class NativeMethods
  {
    #region [RECT]  

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
      public int Height
      {
        get { return Bottom - Top; }
      }
      public int Width
      {
        get { return Right - Left; }
      }
      public static implicit operator System.Windows.Rect(RECT r)
      {
        return new System.Windows.Rect(r.Left, r.Top, r.Width, r.Height);
      }
      /// <summary>
      /// Takes width and height and stores right and bottom edges: (10, 20, 100, 50) gives Right
      /// 110 and Bottom 70.
      /// </summary>
      public RECT(int left, int top, int width, int height)
      {
        Left = left;
        Top = top;
        Right = left + width;
        Bottom = top + height;
      }
      public void Offset(int xOffset, int yOffset)
      {
        Left += xOffset;
        Right += xOffset;
        Top += yOffset;
        Bottom += yOffset;
      }
    }

    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);

    #endregion
  }
}
