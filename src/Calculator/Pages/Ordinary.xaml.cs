/*
 * Basic-mode page. Digit, dot, sign and backspace handlers edit the pending number in tbInput.
 * Operator presses move that number and the operator into arrayList as separate string tokens and
 * mirror them into tbResult. Equal_Button appends the last pending number and hands the token list
 * to CalculateHelper.Analysis, then either shows the result and records a history entry or shows
 * an error message. arrayList, tbInput and tbResult are shared state that every handler reads and
 * rewrites. An error message from Equal_Button and a tbResult containing "=" act as markers that
 * make the next press reset the display.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Calculator.Pages
{
    /// <summary>
    /// Ordinary.xaml 的交互逻辑
    /// </summary>
    public partial class Ordinary : Page
    {
        /// <summary>
        /// Ordered token list of numbers and operators as strings, e.g. 12, +, 3; it is emptied by
        /// clear and after every equals press.
        /// </summary>
        public ArrayList arrayList = new ArrayList();
        public MainWindow ThisWindow { get; set; }
        public Ordinary(MainWindow thisWindow)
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
        }
        /// <summary>
        /// Set on every sign press from the text's own sign, true when it is negative, so "5"
        /// becomes "-5", then "+5", then "-5".
        /// </summary>
        private bool isNegative = false; //判断数字是否为负数

        private void btSymbol_Click(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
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
            // Ignores the press when nothing has been entered yet, or when the pending number ends
            // in a dot, such as "3.".
            if ((str == "" && tbResult.Text == "") || (str != "" && str[str.Length - 1] == '.'))
                return;
            Button button = sender as Button;
            var @operator = (string)button.Content;
            if (tbInput.Text == "")
            {
                if (tbResult.Text == "")
                    return;
                if (IsOperation(tbResult.Text[tbResult.Text.Length - 1])) //点击运算符是在显示屏上的计算式上的最后一个字符是运算符时，用点击的运算符替换掉最后一个字符
                {
                    tbResult.Text = "";
                    arrayList.RemoveAt(arrayList.Count - 1);
                    arrayList.Add(@operator);
                    // Rebuilds tbResult from the tokens, e.g. tokens 5, + become 5, × and the
                    // display reads "5×".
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
                // A finished expression containing "=" was wiped just above, so the new expression
                // starts from this number.
                tbResult.Text += str + @operator;
                arrayList.Add(str);
                arrayList.Add(@operator);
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
            // Font shrinks by length: more than 10 characters gives 28 and more than 15 gives 24
            // (both checks run and the later one wins). Past 20 characters further digits are
            // ignored.
            if (tbInput.Text.Length > 10)
            {
                tbInput.FontSize = 28;
            }
            if (tbInput.Text.Length > 15)
            {
                tbInput.FontSize = 24;
            }
            if(tbInput.Text.Length > 20)
            {
                return;
            }
            // After a completed calculation, a digit starts a fresh number instead of appending to
            // the result.
            if(tbResult.Text.Contains("="))
            {
                tbResult.Text = "";
                tbInput.Text = "0";
            }
            if (tbInput.Text.Contains("!")) //当显示的文本包含阶乘符号（！）时，无法输入任何数字
                return;

            Button button = sender as Button;
            // A lone "0" is replaced rather than extended, so pressing 7 shows "7", not "07".
            tbInput.Text = (tbInput.Text == "0" ? "" : tbInput.Text) + button.Content.ToString();
        }
        /// <summary>
        /// 小数点按钮的点击事件
        /// </summary>
        private void Dot_Button(object sender, RoutedEventArgs e)
        {
            if (IsError())
            {
                tbInput.Text = "0";
                return;
            }
            if (tbInput.Text == ""||tbInput.Text.Contains("."))
                return;
            // The dot button's content is a Label, so the character comes from the label's own
            // content. The check above allows only one dot per number.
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
            if (str != "")
            {
                // The number still being typed becomes the last operand, e.g. tokens 12, + plus
                // input 3 give 12, +, 3.
                arrayList.Add(str);
            }
            CalculateHelper calculate = new CalculateHelper();
            string Result = calculate.Analysis(arrayList);
            // An empty string from Analysis signals failure, and its code field picks the message:
            // 1 for a zero divisor, 2 for invalid input.
            if (Result == "")
            {
                if (calculate.code == 1)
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
                    tbInput.Text= "Error";
                }
                tbResult.Text = "";
                arrayList.Clear();
            }
            else
            {
                tbResult.Text = tbResult.Text + str + "=";
                tbInput.Text = Result;
                // The history entry stores the full expression ending in "=" together with the
                // shown result.
                Controls.SettingService.Instance.Historys.Add(new Classes.HistoryItem { process = tbResult.Text, result = tbInput.Text });
            }
            arrayList.Clear();
        }

        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            // Deleting the last remaining character shows "0" rather than an empty display.
            if (tbInput.Text.Length < 2)
            {
                tbInput.Text = "0";
                return;
            }
            tbInput.Text = tbInput.Text.Remove(tbInput.Text.Length - 1, 1);
        }
    }
}
