/*
 * Bit-flag enumeration of acronym categories, where each named category takes its own bit so
 * several can be combined.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Gardaria.Dictionary.DataModels
{
    [Flags]
    public enum AcronymCategoryEnum
    {
        /// <summary>
        /// ShowAll is 0 and sets no bit, so OR-ing it with other flags leaves them unchanged.
        /// </summary>
        ShowAll,
        MostCommon = 1,
        Technology = 1 << 1,
        GovernmentAndMilitary = 1 << 2,
        ScienceAndMedicine = 1 << 3,
        Organizations = 1 << 4,
        SlangOrJargon = 1 << 5,
        Business = 1 << 6
    }
}
