/*
 * XAML markup extensions that supply sizes and margins divided by App.DPIFactor, so the values
 * given in XAML do not grow with the display's scaling. The factor is the device scale, adjusted
 * by 1920 divided by the primary screen width.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace DAXDemo
{
    [MarkupExtensionReturnType(typeof(double))]
    public class NoDPIDoubleExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return CurValue;
        }

        public NoDPIDoubleExtension(double refvalue)
        {
            RefValue = refvalue;
        }
        public double RefValue
        {
            get;set;
        }
        public double CurValue
        {
            get
            {
                // Example: at scale 1 on a 1280-wide screen, DPIFactor is 1.5, so a RefValue of 30
                // yields 20.
                return RefValue / App.DPIFactor;
            }
        }
    }

    [MarkupExtensionReturnType(typeof(Thickness))]
    public class NoDPIThicknessExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Value;
        }

        /// <summary>
        /// The three constructors take XAML's one, two or four positional arguments: uniform,
        /// left/right plus top/bottom, or left, top, right, bottom.
        /// </summary>
        public NoDPIThicknessExtension(double ltrb)
        {
            Left = Right = ltrb;
            Top = Bottom = ltrb;
        }
        
        public NoDPIThicknessExtension(double lr, double tb)
        {
            Left = Right = lr;
            Top = Bottom = tb;
        }        
        
        public NoDPIThicknessExtension(double l, double t,double r, double b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        public double Bottom { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }


        public Thickness Value
        {
            get
            {
                // Each side is divided by the same factor when ProvideValue reads Value.
                return new Thickness(Left / App.DPIFactor, Top / App.DPIFactor, Right / App.DPIFactor, Bottom / App.DPIFactor);
            }
        }
    }
}
