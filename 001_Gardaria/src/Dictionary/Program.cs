/*
 * Runs a console menu for a Zekeris–Russian dictionary tool, sending a key press to one of six
 * interactive screens that each loop until the user leaves. The dictionary lives in a Markdown
 * file named by a shared static field. Each screen here that reads it reloads it from that file on
 * every input, so a pair saved in one screen is visible at the next read anywhere. The adding
 * screen splits a word into morphemes, gets its part of speech, then negotiates a Russian
 * translation through status strings from TryAddNew before saving. The phrase screen appends rows
 * to a separate Markdown file, while the rhyme and sentence screens only print.
 */
#nullable enable
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace dictionary
{
    class Program
    {
        /// <summary>
        /// Relative path, so it resolves against the process's current working directory; every
        /// dictionary load and save in this class goes through this one file.
        /// </summary>
        private static string dictionaryFile = "Словарь.md";

        static void Main()
        {
            // The outer loop redraws the menu each time a screen returns; only option 7 clears
            // this flag.
            bool toContinue = true;

            while (toContinue)
            {
                Console.Clear();
                Console.WriteLine("\n        MAIN MENU");
                Console.WriteLine("\n[?]     Выберите опцию:");
                Console.WriteLine("        1. Добавить перевод в словарь");
                Console.WriteLine("        2. Словарь");
                Console.WriteLine("        3. Морфологический анализ");
                Console.WriteLine("        4. Переводчик");
                Console.WriteLine("        5. Генератор рифм");
                Console.WriteLine("        6. Генератор фраз");
                Console.WriteLine("        7. Выход\n");

                bool endCondition = false;

                // Keys other than 1–7 (top row or numpad) match no case, leave endCondition false
                // and are simply read again without redrawing the menu.
                while (!endCondition)
                {
                    // Passing true keeps the pressed key from being echoed onto the menu text.
                    ConsoleKeyInfo selectedKey = Console.ReadKey(true);

                    switch (selectedKey.Key)
                    {
                        // Each case sets endCondition before calling its screen so that, once the
                        // screen returns, the inner loop ends and the outer loop clears and
                        // redraws the menu.
                        case ConsoleKey.D1:
                        case ConsoleKey.NumPad1:
                            Console.Clear();
                            Console.WriteLine("\n        DICTIONARY REDACTOR\n");
                            endCondition = true;
                            AddTranslation();
                            break;
                        case ConsoleKey.D2:
                        case ConsoleKey.NumPad2:
                            Console.Clear();
                            Console.WriteLine("\n        DICTIONARY\n");
                            endCondition = true;
                            TranslateWords();
                            break;
                        case ConsoleKey.D3:
                        case ConsoleKey.NumPad3:
                            Console.Clear();
                            Console.WriteLine("\n        MORPHOLOGIC ANALIZATOR\n");
                            endCondition = true;
                            MorphAnalizator();
                            break;
                        case ConsoleKey.D4:
                        case ConsoleKey.NumPad4:
                            Console.Clear();
                            Console.WriteLine("\n        PHRASE TRANSLATOR\n");
                            endCondition = true;
                            PhraseTranslator();
                            break;
                        case ConsoleKey.D5:
                        case ConsoleKey.NumPad5:
                            Console.Clear();
                            Console.WriteLine("\n        RHYME GENERATOR\n");
                            endCondition = true;
                            RhymeGen();
                            break;
                        case ConsoleKey.D6:
                        case ConsoleKey.NumPad6:
                            Console.Clear();
                            Console.WriteLine("\n        SENTENCE GENERATOR\n");
                            endCondition = true;
                            SentenceGen();
                            break;
                        case ConsoleKey.D7:
                        case ConsoleKey.NumPad7:
                            endCondition = true;
                            toContinue = false;
                            break;
                    }
                }

            }
        }
        
        /// <summary>
        /// Loops over Zekeris words: shows the morpheme split, asks for the part of speech, then
        /// reads Russian translations until TryAddNew accepts one or the user gives up. An accepted
        /// entry can be expanded with AutoComplete and is then written back to the file.
        /// </summary>
        static void AddTranslation()
        {
            Morpheme.Extract mEx = new();
            Edit instance = new();
            Toolbox toolbox = new();

            bool toContinue = true;
            
            while (toContinue)
            {
                Console.WriteLine("\n[?]     Введите слово на Зэкерисском языке (или 'exit' для возврата):\n");
                Console.Write("[ZEK]>  ");
                string ZekerisWord = Console.ReadLine()!; 

                // The exit check ignores case, but the empty check and the two command words below
                // compare exactly.
                if (ZekerisWord.ToLower() == "exit")
                {
                    toContinue = false;
                    continue;
                }

                if (ZekerisWord == "")
                {
                    continue;
                }

                // Reloaded for every word, so an in-memory change that is not followed by
                // SaveDictionary is dropped when the next word reloads the file.
                Dictionary<string, string> dictionary = instance.LoadDictionary(dictionaryFile);

                // Command word: runs FillUp over the whole map, saves it and returns straight to
                // the main menu instead of asking for another word.
                if (ZekerisWord == "SUPERSECRETCODE")
                {
                    Console.WriteLine("[i]     Автозаполнение словаря...");
                    instance.FillUp(dictionary);
                    instance.SaveDictionary(dictionaryFile, dictionary);
                    Console.WriteLine("[R]     Готово! Нажмите любую клавишу, чтобы продолжить...");
                    Console.ReadKey(true);
                    return;
                }

                // Second command word: runs Clean, writes the file and returns to the main menu
                // without printing anything.
                if (ZekerisWord == "CLEANBYHAND")
                {
                    
                    instance.Clean(dictionary);
                    instance.SaveDictionary(dictionaryFile, dictionary);
                    instance.SaveDictionary(dictionaryFile, dictionary);
                    return;
                }

                bool wordExist = false;

                // The six-part tuple is root, time prefixes, case suffixes, causal suffix,
                // part-of-speech ending and relation ending; here the word is passed with its
                // original casing.
                var affixes = mEx.ExtractAffixes(ZekerisWord, dictionary);
                string root = affixes.Item1;
                List<string> timePrefixes = affixes.Item2;
                List<string> suffixes = affixes.Item3;
                string causalSuffix = affixes.Item4;
                string posEnding = affixes.Item5;
                string relEnding = affixes.Item6;

                // The breakdown prints only when some affix besides the part-of-speech ending was
                // found; a word that yields just a root and that ending prints nothing here.
                if (timePrefixes.Count > 0 || suffixes.Count > 0 || !string.IsNullOrEmpty(causalSuffix) || !string.IsNullOrEmpty(relEnding))
                {
                    Console.WriteLine("\n[i]  Можно разделить на морфемы:");
                    if (timePrefixes.Count > 0)
                    {
                        // Singular and plural labels differ, so one prefix prints as "Префикс
                        // времени: x" and two as "Префиксы времени: x, y".
                        if (timePrefixes.Count == 1) Console.WriteLine("                Префикс времени: " + timePrefixes[0]);
                        else Console.WriteLine("               Префиксы времени: " + string.Join(", ", timePrefixes));
                    }
                    Console.WriteLine("                         Корень: " + root);
                    if (suffixes.Count > 0)
                    {
                        if (suffixes.Count == 1) Console.WriteLine("               Падежный суффикс: " + suffixes[0]);
                        else Console.WriteLine("              Падежные суффиксы: " + string.Join(", ", suffixes));
                    }
                    if (!string.IsNullOrEmpty(causalSuffix))
                    {
                        Console.WriteLine("              Причинный суффикс: " + causalSuffix);
                    }
                    if (!string.IsNullOrEmpty(posEnding))
                    {
                        Console.WriteLine("           Окончание части речи: " + posEnding);
                    }
                    if (!string.IsNullOrEmpty(relEnding))
			        {
                        Console.WriteLine("            Окончание отношения: " + relEnding);
                    }
                }
                if (wordExist)
                {
                    continue;
                }

                // A null result means the part of speech could not be determined; the word is
                // skipped and the prompt asks for a new one.
                string partOfSpeech = toolbox.DeterminePartOfSpeech(ZekerisWord, dictionary)!;
                if (partOfSpeech == null)
                {
                    Console.WriteLine("        Сохранение нового перевода невозможно.");
                    continue;
                }

                Console.WriteLine("\n[i]     Часть речи: " + partOfSpeech);

                // For these three parts of speech a hint is shown about marking proper names with
                // a trailing '*'.
                if (partOfSpeech == "прилагательное" || partOfSpeech == "глагол" || partOfSpeech == "вспомогательная часть речи")
                {
                    Console.WriteLine("        Если это имя собственное, добавьте в конце слова '*'");
                }
                Console.WriteLine("\n[?]     Введите перевод на русский язык (или cancel для отмены нового перевода):\n");

                // outcome starts at a value that is neither "0" nor "succes" so the loop body runs
                // at least once; "0" later means leave without saving, "succes" means the pair was
                // accepted.
                string outcome = "1";
                string russianWord = "cancel";

                // TryAddNew reports "0" on success, which is rewritten to "succes"; every error
                // except "valueExist" is rewritten to "0" to leave the loop, while "valueExist"
                // keeps its value so the user is asked for another translation.
                while (outcome != "0" && outcome != "succes")
                {
                    Console.Write("[RUS]>  ");
                    russianWord = Console.ReadLine()!;
                    string lowerRussianWord = russianWord.ToLower();

                    // Unlike the Zekeris prompt, "cancel" and "exit" here must match exactly; both
                    // leave with outcome "0" and are told apart after the loop by russianWord.
                    if (russianWord == "cancel")
                    {
                        outcome = "0";
                        break;
                    }
                    
                    if (russianWord == "exit")
                    {
                        outcome = "0";
                        break;
                    }
                    
                    instance.TryAddNew(ZekerisWord, russianWord, dictionary, out outcome);

                    if (outcome == "0")
                    {
                        Console.WriteLine("\n[R]     Перевод '" + ZekerisWord + " = " + russianWord + "' сохранён.");
                        outcome = "succes";
                    }
                    else if (outcome == "nothingToChange")
                    {
                        Console.WriteLine("\n[ERR]   Ничего не изменилось. Перевод '" + ZekerisWord + " = " + russianWord + "' уже существует.");
                        outcome = "0";
                    }
                    else if (outcome == "bothExist")
                    {
                        // Finds the Zekeris key that already holds this translation by comparing
                        // stored values with the lowercased input; the first match in enumeration
                        // order is shown.
                        string pair = dictionary.FirstOrDefault(x => x.Value == lowerRussianWord).Key;
                        Console.WriteLine("\n[ERR]   Переводы уже определены!\n        " + ZekerisWord + " = " + dictionary[ZekerisWord] + "\n        " + pair + " = " + dictionary[pair]);
                        outcome = "0";
                    }
                    else if (outcome == "keyExist")
                    {
                        Console.WriteLine("\n[ERR]   У слова уже есть перевод\n        " + ZekerisWord + " = " + dictionary[ZekerisWord]);
                        outcome = "0";
                    }
                    else if (outcome == "valueExist")
                    {
                        string pair = dictionary.FirstOrDefault(x => x.Value == lowerRussianWord).Key;
                        Console.WriteLine("\n[ERR]   Перевод занят. Введите другой перевод или cancel для отмены\n        " + pair + " = " + dictionary[pair]);
                    }
                    else
                    {
                        Console.WriteLine("\n[ERR]   Не удалось! Ошибка: " + outcome);
                        outcome = "0";
                    }
                }
                // "cancel" abandons just this word and asks for the next one, "exit" returns to
                // the main menu; neither path saves.
                if (russianWord == "cancel")
                {
                    continue;
                }
                if (russianWord == "exit")
                {
                    return;
                }
                // Only this path writes the file; AutoComplete runs on Y before the save, so any
                // changes it makes to the map are saved together with the new pair.
                if (outcome == "succes")
                {
                    Console.WriteLine("[?]     Нажмите Y, чтобы сгенерировать потенциальные переводы.");
                    ConsoleKeyInfo consoleInput = Console.ReadKey(true);
                    if (consoleInput.Key == ConsoleKey.Y)
                    {
                        instance.AutoComplete(dictionary, ZekerisWord, russianWord);
                        Console.WriteLine("[R]     Переводы сгенерированы. Не забудьте уточнить правильный перевод.");
                    }
                    instance.SaveDictionary(dictionaryFile, dictionary);
                }
            }
        }
        /// <summary>
        /// Reads one query per line and prints each match from FindTranslations as a numbered
        /// "Zekeris = Russian" pair; the two returned lists are paired by index, and an empty first
        /// list means nothing was found.
        /// </summary>
        static void TranslateWords()
        {
            Edit instance = new();
            Translator translatorInstance = new();

            bool active = true;
            
            while (active)
            {
                Console.WriteLine("\n[?]     Введите слово для перевода (или 'exit' для возврата)");
                Console.WriteLine("        Добавьте символ '+' в начале слова для точного поиска:\n");
                // There is no empty-input check here; an empty line is searched like any other
                // query.
                string word = Console.ReadLine()!;

                if (word.ToLower() == "exit")
                {
                    active = false;
                    continue;
                }

                // Reloaded per query so words added in the adding screen appear without restarting
                // the program.
                Dictionary<string, string> dictionary = instance.LoadDictionary(dictionaryFile);

                var translations = translatorInstance.FindTranslations(word, dictionary, true);
                List<string> translationsZek = translations.Item1;
                List<string> translationsRus = translations.Item2;

                if (translationsZek.Count == 0)
                {
                    Console.WriteLine("\n[E]     Слово не найдено в словаре.");
                    continue;
                }
                Console.WriteLine("\n[R]     Найдено результатов: " + translationsZek.Count);
                for (int i = 0; i < translationsZek.Count; i++)
                {
                    Console.WriteLine("[" + (i + 1) + "]     " + translationsZek[i] + " = " + translationsRus[i]);
                }
            }
        }
        /// <summary>
        /// Repeatedly splits a lowercased Zekeris word with ExtractAffixes and prints either the
        /// found affixes or, when only a root and part-of-speech ending come back, a "no affixes"
        /// report; nothing is saved.
        /// </summary>
        static void MorphAnalizator()
        {
            bool toContinue = true;

            while (toContinue)
            {
                Edit instance = new();
                Morpheme.Extract mEx = new();

                Console.WriteLine("\n[?]     Введите слово на Зэкерисском языке (или 'exit' для возврата):\n");
                Console.Write("[ZEK]>  ");
                string zekWord = Console.ReadLine()!;

                if (zekWord.ToLower() == "exit")
                {
                    toContinue = false;
                    continue;
                }

                if (zekWord == "")
                {
                    continue;
                }

                Dictionary<string, string> dictionary = instance.LoadDictionary(dictionaryFile);

                // Lowercased before extraction, so the input's letter case never reaches
                // ExtractAffixes.
                var affixes = mEx.ExtractAffixes(zekWord.ToLower(), dictionary);
                string root = affixes.Item1;
                List<string> timePrefixes = affixes.Item2;
                List<string> suffixes = affixes.Item3;
                string causalSuffix = affixes.Item4;
                string posEnding = affixes.Item5;
                string relEnding = affixes.Item6;

                // Same test as in AddTranslation: the part-of-speech ending alone does not count
                // as an affix, so such words fall to the else branch, which still prints that
                // ending.
                if (timePrefixes.Count > 0 || suffixes.Count > 0 || !string.IsNullOrEmpty(causalSuffix) || !string.IsNullOrEmpty(relEnding))
                {
                    Console.WriteLine("\n[R]      Обнаружен(ы) аффикс(ы):");
                    if (timePrefixes.Count > 0)
                    {
                        Console.WriteLine("             Префикс(ы) времени: " + string.Join(", ", timePrefixes));
                    }
                    Console.WriteLine("                         Корень: " + root);
                    if (suffixes.Count > 0)
                    {
                        Console.WriteLine("        Падежный(ые) суффикс(ы): " + string.Join(", ", suffixes));
                    }
                    if (!string.IsNullOrEmpty(causalSuffix))
                    {
                        Console.WriteLine("              Причинный суффикс: " + causalSuffix);
                    }
                    if (!string.IsNullOrEmpty(posEnding))
                    {
                        Console.WriteLine("                 Окончание типа: " + posEnding);
                    }
                    if (!string.IsNullOrEmpty(relEnding))
			        {
                        Console.WriteLine("            Окончание отношения: " + relEnding);
                    }
                }
                else
                {
                    Console.WriteLine("\n[R]     Аффиксы не обнаружены.");
                    Console.WriteLine("                Корень: " + root);
                    if (!string.IsNullOrEmpty(posEnding))
                    {
                        Console.WriteLine("        Окончание типа: " + posEnding);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the literal translation TranslatePhrase gives for each Zekeris phrase, asks for an
        /// adapted Russian version and appends all three as a Markdown table row; this screen does
        /// not touch the dictionary file.
        /// </summary>
        static void PhraseTranslator()
        {
            Translator instance = new();

            bool toContinue = true;

            while (toContinue)
            {
                Console.WriteLine("[?]     Введите фразу на зэкерисском языке:");
                Console.Write("[ZEK]>  ");
                string zekPhrase = Console.ReadLine()!;

                // Only the exact lowercase "exit" leaves; any other text, including an empty line,
                // is translated.
                if (zekPhrase == "exit")
                {
                    toContinue = false;
                    return;
                }

                string transl = instance.TranslatePhrase(zekPhrase);
                Console.WriteLine("[R]     Дословный перевод: \n        " + transl);

                Console.WriteLine("[?]     Введите адаптированный перевод:");
                Console.Write("[RUS]>  ");
                string adapt = Console.ReadLine()!;

                // "cancel" drops this phrase without writing and asks for the next one; "exit"
                // leaves without writing.
                if (adapt == "cancel")
                {
                    continue;
                }

                if (adapt == "exit")
                {
                    toContinue = false;
                    return;
                }
                Console.WriteLine("[i]     Пара записана\n");

                // Example: phrase "a b", literal "x y" and adapted "z" give the row "| a b | x y |
                // z |" followed by a newline.
                string line = "| " + zekPhrase + " | " + transl + " | " + adapt + " |\n";

                // AppendAllText creates the file if it is missing; like the dictionary, the path
                // is relative to the working directory.
                File.AppendAllText("Разметка.md", line);
            }
            return;
        }

        /// <summary>
        /// For each query, reloads the dictionary, lists entries whose sound structure matches at
        /// least 60%, then prints the query's own structure.
        /// </summary>
        static void RhymeGen()
        {
            Edit instance = new();
            Rhyme gen = new();

            bool active = true;

            Console.WriteLine("[i]     Введите слово или предложение. Введите exit для выхода.");

            while (active)
            {
                // The cursor position is saved before the prompt and restored after ReadLine, so
                // the output that follows starts writing over the prompt line.
                int lastTop = Console.CursorTop;
                int lastLeft = Console.CursorLeft;

                Dictionary<string, string> dictionary = instance.LoadDictionary(dictionaryFile);

                Console.Write("[RHYME]>");
                string query = Console.ReadLine()!;

                Console.SetCursorPosition(lastLeft, lastTop);

                if (query == "exit")
                {
                    active = false;
                    continue;
                }


                // The three lists are parallel: structure code, Zekeris key and Russian value
                // share an index, ordered from weakest to strongest match.
                var rhymes = gen.RhymeGen(query, dictionary);
                List<string> rhymedWordsStructure = rhymes.Item1;
                List<string> rhymedWordsZekeris = rhymes.Item2;
                List<string> rhymedWordsRussian = rhymes.Item3;
                if (rhymedWordsZekeris.Count > 0)
                {

                    // The count is printed both before and after the list; with ascending order
                    // the best matches sit next to the closing line.
                    Console.WriteLine("[R]     vvv Найдены рифмы (не менее 60% соответствия): " + rhymedWordsZekeris.Count + "\n");
                    for (int i = 0; i < rhymedWordsZekeris.Count; i++)
                    {
                        Console.WriteLine("[" + rhymedWordsStructure[i] + "]     " + rhymedWordsZekeris[i] + " = " + rhymedWordsRussian[i]);
                    }
                    Console.WriteLine("\n[R]     ^^^ Найдены рифмы (не менее 60% соответствия): " + rhymedWordsZekeris.Count + "\n");

                    
                }

                // Printed even when no rhymes were found; spaces in a sentence stay as spaces in
                // the structure.
                string structure = gen.Convert(query);
                Console.WriteLine("[i]     Предложение:   " + query);
                Console.WriteLine("[R]       Структура:   " + structure + "\n");
            }
        }
        /// <summary>
        /// Each digit key 1–9 prints one numbered sentence from Sengen with that length limit; Esc
        /// returns to the main menu and any other key prints nothing.
        /// </summary>
        static void SentenceGen()
        {
            Sengen instance = new();

            Console.WriteLine("[i]     Выберите число от 1 до 9, чтобы сгенерировать предложение с таким ограничением длины.\n        Нажите Esc, чтобы выйти.");

            // active is reset on every key, so only a digit produces output; length keeps its last
            // digit but is used only when active is set.
            bool active = false;
            bool generate = true;

            int length = 1;
            // Running number shown before each sentence; it counts printed sentences only and
            // restarts at 1 each time the screen is opened.
            int i = 1;

            while (generate)
            {
                ConsoleKeyInfo keyInfo = Console.ReadKey(true);

                switch (keyInfo.Key)
                {
                    case ConsoleKey.D1:
                    case ConsoleKey.NumPad1:
                        length = 1;
                        active = true;
                        break;

                    case ConsoleKey.D2:
                    case ConsoleKey.NumPad2:
                        length = 2;
                        active = true;
                        break;

                    case ConsoleKey.D3:
                    case ConsoleKey.NumPad3:
                        length = 3;
                        active = true;
                        break;

                    case ConsoleKey.D4:
                    case ConsoleKey.NumPad4:
                        length = 4;
                        active = true;
                        break;

                    case ConsoleKey.D5:
                    case ConsoleKey.NumPad5:
                        length = 5;
                        active = true;
                        break;

                    case ConsoleKey.D6:
                    case ConsoleKey.NumPad6:
                        length = 6;
                        active = true;
                        break;

                    case ConsoleKey.D7:
                    case ConsoleKey.NumPad7:
                        length = 7;
                        active = true;
                        break;

                    case ConsoleKey.D8:
                    case ConsoleKey.NumPad8:
                        length = 8;
                        active = true;
                        break;

                    case ConsoleKey.D9:
                    case ConsoleKey.NumPad9:
                        length = 9;
                        active = true;
                        break;

                    case ConsoleKey.Escape:
                        active = false;
                        generate = false;
                        break;

                    default:
                        active = false;
                        break;
                }

                if (active)
                {
                    Console.WriteLine("[" + i + "]\t  " + instance.Sentence(length) + "\n");
                    i++;
                }
            }
        }
    }
}
