namespace Common.Utilities
{
    /// <summary>One member of an enum, for combo boxes: its value, name and [Description] caption.</summary>
    public class EnumContext
    {
        public int EnumValue { get; set; }

        public string EnumString { get; set; }

        public string Description { get; set; }
    }
}
