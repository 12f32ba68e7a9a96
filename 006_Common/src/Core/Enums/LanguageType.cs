namespace Common.Core.Enums
{
    /// <summary>
    /// The UI language (LanguagerManager.LangType). CN is 0: screens test LangType != 0 for "not
    /// Simplified Chinese".
    /// </summary>
    public enum LanguageType
    {
        CN = 0,
        EN,
        TCN,
        WWE
    }
}
