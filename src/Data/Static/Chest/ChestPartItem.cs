/*
 * One possible chest reward with an amount range and a weight formula in text. The formula is
 * parsed lazily into an Expression, and the literal strings "0" and "1" mark a guaranteed reward
 * and a fixed weight.
 */
using System;
using ru.alvivex.multiplayer_cars.Utils;

namespace ru.alvivex.multiplayer_cars.Data.Static.Chest
{
    [Serializable]
    public class ChestPartItem : ItemData
    {
        public string WeightFormula = "0";

        private ExpressionParser _expressionParser;
        private Expression _expression;

        public Expression Expression
        {
            get
            {
                // Parsed on first access and then cached, so a WeightFormula changed after that
                // point is not parsed again.
                if (_expression == null)
                {
                    _expressionParser = new ExpressionParser();
                    _expression = _expressionParser.EvaluateExpression(WeightFormula);
                }

                return _expression;
            }
        }

        public bool IsConstantReward => WeightFormula == "0";
        public bool IsConstantWeight => WeightFormula == "1";

        /// <summary>
        /// Gives "3" when both bounds are 3, and a range such as "1-5" when they differ.
        /// </summary>
        public string StringAmount
        {
            get
            {
                if (MinAmount == MaxAmount)
                {
                    return MinAmount.ToString();
                }

                return MinAmount.ToString() + "-" + MaxAmount.ToString();
            }
        }
    }
}
