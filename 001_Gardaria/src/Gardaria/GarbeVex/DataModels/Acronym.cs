/*
 * Holds parsed acronym entries and groups them for filtering. Acronym.Category is a bit mask of
 * AcronymCategoryEnum flags, so one acronym can fall into several categories.
 * AcronymCategory.GetCategories counts, for each flag, how many acronyms carry it. When it returns
 * a list, ShowAll with the total comes first, followed only by categories whose count is above
 * zero, and each entry shows its label and count through Name.
 */
using System.Collections.Generic;
using System.Linq;

namespace Gardaria.GarbeVex.DataModels
{
    public class Acronym
    {
        public string Word { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// A bit mask of AcronymCategoryEnum flags, taken from the first field of each packed entry
        /// in DbContext.GetAcronymsFromPackedString.
        /// </summary>
        public int Category { get; set; }
    }

    public class AcronymCategory
    {
        public static IEnumerable<AcronymCategory> GetCategories(List<Acronym> acronyms)
        {
            //если акронимов мало, то не имеет смысла показывать категории
            if (acronyms == null || acronyms.Count < 15)
            {
                return null;
            }

            var most = 0;
            var tech = 0;
            var gov = 0;
            var science = 0;
            var org = 0;
            var slang = 0;
            var bussiness = 0;

            foreach (var acronym in acronyms)
            {
                // Each flag is tested on its own, so an acronym with both the MostCommon and
                // Technology bits set adds to both counts. The category counts can therefore add
                // up to more than acronyms.Count.
                if ((acronym.Category & (int)AcronymCategoryEnum.MostCommon) > 0)
                    most += 1;

                if ((acronym.Category & (int)AcronymCategoryEnum.Technology) > 0)
                    tech += 1;

                if ((acronym.Category & (int)AcronymCategoryEnum.GovernmentAndMilitary) > 0)
                    gov += 1;

                if ((acronym.Category & (int)AcronymCategoryEnum.ScienceAndMedicine) > 0)
                    science += 1;

                if ((acronym.Category & (int)AcronymCategoryEnum.Organizations) > 0)
                    org += 1;

                if ((acronym.Category & (int)AcronymCategoryEnum.SlangOrJargon) > 0)
                    slang += 1;

                if ((acronym.Category & (int)AcronymCategoryEnum.Business) > 0)
                    bussiness += 1;
            }

            // ShowAll is always first and carries the total number of acronyms, whatever their
            // flags.
            var list = new List<AcronymCategory>
            {
                new AcronymCategory(AcronymCategoryEnum.ShowAll, acronyms.Count)
            };

            // Categories with a count of zero are left out, and Business is listed before
            // Organizations and SlangOrJargon, which differs from the counting order above. For
            // example, 20 acronyms with 5 Technology and no others give ShowAll (20) followed by
            // Technology (5).
            if (most > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.MostCommon, most));

            if (tech > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.Technology, tech));

            if (gov > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.GovernmentAndMilitary, gov));

            if (science > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.ScienceAndMedicine, science));

            if (bussiness > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.Business, bussiness));

            if (org > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.Organizations, org));

            if (slang > 0)
                list.Add(new AcronymCategory(AcronymCategoryEnum.SlangOrJargon, slang));

            return list;
        }

        public AcronymCategory(AcronymCategoryEnum id, int termsCount)
        {
            Id = id;
            TermsCount = termsCount;
        }

        public AcronymCategoryEnum Id { get; set; }

        public string CategoryName
        {
            get
            {
                switch (Id)
                {
                    case AcronymCategoryEnum.ShowAll:
                        return "Show All";
                    case AcronymCategoryEnum.MostCommon:
                        return "Most Common";
                    case AcronymCategoryEnum.Technology:
                        return "Technology";
                    case AcronymCategoryEnum.GovernmentAndMilitary:
                        return "Government & Military";
                    case AcronymCategoryEnum.ScienceAndMedicine:
                        return "Science & Medicine";
                    case AcronymCategoryEnum.Organizations:
                        return "Organizations";
                    case AcronymCategoryEnum.SlangOrJargon:
                        return "Slang / Jargon";
                    case AcronymCategoryEnum.Business:
                        return "Business";
                    default:
                        // An enum value with no label here, such as a flag missing from this
                        // switch, is shown as "?".
                        return "?";
                }
            }
        }

        public string Name
        {
            // The label with its count in brackets, for example Technology with 12 terms gives
            // "Technology (12)".
            get { return  $"{CategoryName} ({TermsCount})"; }
        }

        public int TermsCount { get; set; }
    }
}
