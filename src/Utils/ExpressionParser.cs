/*
 * Builds a tree of IValue nodes from formula text by recursive descent. ParseSum calls
 * ParseProduct, which calls ParseFactor, which recurses into ParseSum for parentheses; all of them
 * read through Peek, which skips white space. Each distinct name becomes one Parameter kept in the
 * returned Expression's Parameters, so every occurrence of that name is the same node. Operation
 * nodes read their operands' Value on every read rather than once at parse time.
 * EvaluateExpression resets the instance fields _text, _position and _expression, so one instance
 * must not parse two texts at the same time.
 */
using System;
using System.Globalization;

namespace ru.alvivex.multiplayer_cars.Utils
{
    /// <summary>
    /// Parses numbers, names, + - * /, unary minus and parentheses, with * and / binding tighter
    /// than + and -, each level from left to right; for example "2 + TRIES * -(GOODS - 1)". Any
    /// other text throws FormatException.
    /// </summary>
    public class ExpressionParser
    {
        private string _text;
        private int _position;
        private Expression _expression;

        public Expression EvaluateExpression(string text)
        {
            _text = text;
            _position = 0;
            _expression = new Expression();
            _expression.Root = ParseSum();
            // Leftover text after a complete sum, such as the ')' in "1)", throws instead of being
            // ignored.
            if (Peek() != '\0')
            {
                throw Error();
            }

            return _expression;
        }

        private IValue ParseSum()
        {
            IValue result = ParseProduct();
            while (Peek() == '+' || Peek() == '-')
            {
                // Next consumes the operator that Peek saw; the cast gives both lambdas one
                // delegate type.
                ExpressionDelegate operation = Next() == '+'
                    ? (ExpressionDelegate)(p => p[0] + p[1])
                    : p => p[0] - p[1];
                // Wrapping the earlier result keeps operators left-associative: "8 - 3 - 2" is (8
                // - 3) - 2 = 3.
                result = new Operation(operation, result, ParseProduct());
            }

            return result;
        }

        private IValue ParseProduct()
        {
            IValue result = ParseFactor();
            while (Peek() == '*' || Peek() == '/')
            {
                ExpressionDelegate operation = Next() == '*'
                    ? (ExpressionDelegate)(p => p[0] * p[1])
                    : p => p[0] / p[1];
                result = new Operation(operation, result, ParseFactor());
            }

            return result;
        }

        private IValue ParseFactor()
        {
            char c = Peek();
            if (c == '-')
            {
                Next();
                // Recursing into ParseFactor lets minus signs stack, so "--2" is 2. It also makes
                // unary minus bind tighter than *, so "-2 * 3" negates only the 2.
                return new Operation(p => -p[0], ParseFactor());
            }

            if (c == '(')
            {
                Next();
                IValue result = ParseSum();
                // Next consumes the ')'; at the end of the text it reads '\0' and throws.
                if (Next() != ')')
                {
                    throw Error();
                }

                return result;
            }

            int start = _position;
            if (char.IsDigit(c) || c == '.')
            {
                // Takes every digit and dot, so "1.2.3" is read whole and then rejected by
                // TryParse.
                while (_position < _text.Length && (char.IsDigit(_text[_position]) || _text[_position] == '.'))
                {
                    _position++;
                }

                double number;
                // Invariant culture with AllowDecimalPoint accepts "0.5" and ".5", but no sign,
                // exponent or thousands separator.
                if (!double.TryParse(_text.Substring(start, _position - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                {
                    throw Error();
                }

                return new Operation(p => number);
            }

            if (char.IsLetter(c) || c == '_')
            {
                // Digits may follow the first character: "TRIES2" is one name. "2TRIES" reads 2
                // and leaves TRIES, which EvaluateExpression rejects.
                while (_position < _text.Length && (char.IsLetterOrDigit(_text[_position]) || _text[_position] == '_'))
                {
                    _position++;
                }

                string name = _text.Substring(start, _position - start);
                Parameter parameter;
                if (!_expression.Parameters.TryGetValue(name, out parameter))
                {
                    parameter = new Parameter();
                    _expression.Parameters.Add(name, parameter);
                }

                return parameter;
            }

            // Also reached on an empty text or a trailing operator, as in "1 +", where Peek gives
            // '\0'.
            throw Error();
        }

        /// <summary>
        /// The next character that is not white space, or '\0' at the end of the text.
        /// </summary>
        private char Peek()
        {
            while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
            {
                _position++;
            }

            return _position < _text.Length ? _text[_position] : '\0';
        }

        private char Next()
        {
            char c = Peek();
            _position++;
            return c;
        }

        private FormatException Error()
        {
            return new FormatException("Unexpected character at " + _position + " in expression \"" + _text + "\"");
        }

        /// <summary>
        /// Applies its operation to the current values of its operands on every read.
        /// </summary>
        private class Operation : IValue
        {
            private readonly ExpressionDelegate _operation;
            private readonly IValue[] _operands;

            public Operation(ExpressionDelegate operation, params IValue[] operands)
            {
                _operation = operation;
                _operands = operands;
            }

            public double Value
            {
                get
                {
                    // Values go in operand order, the left operand at p[0] and the right at p[1];
                    // a constant gets an empty array.
                    double[] values = new double[_operands.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = _operands[i].Value;
                    }

                    return _operation(values);
                }
            }
        }
    }
}
