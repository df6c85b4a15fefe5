/*
 * A console tool for a constructed language that keeps its word list in Markdown tables, splits an
 * input word into prefixes, a root, case or causal suffixes, a type ending and a relation ending,
 * and builds word-by-word glosses. Main waits for a menu key and hands control to one mode loop at
 * a time. Each mode reloads the dictionary with LoadDictionary, so words saved in one mode are
 * seen by the next. Parsing runs through ExtractAffixes, which relies on DeterminePartOfSpeech and
 * the static affix tables; TranslatePhrase then maps each piece through those tables and
 * TranslateRoot. AddTranslation is the only mode that writes the dictionary back, through
 * SaveDictionary; PhraseTranslator appends its rows to a separate Markdown file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// All members are static and the dictionary is never cached between calls: every mode and
/// TranslatePhrase load it again from the file.
/// </summary>
class Program
{
    /// <summary>
    /// A relative path, so it resolves against the current working directory. LoadDictionary reads
    /// it and SaveDictionary rewrites it in place.
    /// </summary>
    static string dictionaryFile = "Словарь2.md";

    // Словарь префиксов
    static readonly Dictionary<string, string> prefixesDictionary = new Dictionary<string, string>
    {
        // Период
        { "e", "часто" },
        { "u", "обычно" },
        { "i", "редко" },

        // Время
        { "ho", "вечно" },
        { "he", "вечно часто" },
        { "hi", "вечно редко" },
        { "hu", "вечно обычно" },

        { "lo", "в прошлом" },
        { "le", "в прошлом часто" },
        { "li", "в прошлом редко" },
        { "lu", "в прошлом обычно" },

        { "mo", "в будущем" },
        { "me", "в будущем часто" },
        { "mi", "в будущем редко" },
        { "mu", "в будущем обычно" },

        // Обязательность
        { "je", "почти постоянно" },
        { "ke", "обычно" },
        { "we", "не очень часто" },
        { "ne", "иногда" },
        { "gze", "непредсказуемо" },
        { "ve", "возможно?" },
        { "re", "одновременно" },
        { "se", "продолжительно" },
        { "de", "совершено" }
    };

    // Словарь падежных суффиксов
    static readonly Dictionary<string, Tuple<string, string>> caseDictionary = new Dictionary<string, Tuple<string, string>>
    {
        //Далее в формате: "суффикс", ("звучание", "сокращение")
        { "ok", Tuple.Create("кого? что?", "пассив. п.") },
        { "ah", Tuple.Create("более", "больш. п.") },
        { "ig", Tuple.Create("менее", "меньш. п.") },
        { "ev", Tuple.Create("это(т)", "указ. п.") },
        { "ab", Tuple.Create("когда?", "врем. п.") },
        { "ih", Tuple.Create("как? сколько?", "свойств. п.") },
        { "en", Tuple.Create("с", "совмест. п.") },
        { "if", Tuple.Create("после кого?", "послед. п.") },
        { "ox", Tuple.Create("перед/до", "предыд. п.") },
        { "om", Tuple.Create("к", "направ. п.") },
        { "od", Tuple.Create("от", "относ. п.") },
        { "uj", Tuple.Create("на чём?", "местн. п.") },
        { "ep", Tuple.Create("в", "вмест. п.") },
        { "il", Tuple.Create("на кого?", "взбир. п.") },
        { "ir", Tuple.Create("из-за кого?", "причин. п.") },
        { "us", Tuple.Create("кому? чему?", "дат. п.") },
        { "et", Tuple.Create("чей?", "принадлеж. п.") },
        { "uz", Tuple.Create("который", "признак. п.") }
    };

    // Словарь причинных суффиксов
    static readonly Dictionary<string, string> causalDictionary = new Dictionary<string, string>
    {
        { "oan", "просто так" },
        { "ain", "случайно" },
        { "ien", "намеренно" },
        { "aon", "из добра" },
        { "ean", "неизвестно" },
        { "uon", "принудительно" },
        { "oun", "из необходимости" },
        { "iun", "из злобы" },
        { "uan", "из мести" },
        { "ion", "из-за ситуации" },
        { "ian", "из-за традиций/по привычке" }
    };

    // Словарь окончаний типа
    static readonly Dictionary<string, string> endingsDictionary = new Dictionary<string, string>
    {
        { "e", "" },

        { "i", "я" },
        { "u", "ты" },
        { "o", "оно" },

        { "ey", "обезличенный приказ" },
        { "iy", "приказ себе" },
        { "uy", "приказ тебе" },
        { "oy", "приказ ему" }
    };

    /// <summary>
    /// ExtractAffixes strips these from the very end of the word before anything else, and takes at
    /// most one. TranslatePhrase shows the value inside braces at the end of the word's gloss.
    /// </summary>
    static readonly Dictionary<string, string> relationDictionary = new Dictionary<string, string>
    {
        { "is", "уваж." },
        { "ez", "презрит." }
    };

    /// <summary>
    /// For each possible first vowel of an emotion root, four replacement vowels in the order
    /// GenerateEmotionVariants reads them: index 0 strong, 1 weak, 2 very strong, 3 very weak.
    /// Example: a root whose first vowel is 'a' gets variants with 'e' (сильн.), 'i' (слаб.), 'u'
    /// (очень сильн.) and 'o' (очень слаб.). Each array holds the four vowels other than its key,
    /// so a variant never equals its root.
    /// </summary>
    static readonly Dictionary<char, char[]> VowelStrengthTable = new Dictionary<char, char[]>
    {
        { 'a', new char[] { 'e', 'i', 'u', 'o' } },
        { 'e', new char[] { 'a', 'i', 'u', 'o' } },
        { 'i', new char[] { 'o', 'u', 'e', 'a' } },
        { 'o', new char[] { 'i', 'a', 'u', 'e' } },
        { 'u', new char[] { 'i', 'a', 'e', 'o' } }
    };

    /// <summary>
    /// A nested helper with the single method Voice, which Rhyme uses to turn a sentence into a
    /// sound-class pattern.
    /// </summary>
    class Symbol
    {
        // Теперь возвращаем строку
        public static string Voice(string word)
        {
            // Определяем классы символов
            char[] Voiceless = new char[] { 't', 'd', 'k', 'g', 'b', 'p', 'T', 'D', 'K', 'G', 'B', 'P' };
            // The four class arrays share no characters, so the order in which they are tried does
            // not change the result. Letters such as 'y' or 'q' fall into none of them.
            char[] Sonorant = new char[] { 'n', 'l', 'm', 'N', 'L', 'M' };
            char[] Consonant = new char[] { 's', 'z', 'r', 'w', 'f', 'v', 'h', 'x', 'j', 'c', 'S', 'Z', 'R', 'W', 'F', 'V', 'H', 'X', 'J', 'C' };
            // Only Latin vowels count here; Cyrillic or other letters reach the fallback branch
            // and become 'y'.
            char[] Vowel = new char[] { 'a', 'e', 'i', 'o', 'u', 'A', 'E', 'I', 'O', 'U' };

            // Получаем длину массива
            char[] symbols = word.ToCharArray();
            int lenght = symbols.Length;

            // Создаем новый массив
            StringBuilder significance = new StringBuilder(word);

            // Определяем массив-значение
            int i = 0;
            // The builder starts as a copy of the input and is overwritten one position at a time.
            // Every branch that classifies a character also increments i exactly once, which keeps
            // significance[i] aligned with the character being read. Example: "sad ne" becomes
            // "SAT NA": s→S, a→A, d→T, the space is kept, n→N, e→A.
            foreach (char symbol in symbols)
            {
                // Marks the current character as classified so that the later class checks and the
                // fallback are skipped.
                bool voiceBool = false;

                foreach (char voiceless in Voiceless)
                {
                    if (symbol == voiceless)
                    {
                        significance[i] = 'T';
                        voiceBool = true;
                    }
                    // The increment and the break sit inside the loop so they run only on the
                    // matching element. A miss leaves i unchanged for the next class check.
                    if (voiceBool)
                    {
                        i++;
                        break;
                    }
                }

                if (!voiceBool)
                {
                    foreach (char sonorant in Sonorant)
                    {
                        if (symbol == sonorant)
                        {
                            significance[i] = 'N';
                            voiceBool = true;
                        }
                        if (voiceBool)
                        {
                            i++;
                            break;
                        }
                    }
                }

                if (!voiceBool)
                {
                    foreach (char consonant in Consonant)
                    {
                        if (symbol == consonant)
                        {
                            significance[i] = 'S';
                            voiceBool = true;
                        }
                        if (voiceBool)
                        {
                            i++;
                            break;
                        }
                    }
                }

                if (!voiceBool)
                {
                    foreach (char vowel in Vowel)
                    {
                        if (symbol == vowel)
                        {
                            significance[i] = 'A';
                            voiceBool = true;
                        }
                        if (voiceBool)
                        {
                            i++;
                            break;
                        }
                    }
                }

                if (!voiceBool)
                {
                    // Position i has not been overwritten yet, so this reads the input character
                    // itself. Only a plain space passes; tabs and other whitespace go to the
                    // fallback.
                    if (significance[i] == ' ')
                    {
                        significance[i] = ' ';
                        voiceBool = true;
                        i++;
                    }
                }

                if (!voiceBool)
                {
                    // Any character in no class, such as digits, punctuation, 'y' or non-Latin
                    // letters, becomes 'y'. This guarantees one output character per input
                    // character.
                    significance[i] = 'y';
                    voiceBool = true;
                    i++;
                }
            }

            // The result has the same length as the input, which Rhyme relies on to print the
            // pattern under the sentence.
            return significance.ToString();
        }
    }

    /// <summary>
    /// The outer loop redraws the menu after each mode returns. Each mode blocks until its own exit
    /// word is typed.
    /// </summary>
    static void Main()
    {
        bool running = true;

        while (running)
        {
            Console.Clear();
            Console.WriteLine("\n        MAIN MENU");
            Console.WriteLine("\n[?]     Выберите опцию:");
            Console.WriteLine("        1. Добавить перевод в словарь");
            Console.WriteLine("        2. Определить часть речи слова");
            Console.WriteLine("        3. Словарь");
            Console.WriteLine("        4. Морфологический анализ");
            Console.WriteLine("        5. Переводчик");
            Console.WriteLine("        6. Структура рифм");
            Console.WriteLine("        7. Выход\n");

            // Чтение нажатой клавиши
            ConsoleKeyInfo keyInfo;
            bool isCorrectKey = false;
            // Keys other than 1–7 (top row or numpad) are read and ignored without a redraw.
            // intercept: true keeps the pressed key from being echoed.
            while (!isCorrectKey)
            {
                keyInfo = Console.ReadKey(intercept: true);

                switch (keyInfo.Key)
                {
                    case ConsoleKey.D1:
                    case ConsoleKey.NumPad1:
                        Console.Clear();
                        Console.WriteLine("\n        DICTIONARY REDACTOR\n");
                        isCorrectKey = true;
                        AddTranslation();
                        break;
                    case ConsoleKey.D2:
                    case ConsoleKey.NumPad2:
                        Console.Clear();
                        Console.WriteLine("\n        PART OF SPEACH DETERMINATOR\n");
                        isCorrectKey = true;
                        DeterminePartOfSpeech();
                        break;
                    case ConsoleKey.D3:
                    case ConsoleKey.NumPad3:
                        Console.Clear();
                        Console.WriteLine("\n        DICTIONARY\n");
                        isCorrectKey = true;
                        TranslateWords();
                        break;
                    case ConsoleKey.D4:
                    case ConsoleKey.NumPad4:
                        Console.Clear();
                        Console.WriteLine("\n        MORPHOLOGIC ANALIZATOR\n");
                        isCorrectKey = true;
                        MorphAnalizator();
                        break;
                    case ConsoleKey.D5:
                    case ConsoleKey.NumPad5:
                        Console.Clear();
                        Console.WriteLine("\n        PHRASE TRANSLATOR\n");
                        isCorrectKey = true;
                        PhraseTranslator();
                        break;
                    case ConsoleKey.D6:
                    case ConsoleKey.NumPad6:
                        Console.Clear();
                        Console.WriteLine("\n        RHYME STRUCTURE\n");
                        isCorrectKey = true;
                        Rhyme();
                        break;
                    // Clearing running ends the outer loop after this pass, and Main returns.
                    case ConsoleKey.D7:
                    case ConsoleKey.NumPad7:
                        isCorrectKey = true;
                        running = false;
                        break;
                }

            }
        }
    }

    /// <summary>
    /// Handles one word per pass. It reads the word, lets the user strip affixes, finds the part of
    /// speech, reads a Russian translation, resolves conflicts in ProcessWordPair and saves.
    /// "cancel" at any stage abandons the word without saving; "exit" at the translation prompt
    /// returns to the menu, and the in-memory changes for that word are dropped.
    /// </summary>
    static void AddTranslation()
    {
        bool toContinue = true;
        while (toContinue)
        {
            // Запрос на ввод слова на языке зэкерис
            Console.WriteLine("\n[?]     Введите слово на Зэкерисском языке (или 'exit' для возврата):\n");
            Console.Write("[ZEK]>  ");
            string zekerisWord = Console.ReadLine();

            // Выход
            if (zekerisWord.ToLower() == "exit") { toContinue = false; }
            else if (zekerisWord == "") { continue; }
            else
            {

                // Reloaded for every word, so the analysis sees whatever the previous pass saved.
                var dictionary = LoadDictionary(dictionaryFile);

                bool isCanceled = false;

                // Получение списка префиксов, корня и суффиксов
                var affixes = ExtractAffixes(zekerisWord.ToLower(), dictionary);
                // Tuple layout from ExtractAffixes: Item1 root, Item2 prefixes, Item3 case
                // suffixes, Item4 causal suffix, Item5 type ending, Item6 relation ending.
                string root = affixes.Item1;
                List<string> prefixes = affixes.Item2;
                List<string> suffixes = affixes.Item3;
                string causalSuffix = affixes.Item4;
                string speachEnd = affixes.Item5;
                string relationEnd = affixes.Item6;

                // Если префиксы или суффиксы найдены, обработка корня
                if (prefixes.Count > 0 || suffixes.Count > 0 || !string.IsNullOrEmpty(causalSuffix) || !string.IsNullOrEmpty(relationEnd))
                {
                    // Вывод найденных префиксов и суффиксов
                    Console.WriteLine($"\n[R]      Обнаружен(ы) аффикс(ы):");
                    if (prefixes.Count > 0) { Console.WriteLine($"             Префикс(ы) времени: {string.Join(", ", prefixes)}"); }
                    Console.WriteLine($"                         Корень: {root}");
                    if (suffixes.Count > 0) { Console.WriteLine($"        Падежный(ые) суффикс(ы): {string.Join(", ", suffixes)}"); }
                    if (!string.IsNullOrEmpty(causalSuffix)) { Console.WriteLine($"              Причинный суффикс: {causalSuffix}"); }
                    if (!string.IsNullOrEmpty(speachEnd)) { Console.WriteLine($"                 Окончание типа: {speachEnd}"); }
                    if (!string.IsNullOrEmpty(relationEnd)) { Console.WriteLine($"            Окончание отношения: {relationEnd}"); }


                    // Запрос действия над аффиксами
                    Console.WriteLine("\n[?]     Выберите действие:");
                    Console.WriteLine("        1. Убрать все аффиксы");
                    Console.WriteLine("        2. Убрать все префиксы");
                    Console.WriteLine("        3. Убрать все суффиксы");
                    Console.WriteLine("        4. Убрать окончание типа");
                    Console.WriteLine("        5. Убрать окончание отношения");
                    Console.WriteLine("        6. Оставить только окончание типа");
                    Console.WriteLine("        7. Вернуть все аффиксы");
                    Console.WriteLine("        8. Сохранить текущее слово");
                    Console.WriteLine("        9. Отмена");

                    // Actions 1–7 only rebuild and redraw the candidate word. keyPressed becomes
                    // false only in actions 8 and 9, which also set correctKeyPressed, so only
                    // those two leave the loop.
                    bool keyPressed = true;
                    bool correctKeyPressed = false;
                    // Starts as the word exactly as typed, original case included, until an action
                    // replaces it.
                    string prozessedWord = zekerisWord;
                    string prewWord = "";
                    string clearString = "        Текущее слово: ";
                    while (correctKeyPressed == false || keyPressed)
                    {
                        if (!String.IsNullOrEmpty(prewWord))
                        {
                            // Redraws the current console line in place. The new text is padded to
                            // the length of the previous one so that leftover characters are
                            // blanked. Example: the prefix text is 23 characters; after a 7-letter
                            // word (30 in all), showing the root "han" (26) adds four spaces.
                            Console.SetCursorPosition(0, Console.CursorTop);
                            Console.Write((clearString + prozessedWord).PadRight((clearString + prewWord).Length));

                        }
                        else { Console.Write(clearString + prozessedWord); }
                        prewWord = prozessedWord;

                        ConsoleKeyInfo keyInfo = Console.ReadKey(true);
                        switch (keyInfo.Key)
                        {
                            case ConsoleKey.D1:
                            case ConsoleKey.NumPad1:
                                // Действие 1 (убрать все аффиксы)
                                prozessedWord = root;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D2:
                            case ConsoleKey.NumPad2:
                                // Действие 2 (убрать все префиксы)
                                prozessedWord = root + string.Join("", suffixes) + causalSuffix + speachEnd + relationEnd;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D3:
                            case ConsoleKey.NumPad3:
                                // Действие 3 (убрать все суффиксы)
                                prozessedWord = string.Join("", prefixes) + root + speachEnd + relationEnd;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D4:
                            case ConsoleKey.NumPad4:
                                // Действие 4 (убрать окончание типа)
                                prozessedWord = string.Join("", prefixes) + root + string.Join("", suffixes) + causalSuffix + relationEnd;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D5:
                            case ConsoleKey.NumPad5:
                                // Действие 5 (Убрать окончание отношения)
                                prozessedWord = string.Join("", prefixes) + root + string.Join("", suffixes) + causalSuffix + speachEnd;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D6:
                            case ConsoleKey.NumPad6:
                                // Действие 6 (оставить только окончание типа)
                                prozessedWord = root + speachEnd;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D7:
                            case ConsoleKey.NumPad7:
                                // Действие 7 (вернуть все аффиксы)
                                prozessedWord = zekerisWord;
                                correctKeyPressed = true;
                                break;
                            case ConsoleKey.D8:
                            case ConsoleKey.NumPad8:
                                // Действие 8 (сохранить текущее слово)
                                Console.WriteLine($"\n[i]     Корень \"{prozessedWord}\" будет сохранён");
                                correctKeyPressed = true;
                                keyPressed = false;
                                break;
                            case ConsoleKey.D9:
                            case ConsoleKey.NumPad9:
                                // Действие 9 (отмена)
                                Console.WriteLine("\n[i]     Отменено");
                                keyPressed = false;
                                correctKeyPressed = true;
                                // Checked just after the menu, so a cancel skips the
                                // part-of-speech and translation steps.
                                isCanceled = true;
                                break;
                        }

                    }
                    // The chosen form replaces the typed word for everything that follows.
                    zekerisWord = prozessedWord;
                }
                if (isCanceled) { continue; }
                // Определение части речи
                string partOfSpeech = DeterminePartOfSpeech(zekerisWord, dictionary);

                if (partOfSpeech == null)
                {
                    Console.WriteLine("        Сохранение нового перевода невозможно.");
                    continue;
                }
                Console.WriteLine($"\n[i]     Часть речи: {partOfSpeech}");
                // A trailing '*' makes DeterminePartOfSpeech report a proper noun. The '*' stays
                // in the saved key, and ExtractAffixes looks up keys with and without it.
                if (partOfSpeech == "прилагательное" || partOfSpeech == "глагол" || partOfSpeech == "вспомогательная часть речи")
                {
                    Console.WriteLine("        Если это имя собственное, добавьте в конце слова '*'");
                }
                // Запрос на ввод перевода
                Console.WriteLine("\n[?]     Введите перевод на русский язык (или cancel для отмены нового перевода):\n");
                bool successfullyProcessed = false;
                string russianTranslation = "cancel";
                while (!successfullyProcessed)
                {
                    Console.Write("[RUS]>  ");
                    russianTranslation = Console.ReadLine();

                    // "cancel" and "exit" are compared case-sensitively here, unlike at the word
                    // prompt.
                    if (russianTranslation == "cancel")
                    {
                        successfullyProcessed = true;
                        break;
                    }
                    if (russianTranslation == "exit")
                    {
                        successfullyProcessed = true;
                        break;
                    }

                    // Обработка пары слов
                    ProcessWordPair(zekerisWord, russianTranslation, partOfSpeech, dictionary, out successfullyProcessed);
                }
                // "cancel" drops the word and asks for the next one; "exit" returns to the menu
                // without writing the file.
                if (russianTranslation == "cancel") { continue; }
                else if (russianTranslation == "exit") { return; }

                // Сохранение словаря
                SaveDictionary(dictionaryFile, dictionary);
            }
        }
    }

    /// <summary>
    /// An interactive loop that prints the part of speech of each typed word. A null result prints
    /// nothing here because DetermineEmotionPartOfSpeech has already reported the matching entry.
    /// </summary>
    static void DeterminePartOfSpeech()
    {
        bool toContinue = true;
        while (toContinue)
        {
            // Ввод слова от пользователя
            Console.WriteLine("\n[?]     Введите слово на Зэкерисском языке (или 'exit' для возврата):\n");
            // There is no empty-line check here. An empty or one-character input is reported as
            // "местоимение", because DeterminePartOfSpeech returns that for any word shorter than
            // two characters.
            string word = Console.ReadLine();

            // Выход
            if (word.ToLower() == "exit") { toContinue = false; }
            else
            {

                // Загрузка словаря
                var dictionary = LoadDictionary(dictionaryFile);

                // Определяем  часть речи
                string partOfSpeech = DeterminePartOfSpeech(word, dictionary);

                if (partOfSpeech != null)
                {
                    // Вывод результата
                    Console.WriteLine($"\n[R]     Часть речи: {partOfSpeech}");
                }
            }
        }
    }

    /// <summary>
    /// The search mode. A leading '+' asks FindTranslations for exact matches; otherwise both words
    /// and translations are matched by substring.
    /// </summary>
    static void TranslateWords()
    {
        bool toContinue = true;
        while (toContinue)
        {
            Console.WriteLine("\n[?]     Введите слово для перевода (или 'exit' для возврата)");
            Console.WriteLine("        Добавьте символ '+' в начале слова для точного поиска:\n");
            string word = Console.ReadLine();

            // Выход
            if (word.ToLower() == "exit") { toContinue = false; }
            else
            {
                var dictionary = LoadDictionary(dictionaryFile);

                // Поиск слова в словаре
                var foundResult = FindTranslations(word, dictionary);
                var translationsZek = foundResult.Item1;
                var translationsRus = foundResult.Item2;

                // Проверяем, есть ли найденные результаты
                if (translationsZek.Count == 0)
                {
                    Console.WriteLine("\n[E]     Слово не найдено в словаре.");
                }
                else
                {
                    // Печать результатов
                    Console.WriteLine($"\n[R]     Найдено результатов: {translationsZek.Count}");
                    // The two lists are filled in step, so index i pairs a word with its
                    // translation.
                    for (int i = 0; i < translationsZek.Count; i++) { Console.WriteLine($"[{i + 1}]     {translationsZek[i]} = {translationsRus[i]}"); }
                }
            }
        }
    }

    /// <summary>
    /// The same split as in AddTranslation, shown read-only; nothing here changes the dictionary.
    /// </summary>
    static void MorphAnalizator()
    {
        bool toContinue = true;
        while (toContinue)
        {
            // Запрос на ввод слова на языке зэкерис
            Console.WriteLine("\n[?]     Введите слово на Зэкерисском языке (или 'exit' для возврата):\n");
            Console.Write("[ZEK]>  ");
            string zekerisWord = Console.ReadLine();

            // Выход
            if (zekerisWord.ToLower() == "exit") { toContinue = false; }
            else if (zekerisWord == "") { continue; }
            else
            {

                var dictionary = LoadDictionary(dictionaryFile);

                // Получение списка префиксов, корня и суффиксов
                var affixes = ExtractAffixes(zekerisWord.ToLower(), dictionary);
                string root = affixes.Item1;
                List<string> prefixes = affixes.Item2;
                List<string> suffixes = affixes.Item3;
                string causalSuffix = affixes.Item4;
                string speachEnd = affixes.Item5;
                string relationEnd = affixes.Item6;

                // Вывод найденных префиксов и суффиксов
                if (prefixes.Count > 0 || suffixes.Count > 0 || !string.IsNullOrEmpty(causalSuffix) || !string.IsNullOrEmpty(relationEnd))
                {
                    Console.WriteLine($"\n[R]      Обнаружен(ы) аффикс(ы):");
                    if (prefixes.Count > 0) { Console.WriteLine($"             Префикс(ы) времени: {string.Join(", ", prefixes)}"); }
                    Console.WriteLine($"                         Корень: {root}");
                    if (suffixes.Count > 0) { Console.WriteLine($"        Падежный(ые) суффикс(ы): {string.Join(", ", suffixes)}"); }
                    if (!string.IsNullOrEmpty(causalSuffix)) { Console.WriteLine($"              Причинный суффикс: {causalSuffix}"); }
                    if (!string.IsNullOrEmpty(speachEnd)) { Console.WriteLine($"                 Окончание типа: {speachEnd}"); }
                    if (!string.IsNullOrEmpty(relationEnd)) { Console.WriteLine($"            Окончание отношения: {relationEnd}"); }
                }
                else
                {
                    Console.WriteLine("\n[R]     Аффиксы не обнаружены.");
                    Console.WriteLine($"                Корень: {root}");
                    if (!string.IsNullOrEmpty(speachEnd)) { Console.WriteLine($"        Окончание типа: {speachEnd}"); }
                }
            }
        }
    }

    /// <summary>
    /// Each pass glosses a phrase, asks for an adapted translation and appends a three-cell
    /// Markdown row: source, literal gloss, adapted text.
    /// </summary>
    static void PhraseTranslator()
    {
        bool toContinue = true;
        while (toContinue)
        {
            // Запрос на ввод фразы
            Console.WriteLine("[?]     Введите фразу на зэкерисском языке:");
            Console.Write("[ZEK]>  ");
            string zekerisPhrase = Console.ReadLine();

            // Выход
            if (zekerisPhrase == "exit") { toContinue = false; break; }
            else
            {
                string phraseTranslation = TranslatePhrase(zekerisPhrase);
                Console.WriteLine($"[R]     Дословный перевод: \n        {phraseTranslation}");

                Console.WriteLine("[?]     Введите адаптированный перевод:");
                Console.Write("[RUS]>  ");
                string russianPhrase = Console.ReadLine();
                // "cancel" drops the pair and asks for the next phrase; "exit" leaves without
                // writing.
                if (russianPhrase == "cancel") { continue; }
                else if (russianPhrase == "exit") { toContinue = false; break; }
                
                Console.WriteLine("[i]     Пара записана\n");

                string saveString = $"| {zekerisPhrase} | {phraseTranslation} | {russianPhrase} |\n";
                // AppendAllText creates the file in the working directory if it does not exist,
                // and the row ends with its own newline.
                File.AppendAllText("Разметка.md", saveString);
            }
        }
    }

    /// <summary>
    /// Reads raw lines with no prompt. Each line is rewritten in place with a label, and its
    /// sound-class pattern is printed under it. "exit" leaves.
    /// </summary>
    static void Rhyme()
    {
        bool toContinue = true;
        while (toContinue)
        {
            // The position before ReadLine is where the echoed input starts; the label is written
            // back over it.
            int cursorTop1 = Console.CursorTop;
            int cursorLeft1 = Console.CursorLeft;
            string sentence = Console.ReadLine();

            // Выход
            if (sentence == "exit") { toContinue = false; break; }
            else
            {
                // The position after Enter, on the next line, where output resumes.
                int cursorTop2 = Console.CursorTop;
                int cursorLeft2 = Console.CursorLeft;

                // Jumps back to overwrite the echo. The label makes the new text longer than the
                // echo, so no typed characters are left showing.
                Console.SetCursorPosition(cursorLeft1, cursorTop1);

                Console.Write("Предложение: " + sentence);

                Console.SetCursorPosition(cursorLeft2, cursorTop2);

                // Преобразует
                string structure = Symbol.Voice(sentence);

                Console.WriteLine("Структура:   " + structure);

                Console.WriteLine(" ");
            }
        }
    }

    // Функция для перевода фразы на основе префиксов и суффиксов
    static string TranslatePhrase(string zekPhrase)
    {
        // One load serves every word of the phrase.
        var dictionary = LoadDictionary(dictionaryFile);

        // Splits on single spaces. Consecutive spaces give empty entries, which are still analysed
        // and add their own gloss segment.
        string[] zekWords = zekPhrase.Split(' ');
        List<string> phraseTranslation = new List<string>();

        foreach (string zekWord in zekWords)
        {

            // Получение списка префиксов, корня и суффиксов
            var affixes = ExtractAffixes(zekWord.ToLower(), dictionary);
            string root = affixes.Item1;
            List<string> prefixes = affixes.Item2;
            List<string> suffixes = affixes.Item3;
            string causalSuffix = affixes.Item4;
            string speachEnd = affixes.Item5;
            string relationEnd = affixes.Item6;

            // Обработка префиксов корня
            string prefixTranslation = TranslatePrefixes(prefixes);

            // Обработка корня с получением сообщения, требуется ли окончание типа
            bool isReqireSpeach = false;
            // Returns the dictionary translation, or the root itself when nothing matches.
            // isReqireSpeach is set whenever the match did not use the word's exact ending.
            string rootTranslation = TranslateRoot(root, speachEnd, dictionary, out isReqireSpeach);

            // Обработка причинного суффикса
            string causalSuffixTranslation = TranslateCuasal(causalSuffix);

            // Обработка отношения
            string relationEndTranslation = TranslateRelation(relationEnd);

            // Обработка падежных суффиксов
            var caseTranslations = TranslateCaseSuffixes(suffixes);
            // The gloss uses the spoken form of each case suffix (Item1).
            string suffixTranslation = caseTranslations.Item1;

            // Обработка окончаний типа
            string speachEndTranslation = TranslateEnding(speachEnd);

            // Контатенация обработанных частей слова
            string wordTranslation = "";
            // Gloss layout: "(prefixes) [cases] [causal] <type> *root* (part) {relation}".
            // Example: prefix "lo" and suffix "ok" around a known root give "(в прошлом) [кого?
            // что?] *перевод* ".
            if (!string.IsNullOrEmpty(prefixTranslation)) { wordTranslation += $"({prefixTranslation}) "; }
            if (!string.IsNullOrEmpty(suffixTranslation)) { wordTranslation += $"[{suffixTranslation}] "; }
            if (!string.IsNullOrEmpty(causalSuffixTranslation)) { wordTranslation += $"[{causalSuffixTranslation}] "; }
            if (!string.IsNullOrEmpty(speachEndTranslation)) { wordTranslation += $"<{speachEndTranslation}> "; }
            wordTranslation += $"*{rootTranslation}* ";
            if (isReqireSpeach)
            {
                // The placeholder stem makes only the ending decide the part of speech. "DEBUG"
                // alone ends in 'g' and gives a noun, "a" gives an adjective, and the other
                // endings give a verb, so every result here maps to one of the three
                // abbreviations.
                string partOfSpeech = DeterminePartOfSpeech("DEBUG" + speachEnd, dictionary);
                switch (partOfSpeech)
                {
                    case "существительное":
                    case "существительное (имя собственное)":
                        partOfSpeech = "сущ.";
                        break;
                    case "глагол":
                        partOfSpeech = "глаг.";
                        break;
                    case "прилагательное":
                        partOfSpeech = "прил.";
                        break;
                }
                wordTranslation += $"({partOfSpeech}) ";
            }
            if (!string.IsNullOrEmpty(relationEndTranslation)) { wordTranslation += $"{{{relationEndTranslation}}} "; }

            // Сохранение результата
            phraseTranslation.Add("\\ " + wordTranslation);
        }
        string finalTranslation = string.Join("", phraseTranslation);
        return finalTranslation;
    }

    /// <summary>
    /// Strips the first listed ending found at the end of the caller's variable (passed by ref) and
    /// returns it, or returns an empty string and leaves the word unchanged. Example: "hanoy"
    /// leaves "han" and returns "oy". "a" is in this list but not in endingsDictionary, so
    /// TranslateEnding renders it as nothing.
    /// </summary>
    static string ExtractTypicalEnding(ref string word)
    {
        List<string> TypicalEnds = new List<string> 
        {
            "ey", "iy", "uy", "oy", "e", "o", "i", "u", "a"
        };

        foreach (var typicalEnd in TypicalEnds)
        {
            if (word.EndsWith(typicalEnd))
            {
                word = word.Substring(0, word.Length - typicalEnd.Length);
                return typicalEnd;
            }
        }
        return string.Empty;
    }

    // Функция для извлечения префиксов, корня и суффиксов из слова
    static Tuple<string, List<string>, List<string>, string, string, string> ExtractAffixes(string word, Dictionary<string, string> dictionary)
    {
        // The dictionaries passed here come from LoadDictionary, whose keys compare ignoring case,
        // so the ContainsKey checks below also ignore case.
        word = word.ToLower();

        // These are the table keys in enumeration order. Prefixes and suffixes below are peeled
        // off in a single pass in this order, and that order decides which stacked affixes can be
        // found.
        List<string> prefixesList = prefixesDictionary.Keys.ToList();
        List<string> caseList = caseDictionary.Keys.ToList();
        List<string> causalList = causalDictionary.Keys.ToList();
        List<string> relationList = relationDictionary.Keys.ToList();

        List<string> prefixes = new List<string>();
        List<string> suffixes = new List<string>();
        string causalSuffix = "";
        string speachEnd = "";
        string relationEnd = "";

        // For a verb only one causal suffix is looked for at the end; for any other word only case
        // suffixes.
        bool isVerb = false;

        // Извлекаем суффиксы-отношения с конца слова
        foreach (var rel in relationList)
        {
            if (word.EndsWith(rel))
            {
                relationEnd = rel;
                word = word.Substring(0, word.Length - rel.Length);
                break;
            }
        }

        // Определяем часть речи
        string partOfSpeech = DeterminePartOfSpeech(word, dictionary);

        // Обрабатываем суффиксы типа
        if (partOfSpeech == "глагол" || partOfSpeech == "прилагательное")
        {
            // Adjectives lose their final "a"; verbs lose a final vowel or vowel plus 'y'.
            speachEnd = ExtractTypicalEnding(ref word);
            if (partOfSpeech == "глагол") { isVerb = true; }
        }

        // Проверяем, есть точное совпадение корня в словаре с необходимым суффиксом
        if (dictionary.ContainsKey(word + speachEnd + relationEnd + "*") || dictionary.ContainsKey(word + speachEnd + relationEnd))
        {
            if (!String.IsNullOrEmpty(relationEnd))
            {
                word = word + speachEnd + relationEnd;
                relationEnd = "";
                speachEnd = "";
            }

            return Tuple.Create(word, prefixes, suffixes, causalSuffix, speachEnd, relationEnd);
        }

        // Если не найдено, сохраняем корень и минимизируем аффиксы до минимума
        else
        {
            // Извлекаем все подходящие корни
            List<string> rootsList = new List<string>();
            // Candidate roots are every key found anywhere inside the word. Verb and adjective
            // keys lose their last character first, so a key "hane" becomes "han" and still
            // matches "lohanok".
            foreach (var rootKey in dictionary.Keys)
            {
                string lowerRootKey = rootKey.ToLower();
                if (word.Contains(lowerRootKey))
                {
                    // Reusing this variable is harmless: the earlier result was already captured
                    // in isVerb.
                    partOfSpeech = DeterminePartOfSpeech(lowerRootKey, dictionary);
                    if (partOfSpeech == "глагол" || partOfSpeech == "прилагательное")
                    {
                        // Убираем последнюю гласную
                        lowerRootKey = lowerRootKey.Substring(0, lowerRootKey.Length - 1);
                    }

                    rootsList.Add(lowerRootKey);
                }
                // Emotion roots (containing 'c') add those of their vowel variants that contain
                // the whole word. Example: key "cam" and word "cem": the strong variant "cem"
                // contains the word and becomes a candidate. The variants are generated from the
                // key after any trimming above.
                if (lowerRootKey.Contains("c"))
                {
                    var emotions = GenerateEmotionVariants(lowerRootKey);

                    foreach (var emotion in emotions)
                    {
                        string emotionKey = emotion.Item1;
                        if (emotionKey.Contains(word))
                        {
                            rootsList.Add(emotionKey);
                        }
                    }
                }
            }
            // The longest candidate is tried first so it wins over shorter roots inside it.
            // OrderByDescending is stable, so ties keep dictionary order.
            rootsList = rootsList.OrderByDescending(r => r.Length).ToList();

            // Проверяем каждый подходящий корень на возможный перевод
            foreach (var lowerRootKey in rootsList)
            {
                // Вычитаем корень из слова
                string tempWord = word;
                // Only the first occurrence of the candidate is used.
                int index = tempWord.IndexOf(lowerRootKey);
                if (index != -1)
                {
                    // The root is replaced by a single '#' to split the word. Example: "lohanok"
                    // with root "han": index 2, tempWord "lo#ok", start "lo", end "ok".
                    tempWord = tempWord.Remove(index, lowerRootKey.Length).Insert(index, "#");

                    // Три списка аффиксов найденного корня
                    List<string> prefixesRoot = new List<string>();
                    List<string> suffixesRoot = new List<string>();
                    string causalSuffixRoot = "";

                    // Вычитаем найденные префиксы из начала слова
                    string tempWordRootStart = tempWord.Substring(0, index);
                    // Each prefix is tried once, in table order, against what is left at the
                    // start. A stacked prefix is removed only if it comes later in the table than
                    // the one before it.
                    foreach (var prefixKey in prefixesList)
                    {
                        if (tempWordRootStart.StartsWith(prefixKey))
                        {
                            prefixesRoot.Add(prefixKey);
                            tempWordRootStart = tempWordRootStart.Substring(prefixKey.Length);
                        }
                    }

                    // Вычитаем найденные суффиксы из конца слова
                    string tempWordRootEnd = tempWord.Substring(index + 1);
                    if (isVerb)
                    {
                        foreach (var causalKey in causalList)
                        {
                            if (tempWordRootEnd.EndsWith(causalKey))
                            {
                                causalSuffixRoot = causalKey;
                                tempWordRootEnd = tempWordRootEnd.Substring(0, tempWordRootEnd.Length - causalKey.Length);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Each case suffix is tried once, in table order, against the current end.
                        // Example: end "okah": "ok" is tried first and fails, then "ah" is
                        // removed, leaving "ok", which is never retried, so this candidate is
                        // rejected below.
                        foreach (var suffixKey in caseList)
                        {
                            if (tempWordRootEnd.EndsWith(suffixKey))
                            {
                                suffixesRoot.Add(suffixKey);
                                tempWordRootEnd = tempWordRootEnd.Substring(0, tempWordRootEnd.Length - suffixKey.Length);
                            }
                        }
                    }

                    // A candidate is accepted only when affixes consumed everything on both sides
                    // of the root. All over an empty string is true, so empty remainders pass.
                    if ((tempWordRootStart.All(c => c == '#') && tempWordRootEnd.All(c => c == '#')) || (tempWordRootStart == "" && tempWordRootEnd == ""))
                    {
                        string returnRoot;
                        // If root plus the stripped suffixes and endings is itself a key, the
                        // whole form is returned as the root and those parts are cleared, keeping
                        // only the prefixes. Example: "lohanok" with a key "hanok" gives root
                        // "hanok" and prefixes ["lo"].
                        if (dictionary.ContainsKey(lowerRootKey + string.Join("", suffixesRoot) + causalSuffixRoot + speachEnd + relationEnd + "*") || dictionary.ContainsKey(lowerRootKey + string.Join("", suffixesRoot) + causalSuffixRoot + speachEnd + relationEnd))
                        {

                            returnRoot = $"{lowerRootKey}{string.Join("", suffixesRoot)}{causalSuffixRoot}{speachEnd}{relationEnd}";

                            suffixesRoot = new List<string>();
                            causalSuffixRoot = "";
                            relationEnd = "";
                            speachEnd = "";
                        }
                        else
                        {
                            // Otherwise the root is returned alone, with its suffixes and the
                            // endings found earlier kept separate.
                            returnRoot = lowerRootKey;
                        }

                        return Tuple.Create(returnRoot, prefixesRoot, suffixesRoot, causalSuffixRoot, speachEnd, relationEnd);
                    }

                }
            }

            // Вычитаем все префиксы
            foreach (var prefixKey in prefixesList)
            {
                if (word.StartsWith(prefixKey))
                {
                    prefixes.Add(prefixKey);
                    word = word.Substring(prefixKey.Length);
                }
                if (dictionary.ContainsKey(word + speachEnd + relationEnd) || dictionary.ContainsKey(word + speachEnd + relationEnd + "*"))
                {
                    word = word + speachEnd + relationEnd;
                    speachEnd = "";
                    relationEnd = "";
                }
            }

            // Вычитаем все падежные суффиксы
            if (isVerb)
            {
                foreach (var causalKey in causalList)
                {
                    if (word.EndsWith(causalKey))
                    {
                        causalSuffix = causalKey;
                        word = word.Substring(0, word.Length - causalKey.Length);
                        break;
                    }
                }
            }
            else
            {
                foreach (var suffixKey in caseList)
                {
                    if (word.EndsWith(suffixKey))
                    {
                        word = word.Substring(0, word.Length - suffixKey.Length);

                        // Убеждаемся, что окончание не часть корня
                        string rootPartOfSpeech = DeterminePartOfSpeech(word, dictionary);
                        if (rootPartOfSpeech == "глагол" || rootPartOfSpeech == "прилагательное" || rootPartOfSpeech == "вспомогательная часть речи")
                        {
                            word = word + suffixKey;
                        }
                        else { suffixes.Add(suffixKey); }
                    }
                }
            }

            // Recombination pass. Both loops walk the table key lists, not the prefixes and
            // suffixes lists being edited, so Remove inside them is allowed. A prefix and suffix
            // pair merges into the root when prefix+root+suffix+"a" is a key; a suffix alone
            // merges when root+suffix+"a" is. Example: prefixes ["lo"], root "han", suffixes
            // ["ok"] and a key "lohanoka" give root "lohanok" with both lists emptied.
            foreach (var prefix in prefixesList)
            {
                foreach (var sufix in caseList)
                {
                    // Проверяем комбинации префиксов и суффиксов
                    if (prefixes.IndexOf(prefix) > -1 && suffixes.IndexOf(sufix) > -1 && dictionary.ContainsKey(prefix + word + sufix + "a"))
                    {
                        word = prefix + word + sufix;
                        prefixes.Remove(prefix);
                        suffixes.Remove(sufix);
                    }
                    else if (suffixes.IndexOf(sufix) > -1 && dictionary.ContainsKey(word + sufix + "a"))
                    {
                        word = word + sufix;
                        suffixes.Remove(sufix);
                    }
                }
                // A prefix still in the list joins the root when prefix+root+"e" is a key.
                if (prefixes.IndexOf(prefix) > -1 && dictionary.ContainsKey(prefix + word + "e"))
                {
                    word = prefix + word;
                    prefixes.Remove(prefix);
                }

                // The prefix also joins the root when prefix+root equals a vowel variant of any
                // emotion key. This form is built once, before the scan over keys.
                string wordTemp = prefix + word;
                foreach (var rootKey in dictionary.Keys)
                {
                    if (rootKey.Contains("c"))
                    {
                        var emotions = GenerateEmotionVariants(rootKey);

                        foreach (var emotion in emotions)
                        {
                            string emotionKey = emotion.Item1;
                            if (emotionKey == wordTemp && prefixes.IndexOf(prefix) > -1)
                            {
                                word = wordTemp;
                                prefixes.Remove(prefix);
                            }
                        }
                    }
                }
            }

            // Возвращаем обработанный корень, префиксы и суффиксы
            return Tuple.Create(word, prefixes, suffixes, causalSuffix, speachEnd, relationEnd);
        }
    }

    // Функция загрузки таблицы
    static Dictionary<string, string> LoadDictionary(string filePath)
    {
        // Keys compare ignoring case, so every lookup on this dictionary does too. A missing file
        // gives an empty dictionary.
        var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (File.Exists(filePath))
        {
            string[] lines = File.ReadAllLines(filePath);
            bool inTable = false;
            foreach (string line in lines)
            {
                // Any line containing '@' is skipped. This is how a row whose translation was set
                // to the "@УДАЛИТЬ" marker by ProcessWordPair drops out on the next load.
                if (line.Contains("@")) { continue; }

                string trimmedLine = line.Trim();

                // Обнаруживаем начало таблицы
                if (trimmedLine.StartsWith("| Слово") && !inTable)
                {
                    inTable = true;
                    continue;
                }

                // Пропускаем разделительную строку (например, |------|------|)
                if (inTable && trimmedLine.StartsWith("| :"))
                {
                    continue;
                }

                // Читаем строки, пока находимся в таблице и строка не пустая
                if (inTable && trimmedLine.StartsWith("|"))
                {
                    // "| a | b |" splits into ["", " a ", " b ", ""], so parts[1] and parts[2] are
                    // the first two cells.
                    string[] parts = trimmedLine.Split('|');
                    if (parts.Length >= 3)
                    {
                        string zekerisWord = parts[1].Trim();
                        string russianWord = parts[2].Trim();

                        if (!string.IsNullOrEmpty(zekerisWord) && !string.IsNullOrEmpty(russianWord))
                        {
                            // Сохраняем уникальные слова, чтобы избежать дублирования
                            if (!dictionary.ContainsKey(zekerisWord))
                            {
                                dictionary[zekerisWord] = russianWord;
                            }
                        }
                    }
                }
                else
                {
                    // вышли из таблицы
                    inTable = false;
                }
            }
        }
        return dictionary;
    }
    /// <summary>
    /// Rewrites the file. Each existing row whose word is in the dictionary gets its translation
    /// cell replaced, and that entry is removed. The entries left over are new words, grouped by
    /// part of speech and inserted at the end of the table under the matching "###" heading. The
    /// passed dictionary is changed in place.
    /// </summary>
    static void SaveDictionary(string filePath, Dictionary<string, string> dictionary)
    {
        // Matches the five headings and the indexes 0–4 returned by GetTableIndexFromPartOfSpeech.
        int numberOfTables = 5;

        // Чтение файла построчно; a file not made yet starts as the five empty tables
        string[] lines = File.Exists(filePath) ? File.ReadAllLines(filePath) : new[] { "### Существительные (и местоимения)", "### Глаголы", "### Прилагательные", "### Эмоции", "### Прочее" }
            .SelectMany(heading => new[] { heading, "", "| Слово | Перевод | Примечание | Пример |", "| :--- | :--- | :--- | :--- |", "" }).ToArray();

        // Создаем новый список для записи строк
        List<string> updatedLines = new List<string>();

        // Словарь для хранения новых строк для каждой таблицы
        Dictionary<int, List<string>> newLines = new Dictionary<int, List<string>>();
        for (int i = 0; i < numberOfTables; i++)
        {
            newLines[i] = new List<string>();
        }

        bool inTable = false;
        int tableId = -1;
        int tableIndex = -1;
        // Обработка строк в файле
        for (int i = 0; i < lines.Length; i++)
        {
            // Every line is trimmed before being kept, so the rewritten file loses leading and
            // trailing whitespace on all lines.
            string line = lines[i].Trim();

            // tableId counts the tables seen so far in file order.
            if (line.StartsWith("| Слово") && !inTable)
            {
                // Начало таблицы
                tableId++;
                inTable = true;
                tableIndex = i;
                updatedLines.Add(line); // Добавляем строку заголовка таблицы
            }
            else if (inTable && line.StartsWith("| :"))
            {
                // Разделительная строка таблицы
                updatedLines.Add(line);
            }
            else if (inTable && (!line.StartsWith("|") || string.IsNullOrEmpty(line)))
            {
                // Конец таблицы
                inTable = false;
                updatedLines.Add(line);

                // Вставляем новые строки после конца таблицы
                if (newLines.ContainsKey(tableId))
                {
                    updatedLines.InsertRange(i, newLines[tableId]);
                }
            }
            else
            {
                // Обработка строк таблицы
                if (inTable)
                {
                    var parts = line.Split('|');
                    // At least two cells are needed. Example: with han=огонь, the row "| han | old
                    // |  |  |" becomes "| han | огонь padded to 60 |  |  |". Matching rows are
                    // rewritten even when the translation is unchanged.
                    if (parts.Length >= 4)
                    {
                        string zekerisWord = parts[1].Trim();

                        if (dictionary.ContainsKey(zekerisWord))
                        {
                            // Обновляем слово, если оно есть в словаре
                            parts[2] = $" {dictionary[zekerisWord].PadRight(60)} ";
                            updatedLines.Add(string.Join("|", parts));
                            // Removing the entry leaves only words with no row once the pass ends.
                            // A second row for the same word is then kept unchanged, and a row set
                            // to the "@УДАЛИТЬ" marker stays in the file.
                            dictionary.Remove(zekerisWord); // Удаляем его после обновления
                        }
                        else
                        {
                            // Если слова нет в словаре, сохраняем строку без изменений
                            updatedLines.Add(line);
                        }
                    }
                    else
                    {
                        // Если структура строки неверна, сохраняем строку как есть
                        updatedLines.Add(line);
                    }
                }
                else
                {
                    // Если строка не в таблице, сохраняем её как есть
                    updatedLines.Add(line);
                }
            }
        }

        // Добавляем новые слова в соответствующие таблицы
        foreach (var entry in dictionary)
        {
            string zekerisWord = entry.Key;
            string russianWord = entry.Value;

            // Определяем часть речи
            string partOfSpeech = DeterminePartOfSpeech(zekerisWord, dictionary);

            // Определяем индекс таблицы для новой записи
            int tableIndexForEntry = GetTableIndexFromPartOfSpeech(partOfSpeech);

            // Форматируем новую строку
            string newLine = string.Format("| {0,-20} | {1,-60} |     |     |", zekerisWord, russianWord);

            // Добавляем новую строку в соответствующий список
            newLines[tableIndexForEntry].Add(newLine);
        }

        // Вставляем новые строки прямо после таблицы с соответствующей частью речи
        for (int i = 0; i < numberOfTables; i++)
        {
            // For each bucket with rows, find the "###" heading that maps to the same index, then
            // the table header after it, then the first non-row line after that header. The new
            // rows go there, at the end of the table.
            if (newLines[i].Count > 0)
            {
                // Ищем строку таблицы, куда нужно вставить новые строки
                bool isInTable = false;
                bool isInSection = false;
                for (int j = 0; j < updatedLines.Count; j++)
                {
                    string line = updatedLines[j].Trim();
                    if (line.StartsWith("###"))
                    {
                        // Headings are mapped through the same switch as part-of-speech labels. A
                        // "###" heading not in the switch maps to 0 and therefore also opens the
                        // noun section.
                        int cathegory = GetTableIndexFromPartOfSpeech(line);
                        if (cathegory == i) 
                        {
                            isInSection = true;
                        }
                        else
                        {
                            isInSection = false;
                        }
                    }
                    if (isInSection && line.StartsWith("| Слово"))
                    {
                        isInTable = true;
                    }

                    if (isInTable && !line.StartsWith("|"))
                    {
                        updatedLines.InsertRange(j, newLines[i]);
                        isInTable = false;
                        break;
                    }
                }
                // A table that runs to the end of the file never meets a non-row line, so its new
                // rows are appended at the end.
                if (isInTable) { updatedLines.AddRange(newLines[i]); }
            }
        }

        // Записываем обновленные строки обратно в файл
        File.WriteAllLines(filePath, updatedLines);
    }
    /// <summary>
    /// One switch maps both part-of-speech labels and the exact heading lines to 0–4, so bucketing
    /// and heading lookup agree. "местоимение", null and any other text fall to 0, the noun table.
    /// </summary>
    static int GetTableIndexFromPartOfSpeech(string partOfSpeech)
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

            case "вспомогательная часть речи":
            case "### Прочее":
                return 4;

            default:
                return 0;
        }
    }

    // Определение части речи
    static string DeterminePartOfSpeech(string word, Dictionary<string, string> dictionary)
    {
        // Words shorter than two characters are always "местоимение". Otherwise the last character
        // decides, in this order: '*' proper noun, 'a' adjective, e/i/u/o or ey/iy/uy/oy verb, any
        // 'c' in the word goes to the emotion check, 'w' auxiliary, anything else noun. Because
        // the ending tests come first, "cane" is a verb.
        if (word.Length > 1)
        {

        
            string partOfSpeech = null;
            string wordLowerCase = word.ToLower();

            if (wordLowerCase.EndsWith("*")) { partOfSpeech = "существительное (имя собственное)"; }

            // Определяем часть речи по меняющейся гласной
            else if (wordLowerCase.EndsWith("a", StringComparison.OrdinalIgnoreCase)) { partOfSpeech = "прилагательное"; }
            else if (wordLowerCase.EndsWith("e", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("i", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("u", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("o", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("ey", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("iy", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("uy", StringComparison.OrdinalIgnoreCase) ||
                    wordLowerCase.EndsWith("oy", StringComparison.OrdinalIgnoreCase))
            { partOfSpeech = "глагол"; }
            else if (!(wordLowerCase.IndexOf('c') == -1))
            {
                // May return null, and may print, when the word is a vowel variant of an existing
                // key.
                partOfSpeech = DetermineEmotionPartOfSpeech(wordLowerCase, dictionary);
            }
            else if (wordLowerCase.EndsWith("w", StringComparison.OrdinalIgnoreCase)) { partOfSpeech = "вспомогательная часть речи"; }
            else { partOfSpeech = "существительное"; }

            return partOfSpeech;
        }
        else
        { 
            return "местоимение";
        }
    }
    /// <summary>
    /// Scans every entry for a key that differs from the word only in its first vowel. On a match
    /// it prints that entry as a degree of the word and returns null; otherwise it returns
    /// "эмоция". A key identical to the word does not count, so a word already in the dictionary
    /// gets "эмоция". Callers such as ExtractAffixes and SaveDictionary can trigger the print.
    /// </summary>
    static string DetermineEmotionPartOfSpeech(string root, Dictionary<string, string> dictionary)
    {
        foreach (var existingRoot in dictionary)
        {
            var existingRootLower = existingRoot.Key.ToLower();
            if (AreRootsSameExceptFirstVowel(root, existingRootLower))
            {
                Console.WriteLine("\n[i]     Часть речи: эмоция");
                Console.WriteLine($"        Степень слова '{existingRoot.Key}' = '{existingRoot.Value}'.");
                return null;
            }
        }
        return "эмоция";
    }
    /// <summary>
    /// Example: "cam" and "cem" both have their first vowel at index 1 and the same length.
    /// Removing it leaves "cm" and "cm", so the result is true; "cam" and "cat" give "cm" against
    /// "ct", so false. The comparison is case-sensitive, and callers pass lowercase strings.
    /// </summary>
    static bool AreRootsSameExceptFirstVowel(string root1, string root2)
    {
        // Проверка на длину и наличие гласных
        int vowelP1 = root1.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });
        int vowelP2 = root2.IndexOfAny(new char[] { 'a', 'e', 'i', 'o', 'u' });

        // Different lengths, a missing vowel or vowels at different positions all rule out a match
        // before any stripping.
        if ( vowelP1 == -1 || vowelP2 == -1 || root1.Length != root2.Length || vowelP1 != vowelP2) 
        { 
            return false; 
        }
        else if (root1 == root2) { return false; }

        string strippedRoot1 = root1.Remove(vowelP1, 1);
        string strippedRoot2 = root2.Remove(vowelP2, 1);

        return strippedRoot1 == strippedRoot2;
    }

    static void ProcessWordPair(string zekerisWord, string russianWord, string partOfSpeech, Dictionary<string, string> dictionary, out bool success)
    {
        // Проверка на наличие перевода
        string zekerLowerWord = zekerisWord.ToLower();
        // Both the word and the translation are lowercased, and the pair is stored in that form.
        // Exactly one of the four branches below runs.
        string lowerRussianWord = russianWord.ToLower();
        success = false;
        // Case 1: the word exists and the translation is already in use. If another word holds
        // that translation, the user can cancel or swap. Example: han=огонь and tek=вода; entering
        // han=вода and swapping gives tek=огонь and han=вода.
        if (dictionary.ContainsKey(zekerLowerWord) && dictionary.ContainsValue(lowerRussianWord))
        {
            // Takes the first entry, in enumeration order, whose stored value equals the
            // lowercased translation exactly.
            string key = dictionary.FirstOrDefault(x => x.Value == lowerRussianWord).Key;
            if (key != zekerLowerWord)
            {
                Console.WriteLine($"\n[C]     Конфликт: пересечение двух существующих переводов");
                Console.WriteLine($"                  {zekerLowerWord} = {dictionary[zekerLowerWord]}");
                Console.WriteLine($"                  {key} = {dictionary[key]}");
                Console.WriteLine($"        1. Отменить действие");
                Console.WriteLine($"        2. Переставить переводы слов местами");

                bool isKeyChoosen = false;
                while (!isKeyChoosen)
                {
                    ConsoleKeyInfo keyInfo = Console.ReadKey(intercept: true);
                    switch (keyInfo.Key)
                    {
                        case ConsoleKey.D1:
                        case ConsoleKey.NumPad1:
                            Console.WriteLine($"\n[i]     Действие отменено. Перевод '{zekerLowerWord} = {dictionary[zekerLowerWord]}' не измененился");
                            isKeyChoosen = true;
                            success = true;
                            break;
                        case ConsoleKey.D2:
                        case ConsoleKey.NumPad2:
                            dictionary[key] = dictionary[zekerLowerWord];
                            dictionary[zekerLowerWord] = lowerRussianWord;
                            Console.WriteLine($"\n[i]     Переводы  переставлены местами");
                            Console.WriteLine($"        {zekerLowerWord} = {dictionary[zekerLowerWord]}");
                            Console.WriteLine($"        {key} = {dictionary[key]}");
                            isKeyChoosen = true;
                            success = true;
                            break;
                    }
                }
            }
        }
        else if (dictionary.ContainsKey(zekerLowerWord) && dictionary[zekerLowerWord] != lowerRussianWord)
        {
            Console.WriteLine($"\n[C]     Конфликт: слово '{zekerisWord}' уже имеет перевод '{dictionary[zekerLowerWord]}'. Новый перевод: '{russianWord}'.");
            Console.WriteLine($"        1. Сохранить новый перевод");
            Console.WriteLine($"        2. Сохранить старый перевод");
            bool isKeyChoosen = false;
            while (!isKeyChoosen)
            {
                ConsoleKeyInfo keyInfo = Console.ReadKey(intercept: true);
                switch (keyInfo.Key)
                {
                    case ConsoleKey.D1:
                    case ConsoleKey.NumPad1:
                        isKeyChoosen = true;
                        success = true;
                        Console.WriteLine($"\n[i]     Перевод '{zekerLowerWord} = {dictionary[zekerLowerWord]}' удалён");
                        Console.WriteLine($"        Перевод '{zekerLowerWord} = {lowerRussianWord}' записан");
                        dictionary[zekerLowerWord] = lowerRussianWord;
                        break;
                    case ConsoleKey.D2:
                    case ConsoleKey.NumPad2:
                        Console.WriteLine($"\n[i]     Перевод '{zekerLowerWord} = {dictionary[zekerLowerWord]}' не изменился");
                        isKeyChoosen = true;
                        success = true;
                        break;
                }
            }
        }
        else if (dictionary.ContainsValue(lowerRussianWord))
        {
            string key = dictionary.FirstOrDefault(x => x.Value == lowerRussianWord).Key;
            Console.WriteLine($"\n[C]     Конфликт: перевод '{russianWord}' уже присвоен слову '{key}'. Новое слово: '{zekerisWord}'.");
            Console.WriteLine($"        1. Заменить старое слово на новое");
            Console.WriteLine($"        2. Не записывать новых слов");
            Console.WriteLine($"        3. Изменить перевод для нового слова\n");
            bool isKeyChoosen = false;
            while (!isKeyChoosen)
            {
                ConsoleKeyInfo keyInfo = Console.ReadKey(intercept: true);
                switch (keyInfo.Key)
                {
                    case ConsoleKey.D1:
                    case ConsoleKey.NumPad1:
                        dictionary.Remove(key);
                        Console.WriteLine($"[i]     Перевод '{key} = {lowerRussianWord}' отмечен для удаления");
                        Console.WriteLine($"        Перевод '{zekerLowerWord} = {lowerRussianWord}' записан");
                        dictionary[zekerLowerWord] = lowerRussianWord;
                        // The old word keeps its entry but with the "@УДАЛИТЬ" marker as its
                        // value. SaveDictionary writes the marker into its row, and LoadDictionary
                        // skips lines containing '@', so the old word is gone after the next load.
                        dictionary[key] = "@УДАЛИТЬ";
                        success = true;
                        isKeyChoosen = true;
                        break;
                    case ConsoleKey.D2:
                    case ConsoleKey.NumPad2:
                        Console.WriteLine($"[i]     Слово '{zekerisWord}' отменено");
                        isKeyChoosen = true;
                        success = true;
                        break;
                    case ConsoleKey.D3:
                    case ConsoleKey.NumPad3:
                        Console.WriteLine($"[i]     Введите новый перевод для слова:\n");
                        isKeyChoosen = true;
                        // success stays false, so AddTranslation asks for another translation.
                        break;
                }
            }

        }
        else
        {
            // Case 4: neither the word nor the translation is present, so the pair is simply
            // added.
            success = true;
            Console.WriteLine($"\n[i]     Перевод '{zekerLowerWord} = {lowerRussianWord}' записан");
            dictionary[zekerLowerWord] = lowerRussianWord;
        }

        // Обработка случая, который возможен при отсутствии переводов, но если внесенные переводы совпадают
        if (!success && dictionary.ContainsKey(zekerLowerWord) && dictionary.ContainsValue(lowerRussianWord))
        {
            string key = dictionary.FirstOrDefault(x => x.Value == lowerRussianWord).Key;
            if (key == zekerLowerWord)
            {
                success = true;
                Console.WriteLine($"\n[i]     Перевод '{zekerLowerWord} = {lowerRussianWord}' уже существует");

            }
        }
    }

    /// <summary>
    /// Returns parallel lists (Item1 words, Item2 translations) in dictionary order. The query and
    /// each key and value are lowercased for comparison, but the stored forms are returned. Keys
    /// containing 'c' also contribute their vowel variants, each with a translation prefixed by its
    /// degree.
    /// </summary>
    static Tuple<List<string>, List<string>> FindTranslations(string word, Dictionary<string, string> dictionary)
    {
        var translations = new List<string>();
        var words = new List<string>();

        string NonModWord = word.ToLower();

        // Проверка на точное совпадение
        bool exactRequest = false;
        // A leading '+' switches to exact matching and is removed from the query.
        if (word.StartsWith("+")) 
        { 
            exactRequest = true; 
            NonModWord = word.Substring(1).ToLower(); // Значение для поиска без символа '+'
        }

        foreach (var kvp in dictionary)
        {
            string key = kvp.Key.ToLower();
            string value = kvp.Value.ToLower();

            List<Tuple<string, string>> foundEmotions = null;

            // Splits a Russian degree phrase from the query, for example "очень сильный страх"
            // gives the degree "очень сильн." and returns "страх". That lets the query match the
            // generated "очень сильн. страх".
            string baseWord = ExtractBaseWord(NonModWord, out string degree);
            // Only keys containing 'c' are expanded into degree variants.
            if (key.Contains("c")) { foundEmotions = GenerateEmotionVariants(key); }
            if (exactRequest)
            {
                // Точное значение

                // Проверка слова в ключе
                if (key == NonModWord || value == NonModWord)
                {
                    translations.Add(kvp.Value);
                    words.Add(kvp.Key);
                }

                // Проверка слов в эмоциях
                if (foundEmotions != null)
                {
                    foreach (var emotion in foundEmotions)
                    {
                        string emotionKey = emotion.Item1;
                        string emotionValue = emotion.Item2;
                        // A variant matches when its key equals the query, or when "degree
                        // translation" equals the parsed query. Example: key "cam"=страх and query
                        // "+очень сильный страх" give the very-strong variant "cum" with "очень
                        // сильн. страх".
                        if (emotionKey == NonModWord || ((emotionValue + " " + kvp.Value) == degree + " " + baseWord))
                        {
                            translations.Add(emotionValue + " " + kvp.Value);
                            words.Add(emotionKey);
                        }
                    }
                }
            }
            else
            {
                // Вхождение

                // Проверка слова в ключе
                if (key.Contains(baseWord) || value.Contains(degree))
                {
                    translations.Add(kvp.Value);
                    words.Add(kvp.Key);
                }

                // Проверка слов в эмоциях
                if (foundEmotions != null)
                {
                    foreach (var emotion in foundEmotions)
                    {
                        string emotionKey = emotion.Item1;
                        string emotionValue = emotion.Item2;

                        // A variant matches when its key contains the query, or when its generated
                        // phrase contains both the degree and the base word.
                        if (emotionKey.Contains(NonModWord) || ((emotionValue + " " + kvp.Value).Contains(degree) && (emotionValue + " " + kvp.Value).Contains(baseWord)))
                        {
                            translations.Add(emotionValue + " " + kvp.Value);
                            words.Add(emotionKey);
                        }
                    }
                }
            }
        }
        return Tuple.Create(words, translations);
    }

    /// <summary>
    /// Replaces the first lowercase vowel of the root with each of the four vowels from
    /// VowelStrengthTable. Example: "cam" gives "cem" сильн., "cim" слаб., "cum" очень сильн.,
    /// "com" очень слаб. A root with no lowercase vowel gives an empty list.
    /// </summary>
    static List<Tuple<string, string>> GenerateEmotionVariants(string root)
    {
        var variants = new List<Tuple<string, string>>();
        int vowelIndex = root.IndexOfAny(new[] { 'a', 'e', 'i', 'o', 'u' });
        if (vowelIndex == -1) { return variants; }
        char vowel = root[vowelIndex];
        // Always succeeds here, because the table has a key for each of the five searched vowels.
        if (VowelStrengthTable.TryGetValue(vowel, out var strengths))
        {
            variants.Add(Tuple.Create(root.Substring(0, vowelIndex) + strengths[0] + root.Substring(vowelIndex + 1), "сильн."));
            variants.Add(Tuple.Create(root.Substring(0, vowelIndex) + strengths[1] + root.Substring(vowelIndex + 1), "слаб."));
            variants.Add(Tuple.Create(root.Substring(0, vowelIndex) + strengths[2] + root.Substring(vowelIndex + 1), "очень сильн."));
            variants.Add(Tuple.Create(root.Substring(0, vowelIndex) + strengths[3] + root.Substring(vowelIndex + 1), "очень слаб."));
        }
        return variants;
    }

    /// <summary>
    /// The regex is anchored at the start and requires whitespace after the degree word. A query
    /// that is only a degree word, or has no degree word, is returned unchanged and is also placed
    /// in degree.
    /// </summary>
    static string ExtractBaseWord(string word, out string degree)
    {
        // Russian degree words in three genders, mapped to the same abbreviations that
        // GenerateEmotionVariants attaches. Each pattern is anchored at the start and requires
        // whitespace after it, so "очень сильный ..." cannot match the shorter "сильный" key, and
        // the order of entries does not matter.
        var levelMappings = new Dictionary<string, string>
        {
            { "слабая", "слаб." },
            { "слабое", "слаб." },
            { "слабый", "слаб." },
            { "сильная", "сильн." },
            { "сильное", "сильн." },
            { "сильный", "сильн." },
            { "очень слабая", "очень слаб." },
            { "очень слабое", "очень слаб." },
            { "очень слабый", "очень слаб." },
            { "очень сильная", "очень сильн." },
            { "очень сильное", "очень сильн." },
            { "очень сильный", "очень сильн." }
        };

        foreach (var kvp in levelMappings)
        {
            if (Regex.IsMatch(word, "^" + kvp.Key + "\\s+"))
            {
                degree = kvp.Value;
                // Removes only the leading degree words and the whitespace after them; Trim then
                // removes trailing spaces from the base word.
                word = Regex.Replace(word, "^" + kvp.Key + "\\s+", "").Trim();
                return word;
            }
        }

        degree = word;
        return word;
    }


    // Функции для перевода вычлененных из слова аффиксов
    static string TranslatePrefixes(List<string> prefixes)
    {
        // Translations are joined with spaces in the order the prefixes were extracted. A prefix
        // missing from the table is skipped.
        var translatedPrefixes = new List<string>();
        string translatedPrefix;
        foreach (var prefix in prefixes)
        {
            if (prefixesDictionary.TryGetValue(prefix, out translatedPrefix))
            {
                translatedPrefixes.Add(translatedPrefix);
            }
        }
        return string.Join(" ", translatedPrefixes);
    }
    static string TranslateRoot(string root, string speachEnd, Dictionary<string, string> dictionary, out bool isReqireSpeach)
    {
        // Определяем часть речи. Если слово - глагол, а окончания типа нет - глагол в инфинитиве
        if (DeterminePartOfSpeech("debug" + speachEnd, dictionary) == "глагол") { speachEnd = "e"; }

        // Определяем аналог необходимой степени гласной
        string voewSubstitute = "";
        // The alternative vowel to try: "e" with "a", "a" with "e", and no ending with "e".
        // Example: root "han" with no ending is looked up as "han", then "hane", "hana" and "han".
        switch (speachEnd)
        {
            case "e": voewSubstitute = "a";
                break;
            case "a": voewSubstitute = "e";
                break;
            case "": voewSubstitute = "e";
                break;
        }

        var foundResult = FindTranslations("+" + root + speachEnd, dictionary);
        var foundResultWA = FindTranslations("+" + root + voewSubstitute, dictionary);
        var foundResultA = FindTranslations("+" + root + "a", dictionary);
        var foundResultRoot = FindTranslations("+" + root, dictionary);
        if (voewSubstitute == "e" && speachEnd == "") { foundResultA = FindTranslations("+" + root + "a", dictionary); }
        isReqireSpeach = false;
        string rootTranslation = "";
        // Lookups are tried in priority order, and the first translation of the first hit is used.
        // Only a match on the word's own ending clears isReqireSpeach. When nothing matches, the
        // root itself is returned with the flag set.
        if (foundResult.Item2.Count > 0)
        {
            // Item2 holds the translations. An emotion-variant hit already carries its degree
            // prefix.
            rootTranslation = foundResult.Item2[0];
            return rootTranslation;
        }
        else if (foundResultWA.Item2.Count > 0)
        {
            isReqireSpeach = true;
            rootTranslation = foundResultWA.Item2[0];
            return rootTranslation;
        }
        else if (foundResultA.Item2.Count > 0)
        {
            isReqireSpeach = true;
            rootTranslation = foundResultA.Item2[0];
            return rootTranslation;
        }
        else if (foundResultRoot.Item2.Count > 0)
        {
            isReqireSpeach = true;
            rootTranslation = foundResultRoot.Item2[0];
            return rootTranslation;
        }
        else
        {
            isReqireSpeach = true;
            return root;
        }
    }
    /// <summary>
    /// Returns the spoken forms and the abbreviations as two space-joined strings in suffix order.
    /// Suffixes missing from the table are skipped in both.
    /// </summary>
    static Tuple<string, string> TranslateCaseSuffixes(List<string> caseSuffixes)
    {
        var translatedCaseSuffixesText = new List<string>();
        var translatedCaseSuffixesKey = new List<string>();
        Tuple<string, string> translatedCaseSuffix = new Tuple<string, string>("","");
        foreach (var caseSuffix in caseSuffixes)
        {
            if (caseDictionary.TryGetValue(caseSuffix, out translatedCaseSuffix))
            {
                translatedCaseSuffixesText.Add(translatedCaseSuffix.Item1);
                translatedCaseSuffixesKey.Add(translatedCaseSuffix.Item2);
            }
        }
        return Tuple.Create(string.Join(" ", translatedCaseSuffixesText), string.Join(" ", translatedCaseSuffixesKey));
    }
    static string TranslateEnding(string speachEnd)
    {
        string translatedSpeachEnd;
        // "e" maps to an empty string and unknown endings also give "", which TranslatePhrase
        // treats as no ending, so a plain "e" ending adds no <...> part.
        if (endingsDictionary.TryGetValue(speachEnd, out translatedSpeachEnd))
        {
            return translatedSpeachEnd;
        }
        else
        {
            return "";
        }
    }
    static string TranslateCuasal(string causalSuffix)
    {
        string translatedCausalSuffix;
        // An empty or unknown suffix gives "", which TranslatePhrase leaves out of the gloss.
        if (causalDictionary.TryGetValue(causalSuffix, out translatedCausalSuffix))
        {
            return translatedCausalSuffix;
        }
        else
        {
            return "";
        }
    }
    static string TranslateRelation(string relationEnd)
    {
        string translatedRelationEnd;
        // An empty or unknown ending gives "", so no braces are added to the gloss.
        if (relationDictionary.TryGetValue(relationEnd, out translatedRelationEnd))
        {
            return translatedRelationEnd;
        }
        else
        {
            return "";
        }
    }
}
