/*
 * Plain data holders for a grammar entry: a keyword and a description, with two subclasses that
 * add nothing to the base.
 */
using System.Collections.Generic;

namespace Dictionary.Core
{
    public abstract class Grammar
    {
        public Grammar()
        {
        }

        public string Keyword { get; set; }
        /// <summary>
        /// TranslationInfo.GetGrammarText splits this on ';' into lines and turns each '|' into a
        /// bullet.
        /// </summary>
        public string Description { get; set; }
    }

    public class Grammar1 : Grammar
    {
        public Grammar1()
        {
        }
    }

    public class Grammar2 : Grammar
    {
        public Grammar2()
        {
        }
    }

}
