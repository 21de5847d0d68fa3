using System.ComponentModel;

namespace AnalyzerInterface
{
    /// <summary>
    /// The kinds of instrument, each valued by a character code.
    /// </summary>
    public enum InstrumentType
    {
        [Description("Stock")] QuantityUnit = 'q',
        [Description("Index")] GlobalIndexUnit = 'g',
        [Description("Future")] FutureUnit = 'f',
        [Description("Future Root")] ForexFutureRoot = 'r',
        [Description("Forex")] Currency = 'c',
        [Description("Forex Future")] ForexFutureUnit = 'x',
        [Description("Equity")] EquityUnit = 'e',
        [Description("Option")] OptionSpecific = 'o',
        [Description("Invalid")] InstrTypeInvalid = 'i',
    }

    public static class InstrumentTypeExtensions
    {
        /// <summary>
        /// The text of the type's Description attribute.
        /// </summary>
        public static string GetDescription(this InstrumentType type)
        {
            var field = typeof(InstrumentType).GetField(type.ToString());
            return ((DescriptionAttribute)field.GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
        }
    }
}
