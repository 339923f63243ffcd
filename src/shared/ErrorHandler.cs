/*
 * Formats exceptions and plain strings into user-facing messages and hands them to
 * Utilities.DisplayError.
 */
using System;

namespace evdeza.company.outlook.addin.shared
{
    public static class ErrorHandler
    {
        public static string BuildErrorMessage(string format, Exception error, string delimited = "\n")
        {
            string message = "";
            Exception err = error;
            // Walks the InnerException chain, appending each Message plus the delimiter; e.g.
            // outer "A" wrapping "B" gives "A", a line break, "B", a line break, trailing
            // delimiter included.
            while (err != null)
            {
                message += err.Message + delimited;
                err = err.InnerException;
            }
            // A null or empty format becomes "{0}", so the joined message is shown as is.
            if (string.IsNullOrEmpty(format)) format = "{0}";
            return string.Format(format, message);
        }

        /// <param name="format"> error format. it shout contain the one {0} placeholder</param>
        public static void ShowError(Exception error, string format = null, string appName = null)
        {
            Utilities.DisplayError(appName, BuildErrorMessage(format, error));
        }

        public static void ShowError(string error, string format = null, string appName = null)
        {
            if (string.IsNullOrEmpty(format)) format = "{0}";
            Utilities.DisplayError(appName, String.Format(format, error));
        }

    }
}
