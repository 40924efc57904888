/*
 * Turns accelerometer readings into a tilt angle for each of four wheels and keeps the values so
 * they can be saved as history. A per-wheel start command sets a target and turns
 * AccelerationWorking on. That setter starts the sensor and refreshes the enabled state of every
 * command. Each reading that passes the Interval throttle becomes RealTimeValue, which copies the
 * signed ConvertedValue into the targeted wheel. Calibrate stores an offset that later readings
 * add before wrapping back into -180..180. The four values are written to
 * MeasurementHistoryRepository by the Save command, or by a "SaveAlignment" message once Loaded is
 * true.
 */
using System;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Accessibility;
using DalbeTix.DependencyServices;
using DalbeTix.Database;
using DalbeTix.Libs;

namespace DalbeTix.ViewModels
{
    public class AlignmentViewModel : BaseViewModel
    {
        /// <summary>
        /// Only one member is ever assigned to _target at a time. SetConvertedValue compares by
        /// equality, while the can-execute checks use HasFlag.
        /// </summary>
        [Flags]
        private enum TargetCamber
        {
            None = 0,
            FrontLeft = 1,
            FrontRight = 2,
            RearLeft = 4,
            RearRight = 8,
        }

        /// <summary>
        /// Wheel that accepted readings are copied into; with None, readings only update
        /// RealTimeValue.
        /// </summary>
        private TargetCamber _target;


        public Command LeftAxisMeasurement { get; }
        public Command RightAxisMeasurement { get; }
        public Command Menu { get; }
        public Command StartAccelerometer { get; }
        public Command StartAccelerometerFrontLeft { get; }
        public Command StartAccelerometerFrontRight { get; }
        public Command StartAccelerometerRearLeft { get; }
        public Command StartAccelerometerRearRight { get; }
        public Command Calibrate { get; }

        public Command SwipeLeft { get; }

        public Command FrontLeft { get; }
        public Command FrontRight { get; }

        public Command RearLeft { get; }
        public Command RearRight { get; }

        public Command Clear { get; }
        public Command Save { get; }

        public Command MeasurementIntervalDown { get; }
        public Command MeasurementIntervalUp { get; }

