/*
 * Exception type that carries only a message, derived from ApplicationException.
 */
using System;

internal class SoftException : ApplicationException
{
  public SoftException(string message)
    : base(message)
  {
  }
}
