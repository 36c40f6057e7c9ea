/*
 * Maps a material number string to a pair of display name and product line code, "s" or "p".
 * Numbers that share a name point to a "#"-prefixed alias key, and lookup resolves that alias with
 * one further dictionary access.
 */
using System;
using System.Collections.Generic;

namespace Lannetra.Components.SplashCore
{
  static class ProductInfo
  {

    /// <summary>
    /// Keys are five-digit strings matched exactly, leading zeros included. Direct entries hold the
    /// name and the line. Alias entries hold the alias key and an empty line, and that empty line
    /// is never returned because lookup swaps in the alias's own pair.
    /// </summary>
    static Dictionary<string, (string, string)> _products = new Dictionary<string, (string, string)>
    {


      { "02017", ("#prem", "") },
      { "02019", ("#prem", "") },
      { "02022", ("#prem", "") },
      { "02023", ("#prem", "") },
      { "02024", ("#prem", "") },
      { "02034", ("#prem", "") },
      { "06830", ("FinanzManager", "s") },
      { "06835", ("FinanzManager Deluxe", "s") },
      { "06839", ("#pro", "") },
      { "06848", ("#plus", "") },
      { "06849", ("#plus", "") },
      { "08835", ("#pro", "") },
      { "08836", ("#plus", "") },
      { "08839", ("#plus", "") },
      { "08846", ("lohnauskunft", "s") },
      { "08848", ("buchhaltung", "s") },
      { "08849", ("kassenbuch", "s") },
      { "08851", ("#plus", "") },
      { "08856", ("buchhaltung plus", "s") },
      { "08857", ("lohn+gehalt plus", "s") },
      { "08858", ("financial office plus", "s") },
      { "08859", ("faktura+auftrag plus", "s") },
      { "08871", ("faktura + auftrag", "s") },
      { "08886", ("büro easy plus", "s") },
      { "09002", ("lohn+gehalt", "s") },
      { "09017", ("financial office", "s") },
      { "09018", ("#pro", "") },
      { "09038", ("#pro", "") },
      { "09093", ("anlagenverwaltung", "s") },
      { "09094", ("#pro", "") },
      { "09170", ("#pro", "") },
      { "09171", ("#pro", "") },
      { "09172", ("#pro", "") },
      { "09173", ("#pro", "") },
      { "09174", ("#pro", "") },
      { "09190", ("#pro", "") },
      { "09197", ("#pro", "") },
      { "00897", ("büro easy", "s") },
      { "00978", ("büro easy start", "s") },

      { "#pro", ("professional", "p") },
      { "#prem", ("premium", "p") },
      { "#plus", ("plus", "s") },
    };

    internal static (string, string) GetProductInfo(string matNo)
    {
      // Example: "08836" finds ("#plus", ""), the leading "#" triggers a lookup of "#plus", and
      // the result is ("plus", "s"). "09093" returns ("anlagenverwaltung", "s") directly. An
      // unknown number gives (null, null), which CreateSplashWindowInternal rejects as an invalid
      // product line.
      if (_products.TryGetValue(matNo, out var p))
      {
        if (p.Item1.StartsWith("#"))
        {
          return _products[p.Item1];
        }
        return p;
      }
      return (null, null);
    }
  }
}
