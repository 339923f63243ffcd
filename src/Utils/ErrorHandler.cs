/*
 * Turns either an exception or a plain string into error text and hands it, along with an optional
 * caption name, to Util.DisplayError. For an exception, the whole inner-exception chain is
 * flattened first.
 */
using System;

namespace evdeza.company.outlook.addin.Utils
{
    public static class ErrorHandler
    {
        public static string BuildErrorMessage(string format, Exception error, string delimited = "\n")
        {
            var errorMessage = "";
            var current = error;
            // The loop walks from the outermost exception inward. An outer "A" wrapping an inner
            // "B" gives "A\nB\n", with the trailing delimiter included.
            while (current != null)
            {
                errorMessage += current.Message + delimited;
                current = current.InnerException;
            }
            if (string.IsNullOrEmpty(format))
                format = "{0}";
            return string.Format(format, errorMessage);
        }

        public static void ShowError(Exception error, string format = null, string appName = null)
        {
            Util.DisplayError(appName, BuildErrorMessage(format, error, "\n"));
        }

        public static void ShowError(string error, string format = null, string appName = null)
        {
            Util.DisplayError(appName, string.Format(string.IsNullOrEmpty(format) ? "{0}" : format, error));
        }
    }
}
