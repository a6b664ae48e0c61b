using System;

namespace WebSocketSharp
{
  public class ErrorEventArgs : EventArgs
  {
    private Exception _exception;
    private string    _message;

    /// <summary>
    /// Exception is null when only a message is given.
    /// </summary>
    internal ErrorEventArgs (string message)
      : this (message, null)
    {
    }

    internal ErrorEventArgs (string message, Exception exception)
    {
      _message = message;
      _exception = exception;
    }

    public Exception Exception {
      get {
        return _exception;
      }
    }

    public string Message {
      get {
        return _message;
      }
    }
  }
}
