/*
 * Abstract base for bindable classes. OnPropertyChanged raises PropertyChanged, and
 * [CallerMemberName] fills in the calling property's name when a setter calls it without
 * arguments.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace Calculator.Controls
{
    /// <summary>
    /// 带有属性值自动通知更新的接口基类
    /// </summary>
    public abstract class BaseService : INotifyPropertyChanged
    {
        /// <summary>
        /// INotifyPropertyChanged接口实现
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 更新属性值
        /// </summary>
        /// <param name="propertyName">属性名，PropertyChanged事件参数赋值</param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional invoke does nothing when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
