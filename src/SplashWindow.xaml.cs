/*
 * A WPF window covering the working area that shows an animated logo, or in "still" mode a static
 * image, with the product name overlaid. It serves as its own data context and raises
 * PropertyChanged for bindable state. The scenario's line decides the design: "s" gives white on
 * pink, and any other value gives pink accents on white. Closing goes through CloseSplash, which
 * may only flag LogoAnimationFinished, or may wait on a registry value before closing. When
 * started from the splash executable, closing can also end the process.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Grid = System.Windows.Controls.Grid;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;
using Size = System.Windows.Size;
using TextAlignment = System.Windows.TextAlignment;

namespace Lannetra.Components.SplashCore
{
  public partial class SplashWindow : Window, INotifyPropertyChanged
  {
    public string ProductName { get; set; }
    public string AnimationSource { get; }

    private ImageSource _stillImageSource;
    public ImageSource StillImageSource
    {
      get => _stillImageSource;
      set
      {
        // Also notifies IsShowingStillImage, because that property is computed from this one and
        // has no setter of its own.
        _stillImageSource = value;
        OnPropertyChanged();
        OnPropertyChanged(nameof(IsShowingStillImage));
      }
    }

    public bool IsShowingStillImage => StillImageSource != null;

    public Thickness ProductNameBlockOffset { get; private set; }

    public TextAlignment ProductNameAlignment { get; private set; }
    public HorizontalAlignment ProductNameBlockHorizontalAlignment { get; private set; }
    public FontWeight ProductNameFontWeight { get; }
    public double ProductNameFontSize { get; }

    public Brush SplashBorderBrush { get; }
    public Brush MediaBackgroundBrush { get; }

    public Brush ProgressForegroundBrush { get; private set; }

    public Thickness SplashBorderThickness { get; }

    public bool AnimationFadeOut { get; }

    /// <summary>
    /// Used as the background for line "s" and as the progress color for the other design.
    /// </summary>
    private SolidColorBrush PinkBrush =  new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FE4351"));

    public bool LogoAnimationFinished { get; private set; }
    public bool KeepSplashOpen { get; set; }

    private bool _fromSplashExe;
    public bool FromSplashExe
    {
      get => _fromSplashExe;
      set
      {
        if (_fromSplashExe == value) return;
        _fromSplashExe = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Static, so it holds the name set by the last CloseSplash on any instance and is null before
    /// that.
    /// </summary>
    public static string KeepOpenRegValueName { get; private set; }

    /// <summary>
    /// Read from the registry on every access, so a changed value takes effect the next time it is
    /// evaluated.
    /// </summary>
    public bool ShowAsStillImage => RegistryReader.GetRegistryValue("Mode") == "still";

    private bool _useDebugScreenPattern;
    public bool UseDebugScreenPattern
    {
      get => _useDebugScreenPattern;
      private set
      {
        if (_useDebugScreenPattern == value) return;
        _useDebugScreenPattern = value;
        OnPropertyChanged();
      }
    }

    private bool _useFullScreenOverlay;
    public bool UseFullScreenOverlay
    {
      get => _useFullScreenOverlay;
      set
      {
        if (_useFullScreenOverlay == value) return;
        _useFullScreenOverlay = value;
        OnPropertyChanged();
      }
    }

    private IntPtr _hWndOwner;
    public IntPtr HWndOwner
    {
      get => _hWndOwner;
      set
      {
        // A nonzero handle becomes the native owner through WindowInteropHelper; zero is only
        // stored and leaves any earlier owner in place.
        if (value != IntPtr.Zero)
        {
          var wih = new WindowInteropHelper(this);
          wih.Owner = value;
        }
        _hWndOwner = value;
      }
    }

    private bool _animationStarted;
    public bool AnimationStarted
    {
      get => _animationStarted;
      private set
      {
        if (_animationStarted == value) return;
        _animationStarted = value;
        OnPropertyChanged();
      }
    }
    private readonly string _originalArg1;

    internal SplashWindow((string, string) scenario, string originalArg1)
    {
      _originalArg1 = originalArg1;
      DataContext = this;
      // Runs before InitializeComponent and sizes the window to the working area in WPF units; the
      // first window built triggers the one-time measurement in ScreenCoords.
      FitToScreenSize();

      var useWhiteOnPinkDesign = scenario.Item2 == "s";

      SetProductNameAlignment(TextAlignment.Right, 0, 0);
      ProductNameFontWeight = FontWeights.DemiBold;
      ProductNameAlignment = TextAlignment.Right;
      ProductNameFontSize = 22;

      ProductName = scenario.Item1;
      SplashBorderBrush = Brushes.DimGray;
      SplashBorderThickness = new Thickness(1);

      // Line "s" picks LXLogoAnim_02.gif on PinkBrush; "p" or any other value picks
      // LXLogoAnim_01.gif on white.
      AnimationSource = useWhiteOnPinkDesign ? "LXLogoAnim_02.gif" : "LXLogoAnim_01.gif";
      MediaBackgroundBrush = useWhiteOnPinkDesign ? PinkBrush : Brushes.White;

      // Starting from (0, 160, 139, 0) set by SetProductNameAlignment, this yields (0, 165, 139,
      // 0).
      ProductNameBlockOffset = new Thickness(
        ProductNameBlockOffset.Left,
        ProductNameBlockOffset.Top + 5,
        ProductNameBlockOffset.Right,
        0);

      // Must precede InitializeCommon, which uses the named Player and ProductNameTextBlock
      // elements.
      InitializeComponent();
      InitializeCommon(useWhiteOnPinkDesign);
    }

    /// <summary>
    /// Hides Window.Show and queues the base call on the window's own dispatcher, so a caller on
    /// another thread can request it; calls made through a Window reference reach the base Show
    /// directly.
    /// </summary>
    public new void Show()
    {
      Dispatcher.BeginInvoke((Action)delegate
      {
        base.Show();
      });
    }

    private void InitializeCommon(bool useWhiteOnPinkDesign)
    {
      Player.Width = 504; 
      Player.Height = 284;

      // Der Modus "still" muss vor dem Abspielen gesetzt sein.
      if (ShowAsStillImage)
      {
        SwitchToStillImage(); 
      }      

      UseDebugScreenPattern = RegistryReader.GetRegistryValue("DebugPattern") == "1";

      // Reverses the background choice: white progress on pink for line "s", and pink otherwise.
      ProgressForegroundBrush = useWhiteOnPinkDesign ? Brushes.White : PinkBrush;
      OnPropertyChanged(nameof(ProgressForegroundBrush));

      AnimationStarted = false;
    }

    private void FitToScreenSize()
    {
      var wa = ScreenCoords.WorkingAreaCoords;

      Left = wa.Left;
      Top = wa.Top;
      Width = wa.Width;
      Height = wa.Height;
    }

    private void SetProductNameAlignment(TextAlignment textAlignment, int textHorzOffset, int textYOffset)
    {
      switch (textAlignment)
      {
        case TextAlignment.Left:
          throw new InvalidOperationException($"Unsupported text alignment: {textAlignment}");
        case TextAlignment.Right:
          ProductNameBlockOffset = new Thickness(0, 160 + textYOffset, 139, 0);
          break;
        case TextAlignment.Center:
          throw new InvalidOperationException($"Unsupported text alignment: {textAlignment}");
        case TextAlignment.Justify:
          throw new InvalidOperationException($"Unsupported text alignment: {textAlignment}");
      }
      ProductNameAlignment = TextAlignment.Right;
      ProductNameBlockHorizontalAlignment = HorizontalAlignment.Right;
    }

    private void Player_MediaFailed(object sender, ExceptionRoutedEventArgs e)
    {
      CloseSplash();
    }

    private void Player_Started(object sender, RoutedEventArgs e)
    {
      AnimationStarted = AnimationFadeOut;
      ProductNameTextBlock.Visibility = System.Windows.Visibility.Visible;
    }

    private void Player_MediaEnded(object sender, RoutedEventArgs e)
    {
      if (!AnimationFadeOut)
      {
        CloseSplash();
      }
    }

    public void RemoveSpecialState()
    {
      try
      {
        // Runs CloseSplash on the application's dispatcher and wraps any failure, whether thrown
        // inside or by the call itself, in a SplashException with SwitchAway.
        Application.Current.Dispatcher.Invoke(new Action(() => 
        {
          try
          { 
            CloseSplash(); 
          }
          catch (Exception ex)
          {
            throw new SplashException(ex, SplashException.ExitReason.SwitchAway);
          }
        }));
      }
      catch (Exception ex)
      {
        throw new SplashException(ex, SplashException.ExitReason.SwitchAway);
      }
    }

    private void SplashClosingAnimation_Completed(object sender, EventArgs e)
    {
      if (AnimationFadeOut)
      {
        var applicationStartTimer = new DispatcherTimer()
        {
          Interval = TimeSpan.FromMilliseconds(2000),
          IsEnabled = true
        };

        applicationStartTimer.Tick += delegate (object s, EventArgs o)
        {
          CloseSplash();
          applicationStartTimer.IsEnabled = false;
          applicationStartTimer = null;
        };
      }
    }

    public void CloseSplash()
    {
      // A kept-open window is not closed here; bindings are only told that the logo animation
      // finished.
      if (KeepSplashOpen)
      {
        LogoAnimationFinished = true;
        OnPropertyChanged(nameof(LogoAnimationFinished));
        return;
      }

      bool blockFound = false;
      KeepOpenRegValueName = "KeepSplashOpen_" + _originalArg1;
      // Blocks the calling thread, re-reading every 300 ms while the value reads "1". With
      // argument "08848" and line "s", "KeepSplashOpen_08848_s" is checked before
      // "KeepSplashOpen_08848".
      while (RegistryReader.GetRegistryValue(KeepOpenRegValueName) == "1")
      {
        blockFound = true;
        Thread.Sleep(300);
      }

      // The value is deleted only if it actually held the close back.
      if (blockFound)
        RegistryReader.DeleteRegistryValue(KeepOpenRegValueName);

      ForceCloseSplash(); 
    }

    public void ForceCloseSplash()
    {
      Dispatcher.BeginInvoke((Action)delegate
      {
        Close();
      });

      // The process ends right after Close is queued, without waiting for it; this happens only
      // for windows started from the splash executable that are not kept open.
      if (FromSplashExe && !KeepSplashOpen)
      {
        Environment.Exit(0);
      }
    }

    private void TakeScreenshot()
    {
		}

    #region [Events]
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    private void SwitchToStillImage()
    {
      // Example: "LXLogoAnim_02.gif" becomes "lxlogostill_02.png"; lower-casing first lets "Anim"
      // match "anim".
      var name = AnimationSource.ToLowerInvariant().Replace("anim", "still").Replace(".gif", ".png");

      var still = new BitmapImage();
      still.BeginInit();
      // OnLoad reads the whole image during EndInit, so the file is not held open afterwards.
      still.CacheOption = BitmapCacheOption.OnLoad;
      still.UriSource = new Uri(name, UriKind.Relative);
      still.EndInit();

      StillImageSource = still;
      ProductNameTextBlock.Opacity = 1;
    }


    private void Grid_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // A double click on the grid requests closing, under the same keep-open rules as
      // CloseSplash.
      if (e.ClickCount == 2)
      {
        CloseSplash();
      }
    }
  }
}
