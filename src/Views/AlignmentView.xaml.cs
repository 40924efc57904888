/*
 * Fits the largest rectangle with the background image's 1080 by 1920 aspect ratio inside the
 * device's width and available height, and centres pnlMain at that size. Every other control is
 * sized as a fixed fraction of the fitted width or height. This runs on each layout change, which
 * also marks the view model as loaded.
 */
#nullable enable

using System;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

using DalbeTix.ViewModels;

namespace DalbeTix.Views;

public partial class AlignmentView : ContentView
{
    /// <summary>
    /// Only the ratio of these two is used, as the target aspect ratio; the scale fields below are
    /// fractions of the fitted width or height.
    /// </summary>
    double _backgroundImageWidth = 1080;
    double _backgroundImageHeight = 1920;
    
    double _axisDirectionButtonScale = 0.21739130434;
    double _axisDirectionLabelWidthScale = 0.6038647343;
    double _axisDirectionLabelHeightScale = 0.04076086956;
    
    double _startAccelerometerButtonScale = 0.31400966183;
    
    double _measurementResultLabelWidthScale = 0.29900000000000004;
    double _measurementResultLabelHeightScale = 0.0679347826;
    
    double _measurementSpeedLabelWidthScale = 0.26570048309;
    double _measurementSpeedLabelHeightScale = 0.08152173913;

    double _intervalButtonScale = 0.14492753623;

    public AlignmentView()
    {
        InitializeComponent();
        // The handler runs on every layout change, not once, so sizes are recomputed each time the
        // view is laid out.
        LayoutChanged += AlignmentView_LayoutChanged;
    }
    
