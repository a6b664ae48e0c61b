using System;

namespace WebSocketSharp
{
  public class CloseEventArgs : EventArgs
  {
      private bool _clean;
      private PayloadData _payloadData;

      /// <summary>
      /// With no code given, the payload is PayloadData.Empty.
      /// </summary>
      internal CloseEventArgs ()
      {
          _payloadData = PayloadData.Empty;
      }

      /// <summary>
      /// A code alone is paired with a null reason.
      /// </summary>
      internal CloseEventArgs (ushort code)
        : this (code, null)
      {
      }

      internal CloseEventArgs (CloseStatusCode code)
        : this ((ushort) code, null)
      {
      }

      internal CloseEventArgs (PayloadData payloadData)
      {
          _payloadData = payloadData;
      }

      internal CloseEventArgs (ushort code, string reason)
      {
          _payloadData = new PayloadData (code, reason);
      }

      internal CloseEventArgs (CloseStatusCode code, string reason)
        : this ((ushort) code, reason)
      {
      }

      internal PayloadData PayloadData {
          get {
              return _payloadData;
          }
      }

      public ushort Code {
          get {
              return _payloadData.Code;
          }
      }

      /// <summary>
      /// Never returns null; a missing reason reads as an empty string.
      /// </summary>
      public string Reason {
          get {
              return _payloadData.Reason ?? String.Empty;
          }
      }

      /// <summary>
      /// Only this assembly can set it.
      /// </summary>
      public bool WasClean {
          get {
              return _clean;
          }

          internal set {
              _clean = value;
          }
      }
  }
}
