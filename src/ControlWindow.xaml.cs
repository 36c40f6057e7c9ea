/*
 * Declares a WPF window that exposes a fixed list of product name strings for binding and has
 * three button click handlers with empty bodies.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lannetra.Components.SplashCore
{
  /// <summary>
  /// Interaktionslogik für ControlWindow.xaml
  /// </summary>
  public partial class ControlWindow : Window
  {
    /// <summary>
    /// Nineteen of the 23 entries are display names that ProductInfo can return; "document
    /// manager", "neue steuerkanzlei", "reisekosten" and "(leer)" are not among them.
    /// </summary>
    public string[] ProductNames { get; } =
    {
      "anlagenverwaltung",
      "buchhaltung",
      "buchhaltung plus",
      "büro easy",
      "büro easy plus",
      "büro easy start",
      "document manager",
      "faktura + auftrag",
      "faktura+auftrag plus",
      "financial office",
      "financial office plus",
      "FinanzManager",
      "FinanzManager Deluxe",
      "kassenbuch",
      "lohn+gehalt",
      "lohn+gehalt plus",
      "lohnauskunft",
      "neue steuerkanzlei",
      "plus",
      "premium",
      "professional",
      "reisekosten",
      "(leer)"
    };

    public ControlWindow()
    {
      InitializeComponent();
    }

    private void ButtonGo_Click(object sender, RoutedEventArgs e)
    {
    }

    private void ButtonLoad_Click(object sender, RoutedEventArgs e)
    {
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
    }
  }
}
