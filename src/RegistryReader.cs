/*
 * Reads and deletes values under one fixed key in the current user's registry hive. Reads first
 * try the name suffixed with the current product line, so a per-line setting overrides a shared
 * one.
 */
using System;
using Microsoft.Win32;

namespace Lannetra.Components.SplashCore
{
  internal static class RegistryReader
  {
    private const string myRegistryPath = @"Software\Tallatix\UI\Splash";

    public static string ProductLine { get; set; } = "p";

    public static string GetRegistryValue(string entryName)
    {
      // With ProductLine "s" and entryName "Mode", "Mode_s" is tried before "Mode".
      var result = GetRegistryValueInternal(entryName + "_" + ProductLine);
      if (result == null)
      {
        result = GetRegistryValueInternal(entryName);
      }
      return result; 
    }

    public static void DeleteRegistryValue(string entryName)
    {
      if (entryName == null)
        return;

      try
      {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(myRegistryPath, true))
        {
          if (key != null)
            key.DeleteValue(entryName);
        }
      }
      catch { }
	  }

    private static string GetRegistryValueInternal(string entryName)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(myRegistryPath))
      {
        if (key != null)
        {
          object result = key.GetValue(entryName);
          if  (result != null)
          {
            // Values come back lower-cased and trimmed, so callers compare against lower-case
            // text; a missing key or value gives null.
            return result.ToString().ToLowerInvariant().Trim();
          }
        }
      }
      return null;
    }
  }
}
