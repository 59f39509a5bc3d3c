/*
 * WPF value converters for XAML bindings. Each has settable properties that the XAML declaring it
 * can fill in. BoolConverter and EqualVisibleConverter turn a value into a Visibility.
 * EqualToBoolConverter turns a value into a bool, and TestConverter passes the value through
 * unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace DAXDemo
{
    public class BoolConverter : IValueConverter
    {
        public bool IsFalseDisplay { get; set; }
        public bool IsHideToCollaps { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// Casts value to bool, so a null or non-bool value throws. IsFalseDisplay inverts the
        /// test. A value that fails the test gives Collapsed when IsHideToCollaps is set, otherwise
        /// Hidden, so the element either gives up its layout space or keeps it.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (IsFalseDisplay)
                return (!(bool)value) ? Visibility.Visible : (IsHideToCollaps ? Visibility.Collapsed : Visibility.Hidden);
            return ((bool)value) ? Visibility.Visible : (IsHideToCollaps ? Visibility.Collapsed : Visibility.Hidden);
        }

        /// <summary>
        /// Maps Visible to true and Hidden or Collapsed to false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }
        #endregion
    }

    public class EqualVisibleConverter : IValueConverter
    {
        public bool IsEqualHidden { get; set; }
        public bool IsHideToCollaps { get; set; }

        public object Param { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// Compares the text form of value with Param using string.Equals(object), which is true
        /// only when Param is a string with the same characters. A Param of 3 therefore never
        /// matches the value 3, while "3" does. A null value throws at ToString.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var strvalue = value.ToString();
            if (IsEqualHidden)
                return (!strvalue.Equals(Param)) ? Visibility.Visible : (IsHideToCollaps ? Visibility.Collapsed : Visibility.Hidden);
            return strvalue.Equals(Param) ? Visibility.Visible : (IsHideToCollaps ? Visibility.Collapsed : Visibility.Hidden);
        }

        /// <summary>
        /// One-way converter: writing back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }    
    
    public class EqualToBoolConverter : IValueConverter
    {
        public bool IsEqualFalse { get; set; }

        public object Param { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// Uses the same string comparison as EqualVisibleConverter, but returns the bool itself.
        /// IsEqualFalse inverts the result.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var strvalue = value.ToString();
            if (IsEqualFalse)
                return (!strvalue.Equals(Param));
            return strvalue.Equals(Param);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }

    public class TestConverter : IValueConverter
    {
        /// <summary>
        /// Identity conversion: the bound value is returned untouched.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {            
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
