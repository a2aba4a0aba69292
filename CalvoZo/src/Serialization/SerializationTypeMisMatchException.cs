/*
 * Defines the exception for a serialization type mismatch, carrying either a fixed default message
 * or one supplied by the caller.
 */
using System;

namespace CalvoZo.Serialization
{
    public class SerializationTypeMismatchException : ApplicationException
	{
		private const string DEFAULT_MESSAGE = "The type of the target instance does not match the intended type of the serialization information.";

		public SerializationTypeMismatchException()
			: base(DEFAULT_MESSAGE)
		{
		}

		public SerializationTypeMismatchException(string Message)
			: base(Message)
		{
		}
	}
}
