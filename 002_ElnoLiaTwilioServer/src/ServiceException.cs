/*
 * Defines the exception raised when the service itself reports a failure for a well-formed
 * request, carrying the reported ServiceError. Also defines an event argument type for transfer
 * progress counts.
 */
using System;


namespace ElnoLia.TwilioServer {
  /*!
      <summary>
          Service exceptions occur when the request to the service is properly formed,
              yet the service is unable to fulfill it.  These errors are reported by
              the service itself.
      </summary>
  */
  public class ServiceException : Exception {

    public ServiceError ServiceError { get; set; }

    /// <summary>
    /// Leaves the exception message at the framework default; the second constructor supplies one.
    /// </summary>
    public ServiceException(ServiceError error) {
      this.ServiceError = error;
    }

    public ServiceException(ServiceError error, string message) : base(message) {
      this.ServiceError = error;
    }
  }



  /// <summary>
  /// Carries raw counts only; any percentage must be worked out by the handler from Bytes and
  /// Total.
  /// </summary>
  public class TransferProgressEventArgs : EventArgs {
    public bool TransferCompleted { get; set; }
    public long Bytes { get; set; }
    public long Total { get; set; }

    public TransferProgressEventArgs(long bytes, long totalBytes, bool completed) {
      this.Bytes = bytes;
      this.Total = totalBytes;
      this.TransferCompleted = completed;
    }
  }



}