    void AlignmentView_LayoutChanged(object? sender, System.EventArgs e)
    {   
        ((AlignmentViewModel)BindingContext).Loaded = true;

        double backgroundImageScaledWidth = 0;
        double backgroundImageScaledHeight = 0;
        
        // Figure out the true screen resolution of this device 
        var displayInfo = DeviceDisplay.MainDisplayInfo;
        // Dividing the pixel width by density gives the width in device-independent units, the
        // units the layout bounds use.
        double dWidth = displayInfo.Width / displayInfo.Density;
        // Height comes from the registered IDisplayInfoService and must share dWidth's units for
        // the ratio below to hold.
        double dHeight = DependencyService.Get<DependencyServices.IDisplayInfoService>()!.GetAvailableScreenHeight();

        // If dHeight is zero this is infinite, or NaN when both are zero; the check below then
        // fails and both fitted sizes come out as 0.
        double screenScaledWidth = dWidth / dHeight;
        
        double imageScaleFactorWidth = _backgroundImageWidth / _backgroundImageHeight;

        // A screen narrower than the image ratio fits by width and leaves space above and below;
        // otherwise it fits by height. Example: 411 by 800 gives 0.514 < 0.5625, so the width is
        // 411 and the height is 411 / 0.5625 ≈ 730.7. A 500 by 800 screen gives 0.625, so the
        // height is 800 and the width is 450.
        if(screenScaledWidth < imageScaleFactorWidth)
        {
            backgroundImageScaledWidth = dWidth;
            backgroundImageScaledHeight = dWidth / imageScaleFactorWidth;
        }
        else
        {
            backgroundImageScaledWidth = dHeight * imageScaleFactorWidth;
            backgroundImageScaledHeight = dHeight;
        }
        
        AbsoluteLayout.SetLayoutBounds(pnlMain, new Rect(0.5, 0.5, backgroundImageScaledWidth, backgroundImageScaledHeight));
        AbsoluteLayout.SetLayoutFlags(pnlMain, AbsoluteLayoutFlags.PositionProportional);

        // Square buttons use the fitted width for both sides so they stay square; at width 411
        // each axis button is about 89.35 units across.
        AbsoluteLayout.SetLayoutBounds(btnLeftAxis, new Rect(.01, .04, backgroundImageScaledWidth * _axisDirectionButtonScale, backgroundImageScaledWidth * _axisDirectionButtonScale));
        AbsoluteLayout.SetLayoutBounds(lblMeasurementDirection, new Rect(.5, .02, backgroundImageScaledWidth * _axisDirectionLabelWidthScale, backgroundImageScaledHeight * _axisDirectionLabelHeightScale));
        AbsoluteLayout.SetLayoutBounds(btnRightAxis, new Rect(.99, .04, backgroundImageScaledWidth * _axisDirectionButtonScale, backgroundImageScaledWidth * _axisDirectionButtonScale));

        AbsoluteLayout.SetLayoutBounds(btnStartAccelerometerFrontLeft, new Rect(0, 0.3, backgroundImageScaledWidth * _startAccelerometerButtonScale, backgroundImageScaledWidth * _startAccelerometerButtonScale));
        AbsoluteLayout.SetLayoutBounds(btnStartAccelerometerFrontRight, new Rect(1, .3, backgroundImageScaledWidth * _startAccelerometerButtonScale, backgroundImageScaledWidth * _startAccelerometerButtonScale));
        AbsoluteLayout.SetLayoutBounds(btnStartAccelerometerRearLeft, new Rect(0, 0.8, backgroundImageScaledWidth * _startAccelerometerButtonScale, backgroundImageScaledWidth * _startAccelerometerButtonScale));
        AbsoluteLayout.SetLayoutBounds(btnStartAccelerometerRearRight, new Rect(1, .8, backgroundImageScaledWidth * _startAccelerometerButtonScale, backgroundImageScaledWidth * _startAccelerometerButtonScale));

        // Labels scale their width and height separately, against the fitted width and height;
        // only the sizes follow the image, while the X and Y values are constants.
        AbsoluteLayout.SetLayoutBounds(lblFrontLeftValue, new Rect(0, 0.34, backgroundImageScaledWidth * _measurementResultLabelWidthScale, backgroundImageScaledHeight * _measurementResultLabelHeightScale));
        AbsoluteLayout.SetLayoutBounds(lblFrontRightValue, new Rect(1, 0.34, backgroundImageScaledWidth * _measurementResultLabelWidthScale, backgroundImageScaledHeight * _measurementResultLabelHeightScale));
        AbsoluteLayout.SetLayoutBounds(lblRearLeftValue, new Rect(0, 0.76, backgroundImageScaledWidth * _measurementResultLabelWidthScale, backgroundImageScaledHeight * _measurementResultLabelHeightScale));
        AbsoluteLayout.SetLayoutBounds(lblRearRightValue, new Rect(1, 0.76, backgroundImageScaledWidth * _measurementResultLabelWidthScale, backgroundImageScaledHeight * _measurementResultLabelHeightScale));

        AbsoluteLayout.SetLayoutBounds(lblMeasurementIntervalTitle, new Rect(0, 1, backgroundImageScaledWidth * _measurementSpeedLabelWidthScale, backgroundImageScaledHeight * _measurementSpeedLabelHeightScale));
        // The interval controls all share a Y of 1 and differ only in X and size.
        AbsoluteLayout.SetLayoutBounds(btnMeasurementIntervalDown, new Rect(.35, 1, backgroundImageScaledWidth * _intervalButtonScale, backgroundImageScaledWidth * _intervalButtonScale));
        AbsoluteLayout.SetLayoutBounds(btnMeasurementIntervalUp, new Rect(.65, 1, backgroundImageScaledWidth * _intervalButtonScale, backgroundImageScaledWidth * _intervalButtonScale));
        AbsoluteLayout.SetLayoutBounds(lblMeasurementIntervalValue, new Rect(1, 1, backgroundImageScaledWidth * _measurementSpeedLabelWidthScale, backgroundImageScaledHeight * _measurementSpeedLabelHeightScale));
        
    }
}