        public AlignmentViewModel()
        {
            // MainPageのメニュー選択通知の受信
            // 計測結果の保存
            MessagingCenter.Subscribe<string>(this, "MainPageCommand", value =>
            {
                // Messages are ignored until some caller sets Loaded to true, so an early save
                // request writes nothing.
                if (!Loaded)
                    return;

                if (value == "SaveAlignment")
                {
                    // Builds the same record as the Save command, with the timestamp in UTC, but
                    // sends no completion message; any other message value does nothing.
                    var repo = new MeasurementHistoryRepository();
                    var item = new MeasurementHistoryItem
                    {
                        FrontLeft = FrontLeftValue,
                        FrontRight = FrontRightValue,
                        RearLeft = RearLeftValue,
                        RearRight = RearRightValue,
                        CreatedAt = DateTime.Now.ToUniversalTime(),
                        Delete = false,
                    };
                    repo.SaveItem(item);
                }
                return;
            });





            // Only these two commands keep LeftAxis and RightAxis opposite. Each setter raises its
            // own image and direction notifications.
            LeftAxisMeasurement = new Command(() => { RightAxis = false; LeftAxis = true; });
            RightAxisMeasurement = new Command(() => { RightAxis = true; LeftAxis = false; });

            // Accelerometer.ReadingChanged is a static event, so each constructed instance
            // attaches one more handler, which runs whenever the sensor is started.
            Accelerometer.ReadingChanged += (sender, e) =>
            {
                // The lock keeps the throttle test and the update of _prevDisplayTime together if
                // readings overlap.
                lock (this)
                {
                    // A reading is dropped unless at least Interval milliseconds have passed since
                    // the last accepted one; with the default 1000, roughly one reading per second
                    // gets through.
                    if (_prevDisplayTime > DateTime.Now.AddMilliseconds(Interval * -1))
                        return;

                    double deg = 0;

                    var data = e.Reading;
                    var x = data.Acceleration.X;
                    var y = data.Acceleration.Y;
                    var z = data.Acceleration.Z;

                    // Dividing by the vector length makes pitch and roll unit-free, and z enters
                    // only through this length. An all-zero reading gives NaN here.
                    var base_ = Math.Sqrt(x * x + y * y + z * z);

                    var pitch = x / base_ * -1;
                    var roll = y / base_ * -1;
                    var yaw = z / base_;

                    // The ±180 shift maps atan2's result into -180..180. For example, x = -9.8 and
                    // y = 0 give pitch 1, atan2 90 and a result of -90, while x = 9.8 gives pitch
                    // -1, atan2 -90 and a result of 90.
                    if (0 < pitch)
                    {
                        deg = Math.Atan2(pitch, roll) * (180 / Math.PI) - 180;
                    }
                    else
                    {
                        deg = Math.Atan2(pitch, roll) * (180 / Math.PI) + 180;
                    }

                    // The uncalibrated angle goes straight into the field, so no change is raised
                    // for RealTimeRawValue. Calibrate reads this field to compute its offset.
                    _RealTimeRawValue = deg;

                    // The offset is zero until a calibration is accepted.
                    deg += CalibrateValue;

                    // Wraps the value back into range after the offset is added. For example, 190
                    // becomes -170 and -190 becomes 170.
                    if (deg > 180)
                    {
                        deg = -180 + (deg - 180);
                    }
                    if (deg < -180)
                    {
                        deg = 180 - (-180 - deg);
                    }

                    // The setter ignores changes smaller than one decimal place and otherwise
                    // forwards the value to the targeted wheel.
                    RealTimeValue = deg;

                    // Only an accepted reading restarts the interval.
                    _prevDisplayTime = DateTime.Now;
                }

            };

            // Sends the message AlignmentViewCommand with the string Menu as its sender payload.
            Menu = new Command(() =>
            {
                // 計測メニュー表示を通知する
                MessagingCenter.Send<string>("Menu", "AlignmentViewCommand");
            });

            // Toggles measuring without choosing a wheel, so _target is left unchanged; while it
            // is None, readings update only the live value.
            StartAccelerometer = new Command(() => {
                if (AccelerationWorking == false)
                {
                    AccelerationWorking = true;
                }
                else
                {
                    AccelerationWorking = false;
                }
            });

            // The target is set before AccelerationWorking turns on, because that setter
            // re-evaluates every command's CanExecute and must see the new target to disable the
            // other wheels' start buttons. Pressing again stops the sensor and clears the target.
            StartAccelerometerFrontLeft = new Command(
                () => {
                    if (AccelerationWorking == false)
                    {
                        _target = TargetCamber.FrontLeft;
                        AccelerationWorking = true;
                    }
                    else
                    {
                        AccelerationWorking = false;
                        _target = TargetCamber.None;
                    }
                },
                CanCallMeasurementButtonFrontLeft);

            // Same toggle as the front-left command, applied to the front-right wheel.
            StartAccelerometerFrontRight = new Command(
                () => {
                    if (AccelerationWorking == false)
                    {
                        _target = TargetCamber.FrontRight;
                        AccelerationWorking = true;
                    }
                    else
                    {
                        AccelerationWorking = false;
                        _target = TargetCamber.None;
                    }
                },
                CanCallMeasurementButtonFrontRight);

            // Same toggle as the front-left command, applied to the rear-left wheel.
            StartAccelerometerRearLeft = new Command(
                () => {
                    if (AccelerationWorking == false)
                    {
                        _target = TargetCamber.RearLeft;
                        AccelerationWorking = true;
                    }
                    else
                    {
                        AccelerationWorking = false;
                        _target = TargetCamber.None;
                    }
                },
                CanCallMeasurementButtonRearLeft);

            // Same toggle as the front-left command, applied to the rear-right wheel.
            StartAccelerometerRearRight = new Command(
                () => {
                    if (AccelerationWorking == false)
                    {
                        _target = TargetCamber.RearRight;
                        AccelerationWorking = true;
                    }
                    else
                    {
                        AccelerationWorking = false;
                        _target = TargetCamber.None;
                    }
                },
                CanCallMeasurementButtonRearRight);


            // Stops the sensor, keeps the current signed value for this wheel and clears the
            // target.
            FrontLeft = new Command(
                () =>
                {
                    // Stopping first leaves _RealTimeValue at the last accepted reading, which
                    // ConvertedValue then signs for the current axis.
                    AccelerationWorking = false;
                    FrontLeftValue = ConvertedValue;
                    _target = TargetCamber.None;
                },
                CanCallMeasurementButtons);

            FrontRight = new Command(
                () =>
                {
                    AccelerationWorking = false;
                    FrontRightValue = ConvertedValue;
                    _target = TargetCamber.None;
                 },
                CanCallMeasurementButtons);
            RearLeft = new Command(
                () =>
                {
                    AccelerationWorking = false;
                    RearLeftValue = ConvertedValue;
                    _target = TargetCamber.None;
                },
                CanCallMeasurementButtons);

            RearRight = new Command(
                () =>
                {
                    AccelerationWorking = false;
                    RearRightValue = ConvertedValue;
                    _target = TargetCamber.None;
                },
                CanCallMeasurementButtons);

            // Picks the offset that makes the current raw angle read exactly 90 on the left axis
            // or -90 on the right. For example, raw -87.5 on the left axis gives an offset of
            // 177.5, and ConvertedValue then shows -90. The CalibrateValue setter refuses the
            // offset unless measuring.
            Calibrate = new Command(() =>
                {
                    double axis_by = -90 - _RealTimeRawValue;
                    if (LeftAxis)
                        axis_by = 90 - _RealTimeRawValue;

                    CalibrateValue = axis_by;
                },
                CanCallAdjust);

            // First throws if no shell item's title equals the translated toe-in label, so the
            // shell titles must use the same translation key.
            SwipeLeft = new Command(() =>
                {
                    // 【トーイン測定】へ標示切換
                    var toein_item = App.AppInstance.MainAppShell.Items.First(item => item.Title == App.Translate.GetStringById("Measurement of the toe"));
                    App.AppInstance.MainAppShell.CurrentItem = toein_item;
                },
                CanCallAdjust);

            // Resets only the four wheel values; the calibration offset and the target are kept.
            Clear = new Command(
                () => 
                {
                    FrontLeftValue = 0;
                    FrontRightValue = 0;
                    RearLeftValue = 0;
                    RearRightValue = 0;
                });
            // Writes a new history row from the current values, then sends AlignmentViewCommand
            // with Save as the payload.
            Save = new Command(
                () => {
                    var repo = new MeasurementHistoryRepository();
                    var item = new MeasurementHistoryItem
                    {
                        FrontLeft = FrontLeftValue,
                        FrontRight = FrontRightValue,
                        RearLeft = RearLeftValue,
                        RearRight = RearRightValue,
                        CreatedAt = DateTime.Now.ToUniversalTime(),
                        Delete = false,
                    };
                    repo.SaveItem(item);

                    // 計測結果を保存完了の通知
                    MessagingCenter.Send<string>("Save", "AlignmentViewCommand");

                });

            // The lower bound is 100 ms: from 200, one press gives 100, and further presses do
            // nothing. MeasurementIntervalUp has no upper bound.
            MeasurementIntervalDown = new Command(
                () =>
                {
                    if (100 >= Interval)
                        return;

                    Interval -= 100.0;
                });
            MeasurementIntervalUp = new Command(
                () =>
                {
                    Interval += 100.0;
                });
        }

