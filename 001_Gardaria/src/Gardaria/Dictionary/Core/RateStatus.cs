/*
 * Rating-prompt states, from never shown through reminders to rated.
 */
using System.Collections.Generic;

namespace Gardaria.Dictionary.Core
{
    public enum RateStatus
    {
        WasNotShown,
        RemindLater,
        RemindNever,
        Rated,
        RateNow
    }
}
