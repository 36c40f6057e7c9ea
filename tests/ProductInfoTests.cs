/*
 * Checks that ProductInfo.GetProductInfo maps a product number to a (name, line) pair, resolves an
 * alias to its own pair, and gives two nulls for an unknown number.
 */
using Xunit;

namespace Lannetra.Components.SplashCore.Tests
{
  public class ProductInfoTests
  {
    [Fact]
    public void GetProductInfo_MapsDirectNumbers()
    {
      Assert.Equal(("buchhaltung", "s"), ProductInfo.GetProductInfo("08848"));
    }

    [Fact]
    public void GetProductInfo_ResolvesAliasToItsNameAndLine()
    {
      Assert.Equal(("premium", "p"), ProductInfo.GetProductInfo("02017"));
      Assert.Equal(("plus", "s"), ProductInfo.GetProductInfo("06848"));
    }

    [Fact]
    public void GetProductInfo_UnknownNumberGivesNulls()
    {
      // The casts give the expected tuple the type (string, string), which a bare (null, null)
      // literal lacks.
      Assert.Equal(((string)null, (string)null), ProductInfo.GetProductInfo("99999"));
    }
  }
}
