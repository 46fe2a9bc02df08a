using System;

namespace Mellelix.CommonUtilities.Exceptions
{
    /// <summary>Raised by a business rule that refuses the data it was given; nothing has been written.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message) { }
    }
}
