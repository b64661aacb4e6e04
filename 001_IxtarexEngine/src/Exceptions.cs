/*
 * Defines two exception types, each passing a message and an optional inner exception straight to
 * Exception.
 */
using System;

namespace Ixtarex.Engine
{
	public class MultipleConnectionException : Exception
	{
		public MultipleConnectionException(string message, Exception innerException = null) : base(message, innerException)
		{ }
	}

	public class InvalidInstallationException : Exception
	{
		public InvalidInstallationException(string message, Exception innerException = null) : base(message, innerException)
		{ }
	}
}
