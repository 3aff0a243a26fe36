using System;
using System.Collections;
using System.Globalization;

namespace Calculator
{
    /// <summary>
    /// 计算帮助类：evaluates the token list that the basic and scientific pages build, with "!"
    /// first, then "^" (right to left), then × ÷ / %, then + -, and brackets grouping. A bracket
    /// still open at the end counts as closed. Angles are in degrees.
    /// </summary>
    public class CalculateHelper
    {
        /// <summary>
        /// Why the last Analysis failed: 1 for a zero divisor, 2 for invalid input, else 0.
        /// </summary>
        public int code;

        private ArrayList _tokens;

        private int _position;

        /// <summary>
        /// Returns the result as invariant text of at most 15 significant digits, or "" on failure
        /// with code set.
        /// </summary>
        public string Analysis(ArrayList tokens)
        {
            code = 0;
            _tokens = tokens;
            _position = 0;
            try
            {
                double value = Expression();
                // Anything left over, such as a ")" with no "(" or a second number, is malformed.
                if (_position < _tokens.Count)
                {
                    throw new FormatException();
                }
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return "";
                }
                // Adding 0.0 turns -0 into 0.
                return (value + 0.0).ToString("G15", CultureInfo.InvariantCulture);
            }
            catch (DivideByZeroException)
            {
                code = 1;
                return "";
            }
            catch (FormatException)
            {
                code = 2;
                return "";
            }
        }

        private string Peek()
        {
            return _position < _tokens.Count ? _tokens[_position].ToString() : null;
        }

        private string Next()
        {
            if (_position >= _tokens.Count)
            {
                throw new FormatException();
            }
            return _tokens[_position++].ToString();
        }

        private double Expression()
        {
            double value = Term();
            while (Peek() == "+" || Peek() == "-")
            {
                value = Next() == "+" ? value + Term() : value - Term();
            }
            return value;
        }

        private double Term()
        {
            double value = Power();
            while (Peek() == "×" || Peek() == "÷" || Peek() == "/" || Peek() == "%")
            {
                string @operator = Next();
                double right = Power();
                if (@operator == "×")
                {
                    value *= right;
                }
                else if (right == 0)
                {
                    throw new DivideByZeroException();
                }
                else
                {
                    value = @operator == "%" ? value % right : value / right;
                }
            }
            return value;
        }

        private double Power()
        {
            double value = Factorial();
            if (Peek() != "^")
            {
                return value;
            }
            Next();
            double exponent = Power();
            if (value == 0 && exponent < 0)
            {
                throw new DivideByZeroException();
            }
            if (value < 0 && exponent != Math.Floor(exponent))
            {
                // Only an odd root of a negative number is real, e.g. (-8)^(1/3) is -2.
                double degree = Math.Round(1 / exponent);
                if (Math.Abs(1 / exponent - degree) > 1e-9 || degree % 2 == 0)
                {
                    throw new FormatException();
                }
                return -Math.Pow(-value, exponent);
            }
            return Math.Pow(value, exponent);
        }

        private double Factorial()
        {
            double value = Primary();
            while (Peek() == "!")
            {
                Next();
                if (value < 0 || value != Math.Floor(value))
                {
                    throw new FormatException();
                }
                double result = 1;
                for (int i = 2; i <= value && !double.IsInfinity(result); i++)
                {
                    result *= i;
                }
                value = result;
            }
            return value;
        }

        private double Primary()
        {
            string token = Next();
            if (token == "(")
            {
                return Group();
            }
            // A function opener such as "sin(" or "sin-1(", whose argument runs to its ")".
            if (token.EndsWith("("))
            {
                double argument = Group();
                return Function(token.Substring(0, token.Length - 1), argument);
            }
            double sign = token.StartsWith("-") ? -1 : 1;
            switch (token.TrimStart('+', '-'))
            {
                case "π":
                    return sign * Math.PI;
                case "e":
                    return sign * Math.E;
            }
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return value;
            }
            throw new FormatException();
        }

        private double Group()
        {
            double value = Expression();
            if (_position < _tokens.Count && Next() != ")")
            {
                throw new FormatException();
            }
            return value;
        }

        private static double Function(string name, double argument)
        {
            // sin, cos and tan take degrees; sin-1, cos-1 and tan-1 answer in degrees.
            double radians = argument * Math.PI / 180;
            double value;
            switch (name)
            {
                case "sin":
                    value = Math.Sin(radians);
                    break;
                case "cos":
                    value = Math.Cos(radians);
                    break;
                case "tan":
                    // tan is undefined at 90 degrees and every 180 degrees from there.
                    if (Math.Abs(argument % 180) == 90)
                    {
                        throw new FormatException();
                    }
                    value = Math.Tan(radians);
                    break;
                case "sin-1":
                case "cos-1":
                    if (Math.Abs(argument) > 1)
                    {
                        throw new FormatException();
                    }
                    value = (name == "sin-1" ? Math.Asin(argument) : Math.Acos(argument)) * 180 / Math.PI;
                    break;
                case "tan-1":
                    value = Math.Atan(argument) * 180 / Math.PI;
                    break;
                default:
                    throw new FormatException();
            }
            // Rounded so that, e.g., sin(180) gives 0 rather than 1.2E-16.
            return Math.Round(value, 15);
        }
    }
}
