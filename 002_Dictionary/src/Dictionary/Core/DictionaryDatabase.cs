/*
 * Looks up translations in a read-only SQLite dictionary file. OpenDatabase must run before any
 * query, since every instance query goes through the shared Connection, and CloseDatabase sets it
 * back to null. GetTranslations strips diacritics from the keyword, runs a prefix range query on
 * the NormTerm column through QueryTerms, and then builds each hit with TranslateTerm, which loads
 * its Translation rows, the translated term and any grammar. BuildRemoveDiacriticsQuery produces
 * the SQL that creates NormTerm with the same normalization that RemoveDiacritics applies to the
 * keyword. LoadAlternativesAsync does its work on a background worker with its own instance and
 * connection.
 */
using System;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace Dictionary.Core
{
	public class DictionaryDatabase
	{
		/// <summary>
		/// Supplies the database path, the Id stamped on results, and the factory for translation
		/// infos.
		/// </summary>
		DictionaryInfo dictionaryInfo;

		/// <summary>
		/// Null until OpenDatabase runs and again after CloseDatabase.
		/// </summary>
		public SQLiteConnection Connection { get; private set; }

		public DictionaryDatabase (DictionaryInfo dictionaryInfo)
		{
			this.dictionaryInfo = dictionaryInfo;
		}

		public void OpenDatabase(){
			Connection = new SQLiteConnection (dictionaryInfo.GetDestinationPath (), SQLiteOpenFlags.ReadOnly, false);
			Connection.Trace = false;
		}

		public void CloseDatabase(){
			Connection.Close ();
			Connection = null;
		}

		/// <summary>
		/// Each character pairs by index with the character at the same position in diacRemoved, so
		/// the two strings must stay the same length and aligned.
		/// </summary>
		public const string diacritic = "áäčďéěíĺľňóôőöŕšťúůűüýřžàâçéèêëîïôùûü";
		public const string diacRemoved = "aacdeeillnoooorstuuuuyrzaaceeeeiiouuu";

		/// <summary>
		/// Replaces both the lowercase and uppercase form of each pair, so "Čaj" becomes "Caj", and
		/// expands "ß" to "ss".
		/// </summary>
		private string RemoveDiacritics(string keyword){
			var sb = new StringBuilder (keyword);
			for (int i = 0; i < diacritic.Length; i++) {
				sb.Replace (diacritic [i], diacRemoved [i]);
				sb.Replace (diacritic [i].ToString ().ToUpper (), diacRemoved [i].ToString ().ToUpper ());
			}
			sb.Replace ("ß", "ss");
			return sb.ToString ();
		}

		/// <summary>
		/// Increments the last character to get an exclusive upper bound, so "abc" gives "abd" and
		/// the range [abc, abd) matches every term that starts with "abc".
		/// </summary>
		static string GetKeywordUpperBound(string keyword){
			var origin = keyword.ToCharArray ();
			origin [origin.Length - 1] = (char)(keyword [keyword.Length - 1] + 1);
			return new string (origin);
		}

		/// <summary>
		/// Native searches Term2 and Opposite searches Term1. count is formatted into the LIMIT
		/// clause, while the keyword and its bound are bound as parameters. Any other direction,
		/// including Both, returns an empty list.
		/// </summary>
		public static List<TermBase> QueryTerms(SQLiteConnection db, string keyword, TranslationDirectionEnum direction, int count){
			switch (direction) {
			case TranslationDirectionEnum.Native:
				var q1 = string.Format ("select * from Term2 where NormTerm >= ? AND NormTerm < ? LIMIT {0}", count);
				var n1 = db.Query<Term2> (q1, keyword, GetKeywordUpperBound (keyword));
				return n1.ToList<TermBase>();
			case TranslationDirectionEnum.Opposite:
				var q2 = string.Format ("select * from Term1 where NormTerm >= ? AND NormTerm < ? LIMIT {0}", count);
				var n2 = db.Query<Term1> (q2, keyword, GetKeywordUpperBound (keyword));
				return n2.ToList<TermBase>();
			default:
				return new List<TermBase> ();
			}
		}

		/// <summary>
		/// A null handler means the search is never cancelled; otherwise the handler sets Cancel on
		/// a fresh CancelEventArgs.
		/// </summary>
		bool IsCancelled(System.EventHandler<CancelEventArgs> cancelDelegate){
			if (cancelDelegate != null) {
				var args = new CancelEventArgs ();
				cancelDelegate (this, args);
				return args.Cancel;
			}
			return false;
		}

		/// <summary>
		/// Both runs the Native and Opposite searches one after the other and sorts the merged list
		/// by source term text. If cancellation occurs between steps, the partial, unsorted list is
		/// returned.
		/// </summary>
		public List<TermTranslation> GetTranslations(string keyword, int count, TranslationDirectionEnum direction, System.EventHandler<CancelEventArgs> cancelDelegate){
			keyword = RemoveDiacritics (keyword);
			var result = new List<TermTranslation> ();
			if (direction == TranslationDirectionEnum.Both) {
				if (!IsCancelled (cancelDelegate)) {
					result.AddRange (GetTranslations (keyword, count, TranslationDirectionEnum.Native, cancelDelegate));
				}
				if (!IsCancelled (cancelDelegate)) {
					result.AddRange(GetTranslations (keyword, count, TranslationDirectionEnum.Opposite, cancelDelegate));
				}
				if (!IsCancelled (cancelDelegate)) {
					result.Sort (new Comparison<TermTranslation> ((a, b) => {
						return a.SourceTerm.Term.CompareTo (b.SourceTerm.Term);
					}));
				}
			} else {
				// Checked before the range query because GetKeywordUpperBound cannot handle an empty
				// string.
				if (string.IsNullOrEmpty (keyword)) {
					return result;
				}
				// Lowercased to match NormTerm, which the generated SQL lowercases.
				var sourceTerms = QueryTerms(Connection, keyword.ToLower(), direction, count);
				sourceTerms.Take (count).ToList ().ForEach (st => {
					result.Add(TranslateTerm(st, direction, cancelDelegate));
				});
				// Drops terms that produced no translations, which includes terms cut short by
				// cancellation inside TranslateTerm.
				result.RemoveAll(i=>i.TranslationInfos.Count==0);
			}
			return result;
		}

		/// <summary>
		/// Keyword rows whose Keyword column equals the source term ID point through Term to
		/// alternative terms. Each alternative is translated in the same direction with no
		/// cancellation. Only Native and Opposite are handled.
		/// </summary>
		List<TermTranslation> LoadAlternatives(TermTranslation termTranslation){
			var result = new List<TermTranslation> ();
			List<KeywordBase> alternatives = null;
			switch(termTranslation.Direction){
			case TranslationDirectionEnum.Native:
				alternatives = Connection.Table<Keyword2> ().Where (k => 
					k.Keyword == termTranslation.SourceTerm.ID).ToList<KeywordBase>();
				break;
			case TranslationDirectionEnum.Opposite:
				alternatives = Connection.Table<Keyword1> ().Where (k => 
					k.Keyword == termTranslation.SourceTerm.ID).ToList<KeywordBase>();
				break;
			}
			alternatives.ForEach (k => {
				List<TermBase> terms = null;
				switch(termTranslation.Direction){
				case TranslationDirectionEnum.Native:
					terms = Connection.Table<Term2> ().Where (t =>
						t.ID == k.Term).ToList<TermBase>();
					break;
				case TranslationDirectionEnum.Opposite:
					terms = Connection.Table<Term1> ().Where (t =>
						t.ID == k.Term).ToList<TermBase>();
					break;
				}
				terms.ForEach(t=>{
					result.Add(TranslateTerm(t, termTranslation.Direction, null));
				});
			});
			return result;
		}

		/// <summary>
		/// The worker builds a separate instance from the dictionary whose Id matches the
		/// translation's DictionaryId, and opens and closes its own connection. The
		/// List&lt;TermTranslation&gt; arrives in the completed handler's Result.
		/// </summary>
		public void LoadAlternativesAsync(TermTranslation termTranslation,
		                                  System.ComponentModel.RunWorkerCompletedEventHandler completed){
			var worker = new System.ComponentModel.BackgroundWorker();
			worker.DoWork += (sender, args) => {
				var database = new DictionaryDatabase(DictionaryManager.Instance.Dictionaries.Find(i=>i.Id==termTranslation.DictionaryId));
				database.OpenDatabase();
				args.Result = database.LoadAlternatives(termTranslation);
				database.CloseDatabase();
			};
			worker.RunWorkerCompleted += completed;
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Native matches source IDs against the Term2 column and Opposite against Term1.
		/// </summary>
		List<Translation> LoadTranslations(TermBase sourceTerm, TranslationDirectionEnum direction){
			switch(direction){
			case TranslationDirectionEnum.Native:
				return Connection.Table<Translation> ().Where (y => 
					y.Term2 == sourceTerm.ID).ToList<Translation>();
			case TranslationDirectionEnum.Opposite:
				return Connection.Table<Translation> ().Where(x => 
					x.Term1 == sourceTerm.ID).ToList<Translation>();
			default:
				return new List<Translation> ();
			}
		}

		/// <summary>
		/// Follows a translation row to the term on the other side: Term1 for Native, Term2 for
		/// Opposite.
		/// </summary>
		List<TermBase> LoadTranslatedTerms (Translation t, TranslationDirectionEnum direction){
			switch(direction){
			case TranslationDirectionEnum.Native:
				return Connection.Table<Term1> ().Where(i => i.ID == t.Term1).ToList<TermBase>();
			case TranslationDirectionEnum.Opposite:
				return Connection.Table<Term2> ().Where(i => i.ID == t.Term2).ToList<TermBase>();
			default:
				return new List<TermBase>();
			}
		}

		/// <summary>
		/// Native reads Grammar1 and Opposite reads Grammar2, matched by term text.
		/// </summary>
		List<Grammar> LoadGrammar(string term, TranslationDirectionEnum direction){
			switch(direction){
			case TranslationDirectionEnum.Native:
				return Connection.Table<Grammar1> ().Where (g => g.Keyword == term).ToList<Grammar>();
			case TranslationDirectionEnum.Opposite:
				return Connection.Table<Grammar2> ().Where (g => g.Keyword == term).ToList<Grammar>();
			default:
				return new List<Grammar>();
			}
		}

		/// <summary>
		/// Each translated term appears at most once, compared by its text. Only the first matching
		/// term and the first grammar row are kept. Once cancelled, every later iteration returns
		/// at once.
		/// </summary>
		TermTranslation TranslateTerm(TermBase sourceTerm, TranslationDirectionEnum direction, EventHandler<CancelEventArgs> cancelDelegate){
			var termTranslation = new TermTranslation ();
			termTranslation.DictionaryId = dictionaryInfo.Id;
			termTranslation.SourceTerm = sourceTerm;
			termTranslation.Direction = direction;

			if(IsCancelled(cancelDelegate)){
				return termTranslation;
			}

			var translations = LoadTranslations (sourceTerm, direction);
			translations.ForEach (t => {
				if(IsCancelled(cancelDelegate)){
					return;
				}
				// load translated terms
				var terms = LoadTranslatedTerms (t, direction);
				if (terms.Count > 0) {
					// take only the first one
					var term = terms [0];

					// load grammar if any
					var grammars = LoadGrammar (term.Term, direction);

					// create translation info
					var translationInfo = dictionaryInfo.CreateTranslationInfo();
					translationInfo.Translation = t;
					translationInfo.Term = term;
					translationInfo.Comment = t.Comment;
					translationInfo.Grammar = grammars.Count > 0 ? grammars [0] : null;
					if(!termTranslation.TranslationInfos.Exists(i=>i.Term.Term == translationInfo.Term.Term)){
						termTranslation.TranslationInfos.Add (translationInfo);
					}
				}
			});
			return termTranslation;
		}

		/// <summary>
		/// Reads the first row of the Properities table; LINQ First throws when the table is empty.
		/// </summary>
		public Properities GetProperities(){
			return Connection.Table<Properities> ().First ();
		}

		/// <summary>
		/// Returns newline-separated statements that add and fill NormTerm from Term, apply the
		/// same replacements as RemoveDiacritics, remove ';', lowercase the column and index it.
		/// The range queries in QueryTerms rely on this column and index. tableName is inserted
		/// into the SQL as given.
		/// </summary>
		public static string BuildRemoveDiacriticsQuery(string tableName){
			var sb = new StringBuilder ();
			sb.AppendFormat ("ALTER TABLE {0} ADD COLUMN {1} TEXT;\n", tableName, "NormTerm");
			sb.AppendFormat ("UPDATE {0} SET {1} = Term;\n", tableName, "NormTerm");
			for (int i = 0; i < diacritic.Length; i++) {
				sb.AppendFormat ("UPDATE {0} SET {1} = Replace({1},'{2}','{3}');\n", tableName, "NormTerm", diacritic [i], diacRemoved [i]);
				sb.AppendFormat ("UPDATE {0} SET {1} = Replace({1},'{2}','{3}');\n", tableName, "NormTerm", diacritic [i].ToString ().ToUpper (), diacRemoved [i].ToString ().ToUpper ());
			}
			sb.AppendFormat ("UPDATE {0} SET {1} = Replace({1},'{2}','{3}');\n", tableName, "NormTerm", "ß", "ss");
			sb.AppendFormat ("UPDATE {0} SET {1} = Replace({1},'{2}','');\n", tableName, "NormTerm", ';');
			sb.AppendFormat ("UPDATE {0} SET {1} = lower({1});\n", tableName, "NormTerm");
			sb.AppendFormat ("create index {0}_{1} on {0} ({1});\n", tableName, "NormTerm");
			return sb.ToString ();
		}
	}
}
