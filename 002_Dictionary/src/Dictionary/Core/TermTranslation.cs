/*
 * Builds display text for a term's translations. A TermTranslation groups the TranslationInfo
 * entries for one source term. Each entry joins a term with its Translation row and an optional
 * Grammar. The text properties ask each entry for its caption and number them when there is more
 * than one. Comment and grammar text come from the entry's Translation and Grammar, which must be
 * set before that text is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dictionary.Core
{
    public class TermTranslation
    {
        public TermTranslation()
        {
            // Starting with an empty list lets both text properties read Count without a null
            // check.
            TranslationInfos = new List<TranslationInfo>();
        }

        public List<TermTranslation> Alternatives;
        // source directino : >1<  >2<
        public TranslationDirectionEnum Direction { get; set; }
        //what dictionary it relly translated from 
        public string DictionaryId { get; set; }
        public TermBase SourceTerm { get; set; } //from Term1 from Term2 (should be same with this object)
        public List<TranslationInfo> TranslationInfos { get; set; } // note: this tranlsation contains more than 1 translation with alternative

        /// <summary>
        /// One entry gives its caption alone. Several are numbered and joined by newlines, so
        /// captions "a" and "b" give "1. a\n2. b". An empty list gives an empty string.
        /// </summary>
        public string TranslationsText
        {
            get
            {
                if (this.TranslationInfos.Count == 1)
                {
                    return this.TranslationInfos[0].GetCaption(Direction);
                }
                var sb = new StringBuilder();
                for (int i = 0; i < this.TranslationInfos.Count; i++)
                {
                    if (i > 0) { sb.Append("\n"); }
                    sb.AppendFormat("{0}. {1}", i + 1, this.TranslationInfos[i].GetCaption(Direction));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Same numbering as TranslationsText, but entries are joined by "&lt;br&gt;" for HTML
        /// display. Captions are inserted unchanged.
        /// </summary>
        public string TranslationsTextHTML
        {
            get
            {
                if (this.TranslationInfos.Count == 1)
                {
                    return this.TranslationInfos[0].GetCaption(Direction);
                }
                var sb = new StringBuilder();
                for (int i = 0; i < this.TranslationInfos.Count; i++)
                {
                    if (i > 0) { sb.Append("<br>"); }
                    sb.AppendFormat("{0}. {1}", i + 1, this.TranslationInfos[i].GetCaption(Direction));
                }
                return sb.ToString();
            }
        }
    }

    public class Translation
    {
        public Translation()
        {
        }

        public int ID { get; set; }
        public int Reference { get; set; }
        public int Term1 { get; set; }
        public int Term2 { get; set; }
        public string Comment { get; set; }
        public int Profession { get; set; }
        public string Article1 { get; set; }
        public string Article2 { get; set; }
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public int Modified { get; set; }
    }


    public class TranslationInfo
    {
        public TranslationInfo()
        {
        }

        /// <summary>
        /// The base version ignores the direction and returns the term's text, so Term must be set.
        /// Subclasses may override it to use the direction.
        /// </summary>
        public virtual string GetCaption(TranslationDirectionEnum direction)
        {
            return this.Term.Term;
        }

        //comment and grammar - such as (something} .something
        public string GrammarText
        {
            get
            {
                return GetGrammarText();
            }
        }

        /// <summary>
        /// Writes the Translation's comment in parentheses, then the grammar lines if a Grammar is
        /// set. With Comment "x" and Description "a|b;c" the result is "(x)\na•b\nc". If neither is
        /// present, the result is an empty string.
        /// </summary>
        public virtual string GetGrammarText()
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Translation.Comment))
            {
                sb.Append(string.Format("({0})", this.Translation.Comment));
            }

            if (this.Grammar != null)
            {
                // Each part goes on its own line and each '|' becomes a bullet. For example, "a|b;c"
                // gives "\na•b\nc".
                var parts = Grammar.Description.Split(';');
                var sb2 = new StringBuilder();
                // The leading newline puts the grammar on its own line, below any comment.
                sb2.Append("\n");
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i > 0)
                        sb2.Append("\n");
                    sb2.Append(parts[i].Replace('|', '•'));
                }

                sb.Append(sb2.ToString());
            }

            return sb.ToString();
        }

        public TermBase Term { get; set; } //from Term1 or Term2
        public Translation Translation { get; set; }
        public Grammar Grammar { get; set; }
        /// <summary>
        /// GetGrammarText reads Translation.Comment, not this property.
        /// </summary>
        public string Comment { get; set; } // this comes from it's referenced translation

    }

}
