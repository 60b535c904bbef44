/*
 * Follows InnerException links to the deepest exception; one with no inner exception is returned
 * as is.
 */
using System;

namespace Renlevel.Mobile.Maui.Helpers;

public static class GenericExtensions
{
    public static Exception GetInnerMostException(this Exception exception)
    {
        while (exception.InnerException != null)
        {
            exception = exception.InnerException;
        }
        return exception;
    }
}
