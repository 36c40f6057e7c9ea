/*
 * An exception that carries an ExitReason; the reason-only constructor uses the enum name as its
 * message. Values run 0 to 2 and then 4 to 7, because Disabled is pinned at 4.
 */
using System;

namespace Lannetra.Components.SplashCore
{
  class SplashException : Exception
  {
    public enum ExitReason
    {
      Success = 0,
      InvalidProductLine,
      InvalidArguments,
      Disabled = 4,
      Timeout,
      ShowTimeExpired,
      SwitchAway
    }

    public ExitReason Reason { get;  }

    public SplashException(ExitReason reason)
      : this(reason.ToString(), reason)
    {
    }

    public SplashException(string message, ExitReason reason)
      : base(message)
    {
      Reason = reason;
    }

    public SplashException(Exception innerException, ExitReason reason)
      : base(innerException.Message, innerException)
    {
      Reason = reason;
    }
  }
}
