/*
 * Plain records with two integer fields, Keyword and Term, and two subclasses, Keyword1 and
 * Keyword2, that add nothing to the base.
 */
using System.Collections.Generic;

namespace Dictionary.Core
{
    public abstract class KeywordBase
    {
        public KeywordBase()
        {
        }
        public int Keyword { get; set; }
        public int Term { get; set; }
    }

    public class Keyword1 : KeywordBase
    {
        public Keyword1()
        {
        }
    }

    public class Keyword2 : KeywordBase
    {
        public Keyword2()
        {
        }
    }


}
