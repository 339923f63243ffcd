/*
 * An exception that carries only a message, with no inner exception.
 */
using System;

namespace evdeza.company.outlook.addin.Exceptions
{
    public class AddinException : Exception
    {
        public AddinException(string message) : base(message)
        {
        }
    }
}
