/*
 * Error kinds, with NoError as the last value, 3.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace Gardaria.Core.Events
{
    public enum ErrorTypes
    {
        ServerError,
        NoInternet,
        ForceLogout,
        NoError
    }
}
