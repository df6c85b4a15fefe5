using System;

namespace Gardaria.Core
{
    /// <summary>
    /// Where the rate prompt stands. Closing the prompt stores System | Local, which is Shown (ask
    /// again at the next reminder count); rating or feedback stores System | UserRated | Local,
    /// which is Rated (never ask again).
    /// </summary>
    [Flags]
    public enum RateStatus
    {
        NotShown = 0,
        System = 1,
        Local = 2,
        UserRated = 4,
        Never = 8,
        Shown = System | Local,
        Rated = System | UserRated | Local
    }
}
