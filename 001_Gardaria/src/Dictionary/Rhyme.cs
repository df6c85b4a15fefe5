/*
 * Finds rhymes by reducing words to sound-class strings and scoring how much two such strings
 * overlap. Convert maps each letter to a class code; RhymeGen converts the query and every
 * dictionary key the same way, keeps keys whose CompareStructures score reaches 0.6, and returns
 * them as three parallel lists sorted by that score. The score is the best of shared prefix,
 * shared suffix and longest shared run, each divided by the longer structure's length.
 */
#nullable enable
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace dictionary
{
    public class Rhyme
    {
        /// <summary>
        /// Scans left to right: apostrophes are dropped, a listed two-letter pair becomes one 'C',
        /// every other character one class code. Example: "tsako" gives ts→C, a→A, k→T, o→A, so
        /// "CATA"; "kesta" gives "TASTA" because "st" is not in the pair list.
        /// </summary>
        public string Convert(string word)
        {
            string[] digraphs = { "ts", "dz", "ks", "gz", "tj", "dw", "kj", "gj", "TS", "DZ", "KS", "GZ", "TJ", "DW", "KJ", "GJ" };
            char[] stops = { 't', 'd', 'k', 'g', 'b', 'p', 'T', 'D', 'K', 'G', 'B', 'P' };
            char[] nasals = { 'n', 'l', 'm', 'v', 'r', 'y', 'N', 'L', 'M', 'V', 'R', 'Y' };
            char[] fricatives = { 's', 'z', 'w', 'f', 'h', 'x', 'j', 'c', 'S', 'Z', 'W', 'F', 'H', 'X', 'J', 'C' };
            char[] vowels = { 'a', 'e', 'i', 'o', 'u', 'A', 'E', 'I', 'O', 'U' };

            StringBuilder zekStruct = new ();
            // "A" vowels | "T" stops | "N" nasals | "C" digraphs | "S" fricatives | " " whitespace | "?" unrecognized

            int index = 0;

            while (index < word.Length)
            {
                if (word[index] == '\'')
                {
                    index++;
                    continue;
                }

                // A pair must be written in one case ("ts" or "TS"); "Ts" misses the list and
                // becomes "TS". An apostrophe between the letters also blocks a pair: "t'sa" gives
                // "TSA".
                if (index + 1 < word.Length && word[index + 1] != '\'' && digraphs.Contains(word[index].ToString() + word[index + 1]))
                {
                    zekStruct.Append('C');
                    index += 2;
                    continue;
                }

                char letter = word[index];

                // Each letter sits in only one set, so the order of these tests does not change
                // the result; characters in none of them, such as 'q', digits or Cyrillic, become
                // '?'.
                if (stops.Contains(letter)) zekStruct.Append('T');
                else if (nasals.Contains(letter)) zekStruct.Append('N');
                else if (fricatives.Contains(letter)) zekStruct.Append('S');
                else if (vowels.Contains(letter)) zekStruct.Append('A');
                else if (letter == ' ') zekStruct.Append(' ');
                else zekStruct.Append('?');

                index++;
            }

            return zekStruct.ToString();
        }
        /// <summary>
        /// Scores every dictionary key against the query's structure and returns structures, keys
        /// and Russian values of the keys at or above the threshold, all three lists in the same
        /// order.
        /// </summary>
        public Tuple<List<string>, List<string>, List<string>> RhymeGen(string word, Dictionary<string, string> dictionary)
        {
            Toolbox toolbox = new Toolbox();
            List<string> result = new List<string>();
            List<string> resultKey = new List<string>();
            List<string> resultValue = new List<string>();
            List<double> similarities = new List<double>(); // Store similarity values for sorting
            // Scores run from 0 to 1; at 0.6 a five-code query needs an overlap of three codes
            // with a key whose structure is at most five codes long.
            double similarityThreshold = 0.6; // Minimum similarity
            bool sortDescending = false; // Sorting direction

            string focusStructure = Convert(word);

            foreach (var entry in dictionary)
            {
                string key = entry.Key;
                string value = entry.Value; // Russian
                string compStructure = Convert(key);

                double similarity = CompareStructures(focusStructure, compStructure);

                if (similarity >= similarityThreshold)
                {
                    result.Add(compStructure);
                    resultKey.Add(key);
                    resultValue.Add(value);
                    similarities.Add(similarity);
                }
            }

            // Create a list of indices and sort them based on similarities
            List<int> sortedIndices = new List<int>();
            for (int i = 0; i < similarities.Count; i++)
            {
                sortedIndices.Add(i);
            }
            // With sortDescending false this sorts ascending, so the closest matches end up last;
            // List.Sort is not stable, so entries with equal scores may not keep dictionary order.
            sortedIndices.Sort((a, b) => sortDescending ? similarities[b].CompareTo(similarities[a]) : similarities[a].CompareTo(similarities[b]));

            // Use sorted indices to create sorted lists
            List<string> sortedResult = new List<string>();
            List<string> sortedResultKey = new List<string>();
            List<string> sortedResultValue = new List<string>();

            foreach (var index in sortedIndices)
            {
                sortedResult.Add(result[index]);
                sortedResultKey.Add(resultKey[index]);
                sortedResultValue.Add(resultValue[index]);
            }

            return Tuple.Create(sortedResult, sortedResultKey, sortedResultValue);
        }

        /// <summary>
        /// Example: "TASTA" against "NASTA" gives prefix 0, suffix 4, longest run 4 over a maximum
        /// length of 5, so 0.8. Two empty structures give 0/0, which is NaN in double arithmetic
        /// and fails the threshold comparison.
        /// </summary>
        private double CompareStructures(string a, string b)
        {
            int maxLength = Math.Max(a.Length, b.Length);
            double prefixScore = (double)CommonPrefixLength(a, b) / maxLength;
            double suffixScore = (double)CommonSuffixLength(a, b) / maxLength;
            double substringScore = (double)LongestSubstringLength(a, b) / maxLength;

            return Math.Max(prefixScore, Math.Max(suffixScore, substringScore));
        }

        private int CommonPrefixLength(string a, string b)
        {
            int minLength = Math.Min(a.Length, b.Length);
            int commonLength = 0;

            for (int i = 0; i < minLength; i++)
            {
                if (a[i] == b[i])
                    commonLength++;
                else
                    break;
            }

            return commonLength;
        }

        private int CommonSuffixLength(string a, string b)
        {
            int lenA = a.Length;
            int lenB = b.Length;
            int commonLength = 0;

            // Walks both strings from their last characters inward and stops at the first mismatch
            // or when the shorter string runs out.
            for (int i = 0; i < lenA && i < lenB; i++)
            {
                if (a[lenA - 1 - i] == b[lenB - 1 - i])
                    commonLength++;
                else
                    break;
            }

            return commonLength;
        }

        private int LongestSubstringLength(string a, string b)
        {
            // dp[i, j] holds the length of the common run ending at a[i-1] and b[j-1]; a mismatch
            // leaves the cell at its default 0, which ends the run. Time and memory grow with the
            // product of the two lengths.
            int[,] dp = new int[a.Length + 1, b.Length + 1];
            int maxLength = 0;

            for (int i = 1; i <= a.Length; i++)
            {
                for (int j = 1; j <= b.Length; j++)
                {
                    if (a[i - 1] == b[j - 1])
                    {
                        dp[i, j] = dp[i - 1, j - 1] + 1;
                        if (dp[i, j] > maxLength)
                            maxLength = dp[i, j];
                    }
                }
            }

            return maxLength;
        }
    }
}
