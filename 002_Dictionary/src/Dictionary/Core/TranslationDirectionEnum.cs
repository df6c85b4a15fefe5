namespace Dictionary.Core
{
	/// <summary>
	/// Native searches Term2 and translates to Term1, Opposite the other way, Both merges the two.
	/// </summary>
	public enum TranslationDirectionEnum
	{
		Native,
		Opposite,
		Both
	}
}
