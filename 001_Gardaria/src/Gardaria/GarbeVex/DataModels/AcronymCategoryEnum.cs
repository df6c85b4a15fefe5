/*
 * Bit-flag acronym categories. Each member except ShowAll, which is zero, is a single bit, so
 * members combine with OR.
 */
using System;

namespace Gardaria.GarbeVex.DataModels
{
    [Flags]
    public enum AcronymCategoryEnum
    {
        ShowAll = 0,
        MostCommon = 1,
        Technology = 1 << 1,
        GovernmentAndMilitary = 1 << 2,
        ScienceAndMedicine = 1 << 3,
        Organizations = 1 << 4,
        SlangOrJargon = 1 << 5,
        Business = 1 << 6
    }
}
