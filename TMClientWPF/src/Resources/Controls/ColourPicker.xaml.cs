/*
 * Lets the user pick an RGB colour through a saturation/value square, a hue bar, per-channel text
 * boxes and a hex box, and exposes the result as a "#RRGGBB" string in SelectedColour. Internally
 * the colour is held as hue, saturation and value. Each input path updates those fields, calls
 * RefreshVisuals to redraw thumbs, swatch and text, then calls Commit to write the bound property.
 * An empty SelectedColour means no override: the default colour is displayed and an empty string
 * is written back. The _isSyncing flag stops the property callback from reloading state the
 * control itself just wrote.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TMClientWPF.Resources.Controls;

public partial class ColourPicker : UserControl
{
    /// <summary>
    /// These are the pixel sizes of the square and the hue bar; pointer positions are divided by
    /// them and thumb offsets are multiplied by them.
    /// </summary>
    private const double SvSize = 200d;
    private const double HueBarHeight = 200d;
    private const string FallbackDefaultCaption = "Using the built-in Tachomaster accent";

    private static readonly Color FallbackDefaultColour = Color.FromRgb(0xC1, 0x12, 0x1F);

    public static readonly DependencyProperty SelectedColourProperty =
        DependencyProperty.Register(
            nameof(SelectedColour),
            typeof(string),
            typeof(ColourPicker),
            new FrameworkPropertyMetadata(
                string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnSelectedColourChanged));

    public static readonly DependencyProperty DefaultColourProperty =
        DependencyProperty.Register(
            nameof(DefaultColour),
            typeof(string),
            typeof(ColourPicker),
            new FrameworkPropertyMetadata(string.Empty, OnDefaultDisplayChanged));

    public static readonly DependencyProperty DefaultCaptionProperty =
        DependencyProperty.Register(
            nameof(DefaultCaption),
            typeof(string),
            typeof(ColourPicker),
            new FrameworkPropertyMetadata(FallbackDefaultCaption, OnDefaultDisplayChanged));

    public string SelectedColour
    {
        get => (string)GetValue(SelectedColourProperty);
        set => SetValue(SelectedColourProperty, value);
    }

    public string DefaultColour
    {
        get => (string)GetValue(DefaultColourProperty);
        set => SetValue(DefaultColourProperty, value);
    }

    public string DefaultCaption
    {
        get => (string)GetValue(DefaultCaptionProperty);
        set => SetValue(DefaultCaptionProperty, value);
    }

    private double _hue;
    private double _saturation;
    private double _value;
    /// <summary>
    /// True when the user has chosen an explicit colour. False means the displayed colour is the
    /// default and Commit writes an empty string.
    /// </summary>
    private bool _hasOverride;
    /// <summary>
    /// Set while the control writes its own text boxes or SelectedColour, so the change and focus
    /// handlers ignore those writes.
    /// </summary>
    private bool _isSyncing;

    public ColourPicker()
    {
        InitializeComponent();

        // This is needed because the change callback does not fire while SelectedColour keeps its
        // empty default, which would leave the visuals unset.
        Loaded += (_, _) => LoadFromHex(SelectedColour);
    }

    private static void OnSelectedColourChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var picker = (ColourPicker)d;
        if (picker._isSyncing) return;
        picker.LoadFromHex(e.NewValue as string);
    }

    private static void OnDefaultDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var picker = (ColourPicker)d;
        if (picker._isSyncing) return;
        // Only a picker without an override follows the new default colour; an explicit choice is
        // kept, though the caption is still refreshed.
        if (!picker._hasOverride)
        {
            (picker._hue, picker._saturation, picker._value) = RgbToHsv(picker.ResolveDefaultDisplayColour());
        }
        picker.RefreshVisuals();
    }

    /// <summary>
    /// The colour shown in place of the override: the live theme default when the consumer
    /// supplies one, otherwise the built-in Tachomaster accent.
    /// </summary>
    private Color ResolveDefaultDisplayColour()
    {
        return TryParseHex(DefaultColour, out var defaultColour) ? defaultColour : FallbackDefaultColour;
    }

    private void LoadFromHex(string? hex)
    {
        if (TryParseHex(hex, out var colour))
        {
            _hasOverride = true;
            (_hue, _saturation, _value) = RgbToHsv(colour);
        }
        else
        {
            _hasOverride = false;
            (_hue, _saturation, _value) = RgbToHsv(ResolveDefaultDisplayColour());
        }

        RefreshVisuals();
    }

    private void RefreshVisuals()
    {
        var current = HsvToRgb(_hue, _saturation, _value);

        SvHueRect.Fill = new SolidColorBrush(HsvToRgb(_hue, 1d, 1d));
        // Thumbs are offset by half their size so their centres sit on the point; saturation 0.5
        // puts the thumb's left edge at 100 minus half its width.
        Canvas.SetLeft(SvThumb, _saturation * SvSize - SvThumb.Width / 2d);
        Canvas.SetTop(SvThumb, (1d - _value) * SvSize - SvThumb.Height / 2d);
        // Hue maps linearly down the bar, so 180 degrees lands at 100 pixels.
        Canvas.SetTop(HueThumb, _hue / 360d * HueBarHeight - HueThumb.Height / 2d);

        PreviewSwatch.Background = new SolidColorBrush(current);

        var hex = ToHex(current);
        _isSyncing = true;
        RTextBox.Text = current.R.ToString(CultureInfo.InvariantCulture);
        GTextBox.Text = current.G.ToString(CultureInfo.InvariantCulture);
        BTextBox.Text = current.B.ToString(CultureInfo.InvariantCulture);
        // The hex box stays empty while the default is shown, so it reads as no override rather
        // than as a chosen colour.
        HexTextBox.Text = _hasOverride ? hex : string.Empty;
        _isSyncing = false;

        PreviewLabel.Text = _hasOverride ? hex : DefaultCaption;
    }

    private void Commit()
    {
        var hex = _hasOverride ? ToHex(HsvToRgb(_hue, _saturation, _value)) : string.Empty;

        // The guard keeps OnSelectedColourChanged from re-deriving HSV from the rounded hex.
        // Otherwise a grey would reset the hue to 0 and the thumbs would jump.
        _isSyncing = true;
        SelectedColour = hex;
        _isSyncing = false;
    }

    private void SvCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Capturing the mouse keeps the drag tracking after the pointer leaves the square. Commit
        // runs only on release, so the bound value changes once per drag.
        SvCanvas.CaptureMouse();
        SetSvFromPoint(e.GetPosition(SvCanvas));
    }

    private void SvCanvas_MouseMove(object sender, MouseEventArgs e)
    {
        if (SvCanvas.IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
            SetSvFromPoint(e.GetPosition(SvCanvas));
    }

    private void SvCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        SvCanvas.ReleaseMouseCapture();
        Commit();
    }

    private void SetSvFromPoint(Point point)
    {
        // Clamping pins points dragged past the edges to the border; x = 250 gives saturation 1. Y
        // grows downward, so the top edge is value 1.
        _saturation = Clamp01(point.X / SvSize);
        _value = Clamp01(1d - point.Y / SvSize);
        _hasOverride = true;
        RefreshVisuals();
    }

    private void HueCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        HueCanvas.CaptureMouse();
        SetHueFromPoint(e.GetPosition(HueCanvas));
    }

    private void HueCanvas_MouseMove(object sender, MouseEventArgs e)
    {
        if (HueCanvas.IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
            SetHueFromPoint(e.GetPosition(HueCanvas));
    }

    private void HueCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        HueCanvas.ReleaseMouseCapture();
        Commit();
    }

    private void SetHueFromPoint(Point point)
    {
        // The top of the bar is 0 degrees and the bottom 360; y = 50 gives 90 degrees.
        _hue = Clamp01(point.Y / HueBarHeight) * 360d;
        _hasOverride = true;
        RefreshVisuals();
    }

    private void ChannelTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
            CommitChannels();
    }

    private void ChannelTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (!_isSyncing) CommitChannels();
    }

    /// <summary>
    /// Unparseable channel text counts as 0, so a bad entry still yields a colour instead of being
    /// rejected.
    /// </summary>
    private void CommitChannels()
    {
        (_hue, _saturation, _value) = RgbToHsv(Color.FromRgb(
            ParseChannel(RTextBox.Text),
            ParseChannel(GTextBox.Text),
            ParseChannel(BTextBox.Text)));

        _hasOverride = true;
        RefreshVisuals();
        Commit();
    }

    private void HexTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
            CommitHex();
    }

    private void HexTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (!_isSyncing) CommitHex();
    }

    private void CommitHex()
    {
        var text = HexTextBox.Text;

        // An empty hex box clears the override. Non-empty text that fails to parse leaves the
        // state unchanged, and the refresh then rewrites the box with the current value.
        if (string.IsNullOrWhiteSpace(text))
        {
            _hasOverride = false;
            (_hue, _saturation, _value) = RgbToHsv(ResolveDefaultDisplayColour());
        }
        else if (TryParseHex(text, out var colour))
        {
            _hasOverride = true;
            (_hue, _saturation, _value) = RgbToHsv(colour);
        }

        RefreshVisuals();
        Commit();
    }

    private void UseDefaultButton_Click(object sender, RoutedEventArgs e)
    {
        _hasOverride = false;
        (_hue, _saturation, _value) = RgbToHsv(ResolveDefaultDisplayColour());

        RefreshVisuals();
        Commit();
    }

    private static bool TryParseHex(string? hex, out Color colour)
    {
        colour = default;
        if (string.IsNullOrWhiteSpace(hex))
            return false;

        // Accepts exactly six hex digits with an optional leading "#": " #1A2B3C " gives R 0x1A, G
        // 0x2B, B 0x3C. Three- or eight-digit forms return false.
        var trimmed = hex.Trim();
        if (trimmed.StartsWith("#", StringComparison.Ordinal))
            trimmed = trimmed[1..];

        if (trimmed.Length != 6)
            return false;

        if (!uint.TryParse(trimmed, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            return false;

        colour = Color.FromRgb(
            (byte)((value >> 16) & 0xFF),
            (byte)((value >> 8) & 0xFF),
            (byte)(value & 0xFF));
        return true;
    }

    private static string ToHex(Color colour)
    {
        return $"#{colour.R:X2}{colour.G:X2}{colour.B:X2}";
    }

    private static byte ParseChannel(string? text)
    {
        // Out-of-range numbers clamp, so "300" gives 255 and "-5" gives 0; non-numeric text gives
        // 0.
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)
            ? (byte)Math.Clamp(value, 0, 255)
            : (byte)0;
    }

    private static double Clamp01(double value) => Math.Clamp(value, 0d, 1d);

    private static Color HsvToRgb(double hue, double saturation, double value)
    {
        // Wraps any hue into 0 to under 360, so -30 becomes 330 and 360 becomes 0. This keeps
        // huePrime below 6, leaving the default case to cover sector 5.
        hue = ((hue % 360d) + 360d) % 360d;

        var chroma = value * saturation;
        var huePrime = hue / 60d;
        // Worked example: hue 120, saturation 1 and value 1 give chroma 1, huePrime 2, secondary 0
        // and case 2, so the result is pure green (0, 255, 0).
        var secondary = chroma * (1d - Math.Abs((huePrime % 2d) - 1d));
        var match = value - chroma;

        double red = 0d, green = 0d, blue = 0d;
        switch ((int)huePrime)
        {
            case 0: red = chroma; green = secondary; break;
            case 1: red = secondary; green = chroma; break;
            case 2: green = chroma; blue = secondary; break;
            case 3: green = secondary; blue = chroma; break;
            case 4: red = secondary; blue = chroma; break;
            default: red = chroma; blue = secondary; break;
        }

        return Color.FromRgb(
            (byte)Math.Round((red + match) * 255d),
            (byte)Math.Round((green + match) * 255d),
            (byte)Math.Round((blue + match) * 255d));
    }

    private static (double Hue, double Saturation, double Value) RgbToHsv(Color colour)
    {
        var red = colour.R / 255d;
        var green = colour.G / 255d;
        var blue = colour.B / 255d;

        var max = Math.Max(red, Math.Max(green, blue));
        var min = Math.Min(red, Math.Min(green, blue));
        var chroma = max - min;

        double hue = 0d;
        // Greys have zero chroma and get hue 0, which is why drags keep their own hue fields
        // instead of reading hue back from the colour.
        if (chroma > 0d)
        {
            if (max == red)
                hue = 60d * (((green - blue) / chroma) % 6d);
            else if (max == green)
                hue = 60d * (((blue - red) / chroma) + 2d);
            else
                hue = 60d * (((red - green) / chroma) + 4d);
        }

        // The red-max branch can go negative: (255, 0, 128) gives about (0 - 0.5) / 1 = -0.5,
        // times 60 is about -30, corrected to about 330.
        if (hue < 0d) hue += 360d;

        // Black has max 0, so saturation is set to 0 instead of dividing by zero.
        var saturation = max <= 0d ? 0d : chroma / max;
        return (hue, saturation, max);
    }
}
