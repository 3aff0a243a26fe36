/*
 * Scientific-mode page that builds the same string token list as the basic page and adds powers,
 * roots, reciprocal, factorial, trigonometric functions, e^x and 10^x, pi and brackets.
 * Power-style buttons become "^" tokens with a fixed or pending exponent, and function buttons
 * push an opener such as "sin(". Shift relabels buttons so the same handlers take their alternate
 * branches. The isN flag links N_Button to the next operator, power, bracket or equal press so
 * a factorial operand is not pushed twice. Equal_Button passes the tokens to
 * CalculateHelper.Analysis, shows the result or an error, and records history.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Calculator.Pages
{
    /// <summary>
    /// Scientific.xaml 的交互逻辑
    /// </summary>
    public partial class Scientific : Page
    {
        /// <summary>
        /// Tokens pushed as strings in press order; brackets, "^", "!" and function openers are
        /// separate entries.
        /// </summary>
        public ArrayList arrayList = new ArrayList();
        public MainWindow ThisWindow { get; set; }
        public Scientific(MainWindow thisWindow)
        {
            InitializeComponent();
            ThisWindow = thisWindow;
        }
        private void btClean_Click(object sender, RoutedEventArgs e)
        {
            tbInput.Text = "0";
            tbInput.FontSize = 32;
            tbResult.Text = "";
            arrayList.Clear();
            isN = false;
        }
        /// <summary>
        /// Set on every sign press from the text's own sign, true when it is negative, so "5"
        /// becomes "-5", then "+5", then "-5".
        /// </summary>
        private bool isNegative = false; //判断数字是否为负数

        private void btSymbol_Click(object sender, RoutedEventArgs e)
        {
            if (tbInput.Text == "")
                return;
            isNegative = tbInput.Text.StartsWith("-");
            string str = tbInput.Text; //获取显示屏数字
            if (isNegative)
            {
                if (str.Contains("-"))
                    str = str.Replace("-", "+");
                else
                    str = "+" + str;
            }
            else
            {
                if (str.Contains("+"))
                    str = str.Replace("+", "-");
                else
                    str = "-" + str;
            }
            tbInput.Text = str; //将修改好的文本赋给显示屏
        }
        /// <summary>
        /// 处理所有运算符按钮的点击事件
        /// </summary>
        private void Operator_Button(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
            string str = tbInput.Text;
            if ((str == "" && tbResult.Text == "") || (str != "" && str[str.Length - 1] == '.'))
                return;
            Button button = sender as Button;
            string @operator = (string)button.Content;
            // Marks the buttons that add a fixed exponent rather than a binary operator.
            bool isPowerSquare = false;
            string paramleter = "";
            // Switches on the label text; after Shift the same buttons carry alternate labels,
            // which selects the other cases.
            switch (button.Content)
            {
                case "%":
                case "+":
                case "-":
                    @operator = (string)button.Content;
                    break;
                // Fixed-exponent buttons are rewritten as powers: x² and x³ use 2 and 3, √x uses
                // 0.5 and 1/x uses -1.
                case "x²":
                    isPowerSquare = true;
                    paramleter = "2";
                    break;
                case "x³":
                    isPowerSquare = true;
                    paramleter = "3";
                    break;
                case "√x":
                    isPowerSquare = true;
                    paramleter = "0.5";
                    break;
                case "1/x":
                    isPowerSquare = true;
                    paramleter = "-1";
                    break;
                // The exponent is left open: tokens base, ^, ( are pushed and the exponent is
                // typed next, with the closing bracket coming from Bracket_Button.
                case "xʸ":
                    if (str != "")
                    {
                        if (tbResult.Text.Contains("="))
                            tbResult.Text = "";
                        if (!isN)
                            arrayList.Add(str);
                        isN = false;
                        tbResult.Text += str;
                    }
                    arrayList.Add("^");
                    arrayList.Add("(");
                    tbResult.Text += "^(";
                    tbInput.Text = "";
                    return;
                // Root of degree y written as a power: 8, then y√x, then 3 gives tokens 8, ^, (,
                // 1, / followed by 3 once that number is pushed.
                case "y√x":
                    if (str != "")
                    {
                        if (tbResult.Text.Contains("="))
                            tbResult.Text = "";
                        if (!isN)
                            arrayList.Add(str);
                        isN = false;
                        tbResult.Text += str;
                    }
                    arrayList.Add("^");
                    arrayList.Add("(");
                    arrayList.Add("1");
                    arrayList.Add("/");
                    tbResult.Text += "^(1/";
                    tbInput.Text = "";
                    return;
            }

            // Example: input 9 with √x pushes 9, ^, 0.5 and shows "9^0.5". With empty input, the
            // power tokens follow whatever was last pushed, such as a closing bracket.
            if (isPowerSquare)
            {
                if (str != "")
                {
                    if (tbResult.Text.Contains("="))
                        tbResult.Text = "";
                    tbResult.Text += str;
                    if (!isN)
                        arrayList.Add(str);
                    isN = false;
                    tbInput.Text = "";
                }
                arrayList.Add("^");
                arrayList.Add(paramleter);
                tbResult.Text += "^" + paramleter;
                // tbInput is left empty, so a following operator goes through the empty-input
                // branch and is appended after the exponent.
                return;
            }
            if (tbInput.Text == "")
            {
                if (tbResult.Text == "")
                    return;
                if (IsOperation(tbResult.Text[tbResult.Text.Length - 1])) //点击运算符是在显示屏上的计算式上的最后一个字符是运算符时，用点击的运算符替换掉最后一个字符
                {
                    tbResult.Text = "";
                    arrayList.RemoveAt(arrayList.Count - 1);
                    arrayList.Add(@operator);
                    // The replaced operator is the last token, so rebuilding tbResult from the
                    // list shows, for example, "5×" instead of "5+".
                    for (int i = 0; i < arrayList.Count; ++i)
                        tbResult.Text += arrayList[i].ToString();
                }
                else //否则就把输入的运算符添加上去
                {
                    tbResult.Text += @operator;
                    arrayList.Add(@operator);
                }

            }
            else
            {
                tbInput.Text = ""; //清空显示屏
                tbInput.FontSize = 32;
                //整理显示屏上的显示 
                if (tbResult.Text.Contains("="))
                    tbResult.Text = "";
                tbResult.Text += str + @operator;
                // After a factorial, N_Button already pushed the number and "!", so only the
                // operator is added here; tbResult still shows the text with " !".
                if (isN)
                {
                    isN = false;
                    arrayList.Add(@operator);
                }
                else
                {
                    arrayList.Add(str);
                    arrayList.Add(@operator);
                }
            }
        }
        /// <summary>
        /// 数字按钮的点击事件
        /// </summary>
        private void Number_Button(object sender, RoutedEventArgs e)
        {
            // An error message is replaced by the digit, before its length is counted.
            if (IsError())
                tbInput.Text = "";
            // Same length-based font shrink as the basic page: over 10 characters gives 28, over
            // 15 gives 24, and input stops past 20.
            if (tbInput.Text.Length > 10)
            {
                tbInput.FontSize = 28;
            }
            if (tbInput.Text.Length > 15)
            {
                tbInput.FontSize = 24;
            }
            if (tbInput.Text.Length > 20)
            {
                return;
            }
            if (tbResult.Text.Contains("="))
            {
                tbResult.Text = "";
                tbInput.Text = "0";
            }
            if (tbInput.Text.Contains("!")) //当显示的文本包含阶乘符号（！）时，无法输入任何数字
                return;
            Button button = sender as Button;
            // Replaces a lone "0" so digits don't get a leading zero.
            tbInput.Text = (tbInput.Text == "0" ? "" : tbInput.Text) + button.Content.ToString();
        }
        /// <summary>
        /// 小数点按钮的点击事件
        /// </summary>
        private void Dot_Button(object sender, RoutedEventArgs e)
        {
            // Only one dot per number, and none on an empty entry such as right after an operator.
            if (tbInput.Text == ""||tbInput.Text.Contains("."))
                return;
            Label label = (Label)((Button)sender).Content;
            tbInput.Text += label.Content.ToString(); //相加得到点击的数字
        }

        /// <summary>
        /// True while tbInput shows one of Equal_Button's messages instead of a number.
        /// </summary>
        private bool IsError()
        {
            return tbInput.Text == "Error" || tbInput.Text == "Divisor cannot be zero" || tbInput.Text == "Invalid input";
        }
        /// <summary>
        /// 判断显示屏上是否为运算符
        /// </summary>
        private bool IsOperation(char value)
        {
            switch (value)
            {
                case '+':
                case '-':
                case '×':
                case '÷':
                case '%':
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// 等于（=）按钮的点击事件
        /// </summary>
        private void Equal_Button(object sender, RoutedEventArgs e)
        {
            if (arrayList.Count == 0)
                return;
            string str = tbInput.Text;
            // Pending input becomes the final operand. An expression ending in a bracket or
            // exponent leaves tbInput empty and adds nothing here, and after a factorial N_Button
            // has already pushed the number and "!".
            if (str != "" && !isN)
            {
                arrayList.Add(str);
            }
            isN = false;

            CalculateHelper calculate = new CalculateHelper();
            string Result = calculate.Analysis(arrayList);
            // An empty string means Analysis failed. Code 1 is shown as a zero divisor, 2 as
            // invalid input, and anything else as "Error".
            if (Result == "")
            {
                if(calculate.code == 1)
                {
                    tbInput.Text = "Divisor cannot be zero";
                    tbInput.FontSize = 30;
                }
                else if (calculate.code == 2)
                {
                    tbInput.Text = "Invalid input";
                    tbInput.FontSize = 30;
                }
                else
                {
                    tbInput.Text = "Error";
                }
                
                tbResult.Text = "";
                arrayList.Clear();
            }
            else
            {
                tbResult.Text = tbResult.Text + str + "=";
                tbInput.Text = Result;
                // Successful calculations go into the shared history with the full expression
                // ending in "=" and the result.
                Controls.SettingService.Instance.Historys.Add(new Classes.HistoryItem { process = tbResult.Text, result = tbInput.Text });
            }
            arrayList.Clear();
        }

        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            // With one character or none left, backspace resets the display to "0".
            if (tbInput.Text.Length < 2)
            {
                tbInput.Text = "0";
                return;
            }
            tbInput.Text = tbInput.Text.Remove(tbInput.Text.Length-1, 1);
        }
        
        /// <summary>
        /// Set by N_Button and cleared by the next operator or power press that has input, by a
        /// bracket, by equal and by clear.
        /// </summary>
        private bool isN = false;
        /// <summary>
        /// 阶乘按钮的点击事件
        /// </summary>
        private void N_Button(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
            string str = tbInput.Text;
            if (str == "")
                return;
            // The number and "!" are pushed now. " !" is appended to the display, so Number_Button
            // refuses further digits, and the next Operator_Button checks isN.
            isN = true;
            tbInput.Text += " !";
            arrayList.Add(str);
            arrayList.Add("!");
        }
        
        /// <summary>
        /// 处理所有三角函数按钮的点击事件
        /// </summary>
        private void Triangle_Button(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
            Button button = sender as Button;
            if (tbResult.Text.Contains("="))
                tbResult.Text = "";
            // With a number entered, the whole expression is replaced by func(value) and earlier
            // tokens are cleared. For example, 30 then sin gives tokens sin(, 30, ) and shows
            // "sin(30)".
            if (tbInput.Text != "")
            {
                arrayList.Clear();
                arrayList.Add(button.Content.ToString()+"(");
                arrayList.Add(tbInput.Text);
                arrayList.Add(")");
                tbResult.Text = (string)button.Content + "(" + tbInput.Text + ")";
                tbInput.Text = "";

            }
            else
            {
                // Without a number, only the opener is pushed; the argument and closing bracket
                // are entered afterwards.
                arrayList.Add(button.Content.ToString() + "(");
                tbResult.Text += (string)button.Content + "(";
            }
        }
        /// <summary>
        /// 处理科学计数按钮的点击事件
        /// </summary>
        private void MulSquare_Button(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
            Button button = sender as Button;
            if((string)button.Content == "e^x")
            {
                // Like the trigonometric buttons, e^x with a number entered replaces the whole
                // expression with e^(value).
                if (tbInput.Text != "")
                {
                    arrayList.Clear();
                    arrayList.Add("e");
                    arrayList.Add("^");
                    arrayList.Add("(");
                    arrayList.Add(tbInput.Text);
                    arrayList.Add(")");
                    tbResult.Text =  "e^(" + tbInput.Text + ")";
                    tbInput.Text = "";
                }
                else
                {
                    arrayList.Add("e");
                    arrayList.Add("^");
                    arrayList.Add("(");
                    tbResult.Text += "e^(";
                }
            }
            else if((string)button.Content == "10^x")
            {
                // Like e^x, 10^x with a number entered replaces the whole expression with
                // 10^(value).
                if (tbInput.Text != "")
                {
                    arrayList.Clear();
                    arrayList.Add("10");
                    arrayList.Add("^");
                    arrayList.Add("(");
                    arrayList.Add(tbInput.Text);
                    arrayList.Add(")");
                    tbResult.Text = "10^(" + tbInput.Text + ")";
                    tbInput.Text = "";
                }
                else
                {
                    arrayList.Add("10");
                    arrayList.Add("^");
                    arrayList.Add("(");
                    tbResult.Text += "10^(";
                }
            }
        }
        /// <summary>
        /// 处理pai（∏）按钮的点击事件
        /// </summary>
        private void Pi_Button(object sender, RoutedEventArgs e)
        {
            // The constant only replaces an empty or "0" entry, so it can't be appended to a
            // partly typed number.
            if (tbInput.Text != "0" && tbInput.Text != "")
                return;
            Button button = sender as Button;
            // The button's own label text goes into tbInput and is later pushed as a token like
            // any typed number.
            tbInput.Text = (string)button.Content;
        }

        private void Bracket_Button(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
            Button button = sender as Button;
            var content = (string)button.Content;
            // With the untouched "0" showing and no tokens yet, the bracket replaces tbResult to
            // start a new expression, and the 0 is not pushed as a token; a 0 typed later is.
            if (tbInput.Text == "0" && arrayList.Count == 0)
            {
                
                tbResult.Text = content;
                arrayList.Add(content);
                tbInput.Text = "";
                return;
            }
            string str = tbInput.Text;
            // A pending number is pushed before the bracket, e.g. "2" then ")" gives tokens 2, ),
            // unless N_Button has already pushed it with "!".
            if (str != "" && !isN)
            {
                arrayList.Add(str);
            }
            isN = false;
            tbResult.Text += str;
            tbInput.Text = "";
            tbResult.Text += content;
            arrayList.Add(content);
        }

        private bool isShift = false;
        private void Shift_Button(object sender, RoutedEventArgs e)
        {
            // Each press swaps the labels in place. Handlers switch on Content, so the label alone
            // decides which operation runs.
            isShift = !isShift;
            if(isShift)
            {
                btSquare.Content = "x³";
                btMulSquare.Content = "y√x";
                btSin.Content = "sin-1";
                btCos.Content = "cos-1";
                btTan.Content = "tan-1";
                btRadical.Content = "1/x";
                btNumSquare.Content = "e^x";
            }
            else
            {
                btSquare.Content = "x²";
                btMulSquare.Content = "xʸ";
                btSin.Content = "sin";
                btCos.Content = "cos";
                btTan.Content = "tan";
                btRadical.Content = "√x";
                btNumSquare.Content = "10^x";
            }
        }
    }
}
