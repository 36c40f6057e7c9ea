/*
 * Tests RegistryReader against real values under the current user's key. xUnit builds a new
 * instance for each test, so the constructor writes the entries and Dispose removes them around
 * every test.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace Lannetra.Components.SplashCore.Tests
{
  public class RegistryReaderTests : IDisposable
  {
    private const string KeyPath = @"Software\Tallatix\UI\Splash";
    private const string Entry = "SplashTestEntry";

    public RegistryReaderTests()
    {
      using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
      {
        // The padded, capitalised text lets the tests check that values come back trimmed and in
        // lower case.
        key.SetValue(Entry, " Disabled ");
        key.SetValue(Entry + "_s", "Still");
      }
    }

    public void Dispose()
    {
      using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
      {
        key.DeleteValue(Entry, false);
        key.DeleteValue(Entry + "_s", false);
      }
      // ProductLine is static, so it is set back to "p" for the next test.
      RegistryReader.ProductLine = "p";
    }

    [Fact]
    public void GetRegistryValue_PrefersLineValueAndFallsBackToPlainOne()
    {
      RegistryReader.ProductLine = "s";
      // With line "s", the "_s" value wins over the plain one.
      Assert.Equal("still", RegistryReader.GetRegistryValue(Entry));

      RegistryReader.ProductLine = "p";
      Assert.Equal("disabled", RegistryReader.GetRegistryValue(Entry));
    }

    [Fact]
    public void GetRegistryValue_MissingValueGivesNull()
    {
      Assert.Null(RegistryReader.GetRegistryValue(Entry + "Missing"));
    }

    [Fact]
    public void DeleteRegistryValue_RemovesValueAndIgnoresMissingOne()
    {
      RegistryReader.DeleteRegistryValue(Entry);
      // The second call checks that deleting a missing value throws nothing.
      RegistryReader.DeleteRegistryValue(Entry);

      RegistryReader.ProductLine = "p";
      Assert.Null(RegistryReader.GetRegistryValue(Entry));
    }
  }
}
