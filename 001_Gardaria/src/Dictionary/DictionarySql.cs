/*
 * Holds the SQL text for a word dictionary kept in three tables, Word, WordTranslation and
 * ExampleSentence, linked by a shared Id. The fixed statements take either a {0} placeholder that
 * the caller fills in or named @ parameters. GetWordQueryString builds the search query at run
 * time, lowering the keyword and doubling its quotes through ReplaceQuotes.
 */
namespace Dictionary
{
    public class DictionarySql
    {
        /// <summary>
        /// Inner-joins each word to its translations and sentences by Id, so a word lacking either
        /// gets no row, while one with 2 translations and 3 sentences yields 2 × 3 = 6 rows; the
        /// sentence's Translation is renamed SentTranslation to keep it apart from the word
        /// translation's column.
        /// </summary>
        public const string QUERY_WORD_BY_AUDIOID = @"SELECT w.*,t.[Grammar],t.[Translation],e.[Text],e.[Translation] AS SentTranslation
                FROM Word AS w, WordTranslation AS t, ExampleSentence AS e 
                WHERE t.[Id]=w.[Id] AND e.[Id]=w.[Id] AND w.Audio={0}";
        
        /// <summary>
        /// Compares lowercased stored words with the {0} text, so it matches only when that text is
        /// itself lowercase.
        /// </summary>
        public const string QUERY_WORD_EXIST = "SELECT Id FROM Word WHERE LOWER(Word)='{0}'";
        public const string ADD_WORD =          @"Insert Into Word (
                [Id],
                [Word],
                [Spell],
                [Image],
                [Audio],
                [Flag],
                [Remark1],
                [Remark2]
                ) 
              Values (
                @Id,
                @Word,
                @Spell,
                @Image,
                @Audio,
                @Flag,
                @Remark1,
                @Remark2)";
        public const string UPDATE_WORD =     @"Update Word Set 
                [Word] = @Word,
                [Spell] = @Spell,
                [Image] = @Image,
                [Audio] = @Audio,
                [Flag] = @Flag,
                [Remark1] = @Remark1,
                [Remark2] = @Remark2
              Where [Id] = @Id";
        public const string ADD_WORD_TRANSLATION = @"Insert Into WordTranslation (
                [Id],
                [Grammar],
                [Translation],
                [Remark1],
                [Remark2]) 
              Values (
                @Id,
                @Grammar,
                @Translation,
                @Remark1,
                @Remark2)";
        public const string ADD_EXAMPLE_SENTENCE = @"Insert Into ExampleSentence (
                [Id],
                [Text],
                [Translation],
                [Remark1],
                [Remark2]) 
              Values (
                @Id,
                @Text,
                @Translation,
                @Remark1,
                @Remark2)";
        public const string DEL_WORD_TRANSLATION = "DELETE FROM WordTranslation WHERE Id={0}";
        public const string DEL_EXAMPLE_SENTENCE = "DELETE FROM ExampleSentence WHERE Id={0}";

        public static string GetWordQueryString(string keyword, bool matchKeyword, bool newWord)
        {
            var sb = new System.Text.StringBuilder(@"SELECT w.*,t.[Grammar],t.[Translation],e.[Text],e.[Translation] AS SentTranslation
                FROM Word AS w, WordTranslation AS t, ExampleSentence AS e 
                WHERE t.[Id]=w.[Id] AND e.[Id]=w.[Id]");

            if(newWord)
            {
                sb.Append(" AND w.Flag = 1");
            }

            if (matchKeyword)
            {
                sb.Append(" AND LOWER(w.Word) = '");
                // Example: keyword "O'Neil" with match off gives LIKE '%o''neil%'; an empty
                // keyword gives '%%', which matches every non-null word, and a null keyword throws
                // on ToLower.
                sb.Append(ReplaceQuotes(keyword.ToLower()));
                sb.Append("'");
            }
            else
            {
                sb.Append(" AND LOWER(w.Word) LIKE '%");
                sb.Append(ReplaceQuotes(keyword.ToLower()));
                sb.Append("%'");
            }
            sb.Append(" ORDER BY w.Id");
            return sb.ToString();
        }

        public static string ReplaceQuotes(string s)
        {
            return s.Replace("'", "''");
        }
    }
}