        /// <summary>
        /// Gate for the MainPageCommand save message; it is set from outside and defaults to false.
        /// </summary>
        public bool Loaded
        {
            get => _Loaded;
            set { _Loaded = value; }
        }
        bool _Loaded = false;

        /// <summary>
        /// Returns a new image source on each read; the LeftAxis setter raises the change that
        /// makes bindings read it again.
        /// </summary>
        public object LeftAxisImageSource
        {
            get
            {
                if (LeftAxis)
                {
                    return ImageSource.FromFile("left_on.png");
                }
                else
                {
                    return ImageSource.FromFile("left_off.png");
                }
            }
        }
        public object RightAxisImageSource
        {
            get
            {
                if (RightAxis)
                {
                    return ImageSource.FromFile("right_on.png");
                }
                else
                {
                    return ImageSource.FromFile("right_off.png");
                }
            }
        }
        /// <summary>
        /// Depends only on LeftAxis, but both axis setters raise its change.
        /// </summary>
        public string MeasurementDirection
        {
            get => App.Translate.GetStringById(LeftAxis ? "Left axis" : "Right axis");
        }

        /// <summary>
        /// Setting this refreshes CanExecute on every command, even when the value is unchanged. It
        /// then starts the sensor at UI speed with a red STOP button, or stops it with a lime START
        /// button.
        /// </summary>
        public bool AccelerationWorking
        {
            get => _AccelerationWorking;
            set
            {
                SetProperty(ref _AccelerationWorking, value);
                Menu.ChangeCanExecute();
                StartAccelerometer.ChangeCanExecute();
                StartAccelerometerFrontLeft.ChangeCanExecute();
                StartAccelerometerFrontRight.ChangeCanExecute();
                StartAccelerometerRearLeft.ChangeCanExecute();
                StartAccelerometerRearRight.ChangeCanExecute();
                Calibrate.ChangeCanExecute();
                SwipeLeft.ChangeCanExecute();
                FrontLeft.ChangeCanExecute();
                FrontRight.ChangeCanExecute();
                RearLeft.ChangeCanExecute();
                RearRight.ChangeCanExecute();
                Clear.ChangeCanExecute();
                Save.ChangeCanExecute();

                if (value)
                {
                    ExecuteTitle = App.Translate.GetStringById("STOP");
                    ExecuteBackColor = Colors.Red;

                    Interval = Interval;
                    Accelerometer.Start(Microsoft.Maui.Devices.Sensors.SensorSpeed.UI);
                }
                else
                {
                    ExecuteTitle = App.Translate.GetStringById("START");
                    ExecuteBackColor = Colors.Lime;

                    Accelerometer.Stop();
                }
            }
        }
        bool _AccelerationWorking = false;


