/*
 * Moves a word list between a Markdown file and an in-memory map from constructed-language words
 * to Russian translations. LoadDictionary reads table rows into the map. SaveDictionary writes the
 * map back, rewriting rows already in the file and adding new words to the table for their part of
 * speech. TryAddNew and ForceRewrite are how pairs enter the map, and neither writes a translation
 * the map already holds. AutoComplete derives related forms whose translations carry the
 * "(требуется ручной перевод)" marker, and Clean lets a user replace those at the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace dictionary
{
    public class Edit
    {
        /// <summary>
        /// Returns an empty map for a missing file. Only rows under a header starting "| Слово" are
        /// read: the first cell is the word and the second its translation, and further cells are
        /// ignored.
        /// </summary>
        public Dictionary<string, string> LoadDictionary(string filePath)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            if (File.Exists(filePath))
            {
                string[] lines = File.ReadAllLines(filePath);
                // A table lasts from its header to the first line that does not start with a pipe,
                // such as a blank line or a heading.
                bool isTable = false;

                foreach (string line in lines)
                {
                    // Строки с @ пропускаются
                    if (line.Contains("@"))
                        continue;

                    string trimmed = line.Trim();

                    if (trimmed.StartsWith("| Слово") && !isTable)
                    {
                        isTable = true;
                        continue;
                    }

                    // Разделитель заголовка таблицы
                    if (isTable && trimmed.StartsWith("| :"))
                        continue;

                    if (isTable)
                    {
                        if (!trimmed.StartsWith("|"))
                        {
                            isTable = false;
                            continue;
                        }

                        // Splitting on '|' leaves an empty element before the leading pipe, so "|
                        // kat | кот | | |" gives key "kat" and value "кот"; "|x" has only two
                        // parts and is skipped.
                        string[] parts = trimmed.Split('|');
                        if (parts.Length < 3)
                            continue;

                        string key = parts[1].Trim();
                        string value = parts[2].Trim();

                        // For a repeated word the first row wins; rows with an empty word or empty
                        // translation are dropped.
                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value) && !dictionary.ContainsKey(key))
                        {
                            dictionary[key] = value;
                        }
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Works in three passes: rewrite translations of words already in the file, sort the
        /// remaining words by part of speech, then insert them at the end of their tables. Lines
        /// are written back trimmed, and file rows whose word is absent from the map are kept.
        /// </summary>
        public void SaveDictionary(string filePath, Dictionary<string, string> dictionary)
        {
            Toolbox toolbox = new Toolbox();
            int tableCount = 4;
            // A file not made yet starts as the four empty tables.
            string[] lines = File.Exists(filePath) ? File.ReadAllLines(filePath) : new[] { "### Существительные (и местоимения)", "### Глаголы", "### Прилагательные", "### Эмоции" }
                .SelectMany(heading => new[] { heading, "", "| Слово | Перевод | Примечание | Пример |", "| :--- | :--- | :--- | :--- |", "" }).ToArray();
            List<string> output = new List<string>();
            Dictionary<int, List<string>> newRows = new Dictionary<int, List<string>>();

            for (int i = 0; i < tableCount; i++)
            {
                newRows[i] = new List<string>();
            }

            bool isTable = false;

            // Обновление существующих строк таблиц
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();

                if (line.StartsWith("| Слово") && !isTable)
                {
                    isTable = true;
                    output.Add(line);
                }
                else if (isTable && line.StartsWith("| :"))
                {
                    output.Add(line);
                }
                else if (isTable && (!line.StartsWith("|") || string.IsNullOrEmpty(line)))
                {
                    isTable = false;
                    output.Add(line);
                }
                else
                {
                    if (isTable)
                    {
                        string[] parts = line.Split('|');
                        if (parts.Length >= 4)
                        {
                            string key = parts[1].Trim();
                            if (dictionary.ContainsKey(key))
                            {
                                // Only the translation cell is replaced, padded to 60 characters,
                                // and the other cells keep their text. Removing the key is what
                                // leaves just the new words for the next pass, so the caller's map
                                // loses every word already in the file.
                                parts[2] = " " + dictionary[key].PadRight(60) + " ";
                                output.Add(string.Join("|", parts));
                                dictionary.Remove(key);
                            }
                            else
                            {
                                output.Add(line);
                            }
                            continue;
                        }
                    }
                    output.Add(line);
                }
            }

            // Распределение новых слов по таблицам
            foreach (KeyValuePair<string, string> kv in dictionary)
            {
                // Part-of-speech labels not listed in GetTableIndexFromPartOfSpeech go to table 0.
                string partOfSpeech = toolbox.DeterminePartOfSpeech(kv.Key, dictionary);
                int tableIndex = GetTableIndexFromPartOfSpeech(partOfSpeech);
                string row = string.Format("| {0,-20} | {1,-60} |     |     |", kv.Key, kv.Value);
                newRows[tableIndex].Add(row);
            }

            // Вставка новых слов в конец соответствующих таблиц
            for (int i = 0; i < tableCount; i++)
            {
                if (newRows[i].Count == 0)
                    continue;

                bool isInTable = false;
                bool isInSection = false;

                for (int j = 0; j < output.Count; j++)
                {
                    string line = output[j].Trim();

                    // Each heading resets the section test; the four known headings map to their
                    // own index and any other heading maps to 0.
                    if (line.StartsWith("###"))
                    {
                        isInSection = GetTableIndexFromPartOfSpeech(line) == i;
                    }

                    if (isInSection && line.StartsWith("| Слово"))
                    {
                        isInTable = true;
                    }

                    // New rows go before the first non-pipe line after the header, normally the
                    // blank line closing the table, so they follow its last row. Only the first
                    // matching table receives them.
                    if (isInTable && !line.StartsWith("|"))
                    {
                        output.InsertRange(j, newRows[i]);
                        isInTable = false;
                        break;
                    }
                }

                // A table running to the last line has no closing line, so the rows are appended
                // instead. If no section for this index holds a table, these rows are not written.
                if (isInTable)
                {
                    output.AddRange(newRows[i]);
                }
            }

            File.WriteAllLines(filePath, output);
        }

        /// <summary>
        /// Takes either a part-of-speech label or a full section heading, so sorting new words and
        /// finding their section share one mapping; anything else, including "местоимение", gives
        /// 0.
        /// </summary>
        private static int GetTableIndexFromPartOfSpeech(string partOfSpeech)
        {
            switch (partOfSpeech)
            {
                case "существительное (имя собственное)":
                case "существительное":
                case "### Существительные (и местоимения)":
                    return 0;

                case "глагол":
                case "### Глаголы":
                    return 1;

                case "прилагательное":
                case "### Прилагательные":
                    return 2;

                case "эмоция":
                case "### Эмоции":
                    return 3;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// The lowercased translation is used in every comparison, and only the "0" case writes.
        /// Example with {kat: кот}: ("kat", "Кот") gives "nothingToChange", ("kat", "пёс") gives
        /// "keyExist", ("mau", "кот") gives "valueExist"; "bothExist" means the word exists and the
        /// translation belongs to another word.
        /// </summary>
        public void TryAddNew(string zekerisWord, string russianWord, Dictionary<string, string> dictionary, out string err)
        {
            err = "0";
            string lowerRussianWord = russianWord.ToLower();

            if (dictionary.ContainsKey(zekerisWord) && dictionary.ContainsValue(lowerRussianWord))
            {
                string existingKey = dictionary.FirstOrDefault(kv => kv.Value == lowerRussianWord).Key;

                if (existingKey != zekerisWord)
                    err = "bothExist";
                else
                    err = "nothingToChange";
            }
            else if (dictionary.ContainsKey(zekerisWord) && dictionary[zekerisWord] != lowerRussianWord)
            {
                err = "keyExist";
            }
            else if (dictionary.ContainsValue(lowerRussianWord))
            {
                err = "valueExist";
            }
            else
            {
                err = "0";
                dictionary[zekerisWord] = lowerRussianWord;
            }
        }

        /// <summary>
        /// Replaces the word's translation whether or not the word exists. A translation already in
        /// the map, even under this same word, gives "valueExist"; err is "force" on success.
        /// </summary>
        public void ForceRewrite(string zekerisWord, string russianWord, Dictionary<string, string> dictionary, out string err)
        {
            err = "force";
            string lowerRussianWord = russianWord.ToLower();

            if (dictionary.ContainsValue(lowerRussianWord))
            {
                err = "valueExist";
            }
            else
            {
                err = "force";
                dictionary[zekerisWord] = lowerRussianWord;
            }
        }

        /// <summary>
        /// Keys are copied first because AutoComplete adds entries, and a Dictionary cannot change
        /// while its keys are being enumerated. Words added during the run are not expanded
        /// themselves.
        /// </summary>
        public void FillUp(Dictionary<string, string> dictionary)
        {
            string[] keys = dictionary.Keys.ToArray();

            foreach (string key in keys)
            {
                AutoComplete(dictionary, key, dictionary[key]);
            }
        }

        /// <summary>
        /// Adds two derived forms chosen by Toolbox's part of speech, each translation ending in
        /// the marker that Clean searches for. err is never read, so a form that TryAddNew rejects
        /// is silently skipped, and other parts of speech add nothing.
        /// </summary>
        public void AutoComplete(Dictionary<string, string> dictionary, string word, string translate)
        {
            Toolbox toolbox = new Toolbox();
            string pos = toolbox.DeterminePartOfSpeech(word, dictionary);
            string err = "0";

            if (pos == "существительное" || pos == "местоимение" || pos == "эмоция")
            {
                // A noun "kat" translated "кот" yields "kate" with "котить" and "kata" with
                // "котный", both followed by the marker.
                TryAddNew(word + "e", translate + "ить (требуется ручной перевод)", dictionary, out err);
                TryAddNew(word + "a", translate + "ный (требуется ручной перевод)", dictionary, out err);
            }
            else if (pos == "прилагательное")
            {
                // Stripping two characters assumes a two-letter Russian adjective ending. A
                // translation not longer than that is kept whole.
                string stem = word.Remove(word.Length - 1);
                string stemTranslate = translate.Length > 2 ? translate.Remove(translate.Length - 2) : translate;
                // An adjective "bela" translated "белый" gives stems "bel" and "бел", so "bele"
                // and "bel" are tried.
                TryAddNew(stem + "e", stemTranslate + "ить (требуется ручной перевод)", dictionary, out err);
                TryAddNew(stem, stemTranslate + " (требуется ручной перевод)", dictionary, out err);
            }
            else if (pos == "глагол")
            {
                // A verb "kore" translated "делать" gives stems "kor" and "дел", so "kor" and
                // "kora" are tried.
                string stem = word.Remove(word.Length - 1);
                // Three characters are dropped as a verb infinitive ending. Shorter translations
                // are kept whole.
                string stemTranslate = translate.Length > 3 ? translate.Remove(translate.Length - 3) : translate;
                TryAddNew(stem, stemTranslate + " (требуется ручной перевод)", dictionary, out err);
                TryAddNew(stem + "a", stemTranslate + "ный (требуется ручной перевод)", dictionary, out err);
            }
        }

        /// <summary>
        /// Changes go only into the map passed in; nothing is written to disk here.
        /// </summary>
        public void Clean(Dictionary<string, string> dictionary)
        {
            Toolbox toolbox = new Toolbox();
            Translator translator = new Translator();
            var found = translator.FindTranslations("(требуется ручной перевод)", dictionary, false);
            List<string> words = found.Item1;
            List<string> translations = found.Item2;

            if (words.Count == 0)
            {
                Console.WriteLine("[i]     Нечего переводить вручную. Отличная работа!");
                return;
            }

            Console.WriteLine("[i]     Включён режим ручной очистки");

            for (int i = 0; i < words.Count; i++)
            {
                Console.WriteLine("[i]     Контекст:");
                string pos = toolbox.DeterminePartOfSpeech(words[i], dictionary);
                string context = words[i];

                // Nouns, pronouns and emotions use the whole word as context. Other parts of
                // speech drop their last character, so for "kora" the entries found by "kor" are
                // shown.
                if (!(pos == "существительное" || pos == "местоимение" || pos == "эмоция"))
                {
                    context = words[i].Remove(words[i].Length - 1, 1);
                }

                var contextResult = translator.FindTranslations(context, dictionary, false);
                for (int j = 0; j < contextResult.Item1.Count; j++)
                {
                    Console.WriteLine("[" + j + "]     " + contextResult.Item1[j] + " = " + contextResult.Item2[j]);
                }

                Console.WriteLine("\n[?]     Введите ручной перевод для...");
                Console.WriteLine("        " + words[i] + " = " + translations[i] + "\n");
                Console.Write("[RUS]>  ");
                string input = Console.ReadLine();

                // Typing exit stops the loop but still reaches the closing message, and an empty
                // line leaves the entry unchanged.
                if (input == "exit")
                    break;

                if (input == "")
                {
                    Console.WriteLine("[R]     Пропущено\n");
                }
                else
                {
                    string err = "0";
                    ForceRewrite(words[i], input, dictionary, out err);

                    if (err == "force")
                    {
                        Console.WriteLine("[R]     Перевод " + words[i] + " = " + input + " записан. exit для сохранения изменений\n");
                    }
                    else
                    {
                        Console.WriteLine("[ERR]   Ошибка: " + err);
                        Console.WriteLine("        Слово будет пропущено.\n");
                    }
                }
            }

            Console.WriteLine("[R]     Ручная очистка завершена. Нажмите любую клавишу, чтобы сохранить и выйти.");
            Console.ReadKey(true);
        }
    }
}
