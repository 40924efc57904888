/*
 * Fits a panel with the background image's aspect ratio inside the device's main display and sizes
 * the buttons and labels in proportion to it. On each layout change it finds the largest width and
 * height with that ratio that fit the screen, centers pnlMain at that size, then sizes each
 * control as a fraction of it.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Devices;
using DalbeTix.ViewModels;

namespace DalbeTix.Views;

public partial class ToeInView : ContentView
{
    /// <summary>
    /// Only the ratio of these values is used, 1440/2080 ≈ 0.692.
    /// </summary>
    double _backgroundImageWidth = 1440;
    double _backgroundImageHeight = 2080;
    double _inputWidthAspectRatio = 0.260869565208;
    double _inputHeightAspectRatio = 0.050167224080;
    double _labelWidthAspectRatio = 0.434782608696;
    double _labelHeightAspectRatio = 0.0635451505;

    public ToeInView()
    {
        InitializeComponent();
        LayoutChanged += ToeInView_LayoutChanged;
    }

    private void ToeInView_LayoutChanged(object? sender, EventArgs e)
    {
        double w = 0;
        double h = 0;
        var displayInfo = DeviceDisplay.Current.MainDisplayInfo;
        // Dividing by Density turns physical pixels into the device-independent units that layout
        // uses.
        double dw = displayInfo.Width / displayInfo.Density;
        double dh = displayInfo.Height / displayInfo.Density;
        double screenAspectRatio = dw / dh;
        double backgroundImageAspectRatio = _backgroundImageWidth / _backgroundImageHeight;
        // A screen narrower than the image is limited by its width: for 390x844, 0.462 < 0.692, so
        // w=390 and h≈563.3. Otherwise the height fills the screen and the width is derived from
        // it.
        if (screenAspectRatio < backgroundImageAspectRatio)
        {
            w = dw;
            h = dw / backgroundImageAspectRatio;
        }
        else
        {
            w = dh * backgroundImageAspectRatio;
            h = dh;
        }

        AbsoluteLayout.SetLayoutFlags(pnlMain, AbsoluteLayoutFlags.PositionProportional);
        // PositionProportional makes 0.5, 0.5 center the panel, while w and h stay absolute sizes.
        AbsoluteLayout.SetLayoutBounds(pnlMain, new Rect(0.5, 0.5, w, h));

        //----アスペクト比調整
        AbsoluteLayout.SetLayoutBounds(btnFrontForward, new Rect(0.5, 0.21, w * _inputWidthAspectRatio, h * _inputHeightAspectRatio));

        // For w=390 this label is 390*0.4348≈169.6 wide.
        AbsoluteLayout.SetLayoutBounds(lblFrontToe, new Rect(0.5, 0.37, w * _labelWidthAspectRatio, h * _labelHeightAspectRatio));

        AbsoluteLayout.SetLayoutBounds(btnFrontBackward, new Rect(0.5, 0.465, w * _inputWidthAspectRatio, h * _inputHeightAspectRatio));

        AbsoluteLayout.SetLayoutBounds(btnRearForward, new Rect(0.5, 0.705, w * _inputWidthAspectRatio, h * _inputHeightAspectRatio));

        AbsoluteLayout.SetLayoutBounds(lblRearToe, new Rect(0.5, 0.865, w * _labelWidthAspectRatio, h * _labelHeightAspectRatio));

        AbsoluteLayout.SetLayoutBounds(btnRearBackward, new Rect(0.5, 0.96, w * _inputWidthAspectRatio, h * _inputHeightAspectRatio));
    }
}