        public double FrontLeftValue
        {
            get => _FrontLeftValue;
            set
            {
                SetProperty(ref _FrontLeftValue, value);
            }
        }
        public double FrontRightValue
        {
            get => _FrontRightValue;
            set
            {
                SetProperty(ref _FrontRightValue, value);
            }
        }

        public double RearLeftValue
        {
            get => _RearLeftValue;
            set
            {
                SetProperty(ref _RearLeftValue, value);
            }
        }
        public double RearRightValue
        {
            get => _RearRightValue;
            set
            {
                SetProperty(ref _RearRightValue, value);
            }
        }

        double _FrontLeftValue;
        double _FrontRightValue;
        double _RearLeftValue;
        double _RearRightValue;

        public bool LeftAxis
        {
            get => _LeftAxis;
            set
            {
                SetProperty(ref _LeftAxis, value);
                OnPropertyChanged("LeftAxisImageSource");
                OnPropertyChanged("MeasurementDirection");
            }
        }
        /// <summary>
        /// Left axis is the default, so ConvertedValue negates readings from the start.
        /// </summary>
        bool _LeftAxis = true;
        public bool RightAxis
        {
            get => _RightAxis;
            set
            {
                SetProperty(ref _RightAxis, value);
                OnPropertyChanged("RightAxisImageSource");
                OnPropertyChanged("MeasurementDirection");
            }
        }
        bool _RightAxis;

        public string ExecuteTitle
        {
            get => _ExecuteTitle;
            set
            {
                SetProperty(ref _ExecuteTitle, value);
            }
        }
        /// <summary>
        /// Read through App.Translate when the instance is created, so translation must be
        /// available before construction.
        /// </summary>
        string _ExecuteTitle = App.Translate.GetStringById("START");

        public Color ExecuteBackColor
        {
            get => _ExecuteBackColor;
            set
            {
                SetProperty(ref _ExecuteBackColor, value);
            }
        }
        Color _ExecuteBackColor = Colors.Lime;

        public double Interval
        {
            get => _Interval;
            set
            {
                SetProperty(ref _Interval, value);
            }
        }
        /// <summary>
        /// Milliseconds between accepted readings. The handler reads this on every reading, so a
        /// change applies to the next one.
        /// </summary>
        double _Interval = 1000.0;
        /// <summary>
        /// Starts at construction time, so readings within the first Interval after construction
        /// are dropped.
        /// </summary>
        DateTime _prevDisplayTime = DateTime.Now;

        public double CalibrateValue
        {
            get => _CalibrateValue;
            set
            {
                // Calibrate is always enabled, so this check is what blocks calibrating while
                // stopped; it shows a toast and keeps the old offset.
                if (!AccelerationWorking)
                {
                    DependencyService.Get<IToastService>().Show(App.Translate.GetStringById("It can be adjusted only during measurement."));
                    return;
                }
                SetProperty(ref _CalibrateValue, value);
                OnPropertyChanged("ConvertedValue");

                // The toast appears even when SetProperty found the offset unchanged.
                DependencyService.Get<IToastService>().Show(App.Translate.GetStringById("Calibrated."));
            }
        }
        double _CalibrateValue;

