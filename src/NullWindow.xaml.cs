using System.Windows;

namespace Lannetra.Components.SplashCore
{
  /// <summary>
  /// Interaktionslogik für NullWindow.xaml
  /// </summary>
  public partial class NullWindow : Window
  {
    /// <summary>
    /// A 1x1 transparent window that is never activated, used only to convert screen coordinates.
    /// </summary>
    public NullWindow()
    {
      InitializeComponent();
    }
  }
}
