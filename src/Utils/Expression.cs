using System.Collections.Generic;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// A named input of an Expression; set its Value before reading the expression.
    /// </summary>
    public class Parameter : IValue
    {
        public double Value { get; set; }
    }

    /// <summary>
    /// A parsed formula. Value is worked out again on every read from the current parameter
    /// values; a parameter that is never set counts as 0.
    /// </summary>
    public class Expression : IValue
    {
        public readonly Dictionary<string, Parameter> Parameters = new Dictionary<string, Parameter>();

        internal IValue Root;

        public double Value => Root.Value;
    }
}