        public double RealTimeValue
        {
            get => _RealTimeValue;
            set
            {
                // Compares one-decimal strings: 12.31 followed by 12.34 (both "12.3") keeps the
                // old value and skips SetConvertedValue, while 12.36 ("12.4") goes through.
                if (value.ToString("0.0") != _RealTimeValue.ToString("0.0"))
                {
                    SetProperty(ref _RealTimeValue, value);
                    // 該当するカムバーに値を設定
                    SetConvertedValue();
                }
            }
        }
        double _RealTimeValue;

        public double RealTimeRawValue
        {
            get => _RealTimeRawValue;
            set
            {
                SetProperty(ref _RealTimeRawValue, value);
            }
        }
        double _RealTimeRawValue;


        /// <summary>
        /// Left-axis readings are sign-flipped, so 90 becomes -90; right-axis readings pass through
        /// unchanged.
        /// </summary>
        public double ConvertedValue 
        { 
            get
            {
                var value = _RealTimeValue;
                if(LeftAxis)
                {
                    value = _RealTimeValue * -1;
                }
                return value;
            }
        }

        /// <summary>
        /// Copies the signed value into the wheel that matches _target; with None, nothing is
        /// written.
        /// </summary>
        private void SetConvertedValue()
        {
            if (TargetCamber.FrontLeft == _target)
            {
                FrontLeftValue = ConvertedValue;
            }
            else if(TargetCamber.FrontRight == _target)
            {
                FrontRightValue = ConvertedValue;
            }
            else if(TargetCamber.RearLeft == _target)
            {
                RearLeftValue = ConvertedValue;
            }
            else if(TargetCamber.RearRight == _target)
            {
                RearRightValue = ConvertedValue;
            }
        }
        /// <summary>
        /// Wheel capture buttons are usable only while the sensor runs.
        /// </summary>
        private bool CanCallMeasurementButtons()
        {
            return AccelerationWorking;
        }

        /// <summary>
        /// HasFlag(TargetCamber.None) is true for every value because None is zero, so the result
        /// rests on the second test: false only while measuring with another wheel as target. For
        /// example, while front right is measuring, this start button is disabled; once stopped, it
        /// is enabled again.
        /// </summary>
        private bool CanCallMeasurementButtonFrontLeft()
        {
            bool can_call = true;

            if ( !_target.HasFlag(TargetCamber.None) && !_target.HasFlag(TargetCamber.FrontLeft) ) 
            {
                can_call = false;
            }
            else if(AccelerationWorking && !_target.HasFlag(TargetCamber.FrontLeft))
            {
                can_call=false; 
            }
            return can_call;
        }
        /// <summary>
        /// Same rule as front left, applied to the front-right wheel.
        /// </summary>
        private bool CanCallMeasurementButtonFrontRight()
        {
            bool can_call = true;

            if (!_target.HasFlag(TargetCamber.None) && !_target.HasFlag(TargetCamber.FrontRight))
            {
                can_call = false;
            }
            else if (AccelerationWorking && !_target.HasFlag(TargetCamber.FrontRight))
            {
                can_call = false;
            }
            return can_call;
        }
        /// <summary>
        /// Same rule as front left, applied to the rear-left wheel.
        /// </summary>
        private bool CanCallMeasurementButtonRearLeft()
        {
            bool can_call = true;

            if (!_target.HasFlag(TargetCamber.None) && !_target.HasFlag(TargetCamber.RearLeft))
            {
                can_call = false;
            }
            else if (AccelerationWorking && !_target.HasFlag(TargetCamber.RearLeft))
            {
                can_call = false;
            }
            return can_call;
        }
        /// <summary>
        /// Same rule as front left, applied to the rear-right wheel.
        /// </summary>
        private bool CanCallMeasurementButtonRearRight()
        {
            bool can_call = true;

            if (!_target.HasFlag(TargetCamber.None) && !_target.HasFlag(TargetCamber.RearRight))
            {
                can_call = false;
            }
            else if (AccelerationWorking && !_target.HasFlag(TargetCamber.RearRight))
            {
                can_call = false;
            }
            return can_call;
        }
        /// <summary>
        /// Always true, so Calibrate and SwipeLeft stay enabled; the CalibrateValue setter rejects
        /// changes while not measuring.
        /// </summary>
        private bool CanCallAdjust()
        {
            return true;
        }
    }
}
