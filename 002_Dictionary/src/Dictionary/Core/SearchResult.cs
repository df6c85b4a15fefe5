using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dictionary.Core
{
	/// <summary>
	/// Result of a dictionary search.
	/// </summary>
	public class SearchResult:EventArgs
	{
		/// <summary>
		/// Gets or sets the translation direction.
		/// </summary>
		/// <value>The direction.</value>
		public TranslationDirectionEnum Direction { get; set; }
		/// <summary>
		/// Gets or sets the searched word.
		/// </summary>
		/// <value>The word.</value>
		public string Word { get; set; }
		/// <summary>
		/// Gets or sets the translations.
		/// </summary>
		/// <value>The translations.</value>
		public List<TermTranslation> Translations { get; set; }
		/// <summary>
		/// Gets or sets the error.
		/// </summary>
		/// <value>The error.</value>
		public Exception Error { get; set; }
	}

	/// <summary>
	/// Arguments of a background search.
	/// </summary>
	public class SearchArgs:DoWorkEventArgs
	{
		/// <summary>
		/// arg is passed to DoWorkEventArgs as the worker's Argument.
		/// </summary>
		public SearchArgs (object arg)
			:base(arg)
		{			
		}
		public TranslationDirectionEnum  Direction { get; set; }
		public string Word { get; set; }
	}
}
