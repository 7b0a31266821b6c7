using Microsoft.Extensions.Logging;

using VELTEVIK.Logging;
using VELTEVIK.WinApi;

namespace VELTEVIK.Infrastructure.Accessibility
{
    /// <summary>
    /// Functions shared by the VELTEVIK infrastructure.
    /// </summary>
    internal static class GeneralFunctions
    {
        /// <summary>
        /// Logs a failed Win32 call with the text of the last Win32 error.
        /// </summary>
        /// <param name="logger">The VELTEVIK Logging.</param>
        /// <param name="message">Text put before the entry</param>
        /// <param name="apiName">The Win32 function that failed</param>
        /// <param name="methodName">The method that called it</param>
        /// <param name="result">What the function returned</param>
        public static void WriteLastWin32ErrorMessageToTrace(ILogger logger, string message, string apiName, string methodName, string result)
        {
            logger.LogError(InternalEvent.Error, "{Message}{ApiName} returned {Result} in {MethodName}. Last error: {LastError}",
                message, apiName, result, methodName, kernel32.GetLastErrorMessage());
        }
    }
}
