/*
 * Plain term records with an integer ID, the term text and a NormTerm string. Term1 and Term2 add
 * nothing, and TranslationInfo.GetCaption shows the Term text.
 */
using System.Collections.Generic;

namespace Dictionary.Core
{
    public abstract class TermBase
    {
        public TermBase()
        {
        }
        public int ID { get; set; }
        public string Term { get; set; }
        public string NormTerm { get; set; }
    }

    public class Term1 : TermBase
    {
        public Term1()
        {
        }
    }

    public class Term2 : TermBase
    {
        public Term2()
        {
        }

    }

}
