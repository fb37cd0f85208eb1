/*
 * Turns an exception into short display text: its message ending in a period, then, if there is an
 * inner exception, a dotted line and the inner message. Only one level of nesting is shown.
 */
using System;
using System.Text;

namespace Fentetra.WinMobile.Util
{
    public class ExceptionHelper
    {
        public static string GetFormattedExceptionMessage(Exception exception)
        {
            var sb = new StringBuilder();
            if(!string.IsNullOrEmpty(exception.Message))
            {
                sb.AppendLine(exception.Message + ".");
            }

            if (exception.InnerException != null)
            {
                sb.AppendLine(".............");
                sb.AppendLine(exception.InnerException.Message + ".");
            }
                
            return sb.ToString();
        }
    }
}
