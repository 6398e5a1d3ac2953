using System;

namespace BrineRio.DataAccess.Utils
{
    /// <summary>
    /// Precondition checks used by the entities and DAOs.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Throws an ArgumentException with the given message when the assertion is false.
        /// </summary>
        public static void Require(bool assertion, string message)
        {
            if (!assertion)
            {
                throw new ArgumentException(message);
            }
        }
    }
}
