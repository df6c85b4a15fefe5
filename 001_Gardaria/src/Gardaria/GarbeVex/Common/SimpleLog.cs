/*
 * Offers static logging calls for plain messages, for errors, and for exceptions with a message.
 */
using System;

namespace Gardaria.GarbeVex.Common
{
    public static class SimpleLog
    {
        public static void Message(string message)
        {
        }

        public static void Error(string message)
        {
        }

        public static void Error(Exception e, string message)
        {
        }
    }
}
