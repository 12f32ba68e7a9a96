/*
 * Lets the user pick the application's base color, either from preset buttons or from an HSL color
 * board with a lightness strip, plus an opacity slider. Every change builds a "brush@number" style
 * string and passes it with the slider value to App.SetBaseStyle, so the result previews at once.
 * When the window closes, the last string is saved to IsolatedStorageHelper.BaseSystemStyle. Two
 * mouse-down flags record whether a drag is on the board or on the strip. _tempHsl keeps hue,
 * saturation and lightness between drags, and hslToRgb and toRgb turn it into the current brush.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Framework.Controls;
using Framework.Utils;
using Common.Core;
using Framework.Utils.Helpers;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// SkinSwitchWin.xaml 的交互逻辑
    /// </summary>
    public partial class SkinSwitchWin : BaseWindow
    {

        /// <summary>
        /// Integer taken from a preset button's Tag and carried after the @ in the style string; it
        /// stays 0 if only the picker is used.
        /// </summary>
        private int _TextBursh = 0;
        private bool _isBoardMouseDown = false, _isGradientMouseDown = false;
        /// <summary>
        /// Stays null until a color is chosen; while null, the slider changes nothing and closing
        /// saves nothing.
        /// </summary>
        private SolidColorBrush _CurrBursh = null;

        /// <summary>
        /// Hue 0, saturation 0 and lightness 0.5, which is a mid gray until the board is touched.
        /// </summary>
        private double[] _tempHsl = new double[] { 0, 0, 0.5 };
        public SkinSwitchWin()
        {
            InitializeComponent();
            this.Closing += new CancelEventHandler(SkinSwitchWin_Closing);
        }

        void SkinSwitchWin_Closing(object sender, CancelEventArgs e)
        {
            if (_CurrBursh != null)
            {
                // Same format as passed to SetBaseStyle; a SolidColorBrush's ToString gives its
                // color as #AARRGGBB.
                IsolatedStorageHelper.BaseSystemStyle = _CurrBursh.ToString() + "@" + _TextBursh.ToString();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
                return;

            if (btn.Tag == null)
                return;
            _TextBursh = btn.Tag.ToString().ToInt();
            // The cast requires the preset button's Background to be a SolidColorBrush.
            _CurrBursh = (SolidColorBrush)btn.Background;

            string type = _CurrBursh.ToString() + "@" + _TextBursh.ToString();
            App.SetBaseStyle(type, slOpacity.Value);
        }

        private void slOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_CurrBursh == null)
                return;

            string type = _CurrBursh.ToString() + "@" + _TextBursh.ToString();
            App.SetBaseStyle(type, slOpacity.Value);
        }

        private void Picker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handles the press as a move at once, so a single click picks a color without
            // dragging.
            _isBoardMouseDown = true;
            RootVisual_MouseMove(sender, e);
        }
        private void Picker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends whichever drag was active.
            _isBoardMouseDown = false;
            _isGradientMouseDown = false;
        }
        private void RootVisual_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isBoardMouseDown)
            {
                var boardWidth = ColorBoard.ActualWidth;
                var boardHeight = ColorBoard.ActualHeight;
                var x = e.GetPosition(ColorBoard).X;
                var y = e.GetPosition(ColorBoard).Y;

                // The x position sets hue and the y position sets saturation, stored at index 1.
                // For example, on a 200x100 board, a click at (100,25) gives hue 179.5 and
                // saturation 0.75.
                var s = x / boardWidth;
                s = Math.Min(1, Math.Max(0, s));
                var l = 1 - y / boardHeight;
                l = Math.Min(1, Math.Max(0, l));
                // The picker is repositioned from the clamped values, so it stays on the board
                // even when the mouse leaves it.
                Picker.SetValue(Canvas.LeftProperty, s * boardWidth);
                Picker.SetValue(Canvas.TopProperty, (1 - l) * boardHeight);
                _tempHsl[0] = s * 359;
                _tempHsl[1] = l;
                showColor(_tempHsl);
            }
            else if (_isGradientMouseDown)
            {
                var gradientHeight = Gradient.ActualHeight;
                var y = e.GetPosition(Gradient).Y;
                var l = 1 - y / gradientHeight;
                l = Math.Min(1, Math.Max(0, l));

                // The picker's own height is subtracted, so at lightness 0 it sits at the bottom
                // of the strip rather than below it.
                LightPicker.SetValue(Canvas.TopProperty, (1 - l) * (gradientHeight - LightPicker.ActualHeight));
                _tempHsl[2] = l;
                showColor(_tempHsl);
            }

        }

        private void showColor(double[] hsl2)
        {
            // The current brush uses the chosen lightness, while the strip's box is painted at
            // lightness 0.5 to show the bare hue and saturation.
            var RGB = hslToRgb(hsl2[0], hsl2[1], hsl2[2]);

            _CurrBursh = new SolidColorBrush(Color.FromArgb(255, (byte)RGB[0], (byte)RGB[1], (byte)RGB[2]));
            var RGBGradient = hslToRgb(hsl2[0], hsl2[1], 0.5);
            GradientBox.Background = new SolidColorBrush(Color.FromArgb(255, (byte)RGBGradient[0], (byte)RGBGradient[1], (byte)RGBGradient[2]));
            string type = _CurrBursh.ToString() + "@" + _TextBursh.ToString();
            App.SetBaseStyle(type, slOpacity.Value);
        }
        /// <summary>
        /// Standard HSL conversion: q2 is the upper channel level and q1 = 2L - q2 the lower one.
        /// For H=0, S=1, L=0.5, q2 is 1 and q1 is 0; red uses hue 120 and returns 1, green uses hue
        /// 0 and returns 0, blue uses hue -120, wraps to 240 and returns 0, giving 255,0,0.
        /// </summary>
        private double[] hslToRgb(double H, double S, double L)
        {
            double[] rgb = new double[3];
            double q1 = 0, q2 = 0;
            if (L <= 0.5)
            {
                q2 = L * (1 + S);
            }
            else
            {
                q2 = ((L + S) - (L * S));
            }
            q1 = 2 * L - q2;
            // Zero saturation gives gray, with all three channels equal to the lightness.
            if (S == 0)
            {
                rgb[0] = L;
                rgb[1] = L;
                rgb[2] = L;
            }
            else
            {
                rgb[0] = toRgb(q1, q2, H + 120);
                rgb[1] = toRgb(q1, q2, H);
                rgb[2] = toRgb(q1, q2, H - 120);
            }
            // Scaled to 0 to 255; the byte casts in showColor drop the fraction.
            rgb[0] = rgb[0] * 255;
            rgb[1] = rgb[1] * 255;
            rgb[2] = rgb[2] * 255;
            return rgb;
        }
        private double toRgb(double q1, double q2, double hue)
        {
            // A single wrap is enough, because callers pass H+120 or H-120 with H in 0 to 359, a
            // range of -120 to 479.
            if (hue > 360)
                hue -= 360;
            if (hue < 0)
                hue += 360;
            // Piecewise ramp: rising over 0 to 60, flat at q2 up to 180, falling to 240, and q1
            // for the rest of the circle.
            if (hue < 60)
                return q1 + (q2 - q1) * hue / 60;
            if (hue < 180)
                return q2;
            if (hue < 240)
                return q1 + (q2 - q1) * (240 - hue) / 60;
            return q1;
        }

        private void ColorBoard_MouseMove(object sender, MouseEventArgs e)
        {
            // Forwards only during a board drag. Gradient_MouseMove forwards every move, and
            // RootVisual_MouseMove ignores it when neither flag is set.
            if (_isBoardMouseDown)
            {
                RootVisual_MouseMove(sender, e);
            }
        }

        private void Gradient_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks a strip drag and applies the click position at once.
            _isGradientMouseDown = true;
            RootVisual_MouseMove(sender, e);

        }

        private void Gradient_MouseMove(object sender, MouseEventArgs e)
        {
            RootVisual_MouseMove(sender, e);
        }
    }
}
