/*
 * Byte-backed enumeration of social networks, with TFD fixed at zero.
 */
using System.Collections.Generic;

namespace Gardaria.GarbeVex.Common
{
    public enum SocialNetworks : byte
    {
        TFD = 0,
        Facebook,
        GooglePlus,
        Twitter,
        Yahoo,
    }
}
