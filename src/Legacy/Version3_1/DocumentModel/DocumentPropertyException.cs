using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Exception thrown when we know that a document is in an illegal state.
	/// </summary>
	internal class DocumentPropertyException : Exception
	{
		/// <summary>
		/// Construct a new Document Property exception from a message.
		/// </summary>
		/// <param name="message">Message to be displayed.</param>
		public DocumentPropertyException(string message) : base(message){}

		/// <summary>
		/// Construct a new Document Property exception without a message.
		/// </summary>
		public DocumentPropertyException(){}

		/// <summary>
		/// Construct a new Document Property exception from a message and an inner exception.
		/// </summary>
		/// <param name="message">Message to be displayed.</param>
		/// <param name="inner">Exception that caused this one.</param>
		public DocumentPropertyException(string message, Exception inner) : base(message, inner){}
	}
}
