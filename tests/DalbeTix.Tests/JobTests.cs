using System.Globalization;
using DalbeTix.Database;
using DalbeTix.Host;
using DalbeTix.Libs;
using DalbeTix.Services;
using Microsoft.Maui.ApplicationModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalbeTix.Tests;

/// <summary>
/// Each job as a person does it, on the app booted the way the stand-in phone boots it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Starts out holding null, so on the first boot IsAlive is false and the wait loop is skipped.
    /// </summary>
    static WeakReference previousApp = new(null);
    string dataFolder;

    Phone Boot(string culture = "en-US")
    {
        // A new folder per boot means each test starts with an empty database.
        dataFolder = Directory.CreateTempSubdirectory("dalbetix").FullName;
        var phone = Phone.Boot(new PhoneSettings { Culture = new CultureInfo(culture), DataFolder = dataFolder });
        // The app of the boot before, switched off, goes with its message subscriptions.
        for (var i = 0; i < 200 && previousApp.IsAlive; i++)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (previousApp.IsAlive)
                Thread.Sleep(10);
        }
        // Up to 200 collect rounds with 10 ms sleeps; if anything still holds the old app
        // strongly, the test fails here rather than later.
        Assert.False(previousApp.IsAlive);
        previousApp = new WeakReference(phone.App);
        return phone;
    }

    /// <summary>
    /// Each gesture is also the assertion message, so a failure names the gesture that phone.Do
    /// refused.
    /// </summary>
    static void Do(Phone phone, params string[] gestures)
    {
        foreach (var gesture in gestures)
            Assert.True(phone.Do(gesture), gesture);
    }

    /// <summary>
    /// Measures the wheel at the tilt given, at the fastest measurement speed.
    /// </summary>
    static void Measure(Phone phone, string wheel, string tilt)
    {
        // Nine steps down from the starting 1000 ms give 100 ms, the fastest speed, as the speed
        // test below shows.
        Do(phone, "tap btnMeasurementIntervalDown", "tap btnMeasurementIntervalDown", "tap btnMeasurementIntervalDown",
            "tap btnMeasurementIntervalDown", "tap btnMeasurementIntervalDown", "tap btnMeasurementIntervalDown",
            "tap btnMeasurementIntervalDown", "tap btnMeasurementIntervalDown", "tap btnMeasurementIntervalDown");
        // The first tap starts measuring the wheel and the second stops it; 600 ms at 100 ms per
        // step leaves time for several readings of the tilt.
        Do(phone, "tap " + wheel, "tilt " + tilt, "wait 600", "tap " + wheel);
    }

    List<T> Table<T>() where T : new()
    {
        // A new connection per call reads what the app has committed; the using disposes it before
        // the rows are returned.
        using var db = new SQLite.SQLiteConnection(Path.Combine(dataFolder, "RSRalignment.db3"), true);
        return db.Table<T>().ToList();
    }

    [Fact]
    public void StartShowsTheCamberScreenInTheDarkTheme()
    {
        var phone = Boot();

        Assert.Equal("Camber measurement", phone.Page.Title);
        // Checks the stored theme setting and the theme the app actually applied.
        Assert.Equal(2, Settings.Theme);
        Assert.Equal(AppTheme.Dark, phone.App.UserAppTheme);
        Assert.Contains("status bar: Black, light icons", phone.Told);
    }

    [Fact]
    public void CamberReadingsShowOnTheMeasuredWheelSignedByTheAxis()
    {
        var phone = Boot();
        Assert.Contains("lblMeasurementDirection \"Left axis\"", phone.Screen());

        // On the right axis, tilt 0.5 9.8 0 reads 2.9°; with the default left axis the same tilt
        // reads -2.9°, as in ClearZeroesTheFourValues.
        Do(phone, "tap btnRightAxis", "tap btnStartAccelerometerFrontLeft", "tilt 0.5 9.8 0", "wait 1500");
        var screen = phone.Screen();
        Assert.Contains("lblMeasurementDirection \"Right axis\"", screen);
        Assert.Contains("lblFrontLeftValue \"2.9°\"", screen);
        // While one wheel is measuring, the other wheel buttons are disabled but the measuring one
        // is not.
        Assert.Contains("btnStartAccelerometerFrontRight fr.png (disabled)", screen);
        // Line endings are normalized so the line can be matched on the newline right after the
        // image name.
        Assert.Contains("btnStartAccelerometerFrontLeft fl.png\n", screen.Replace("\r", ""));

        // The rear right is stopped before the tilt changes to 2, so it keeps the -5.8° read at
        // tilt 1, and the front left keeps the 2.9° it got on the right axis.
        Do(phone, "tap btnStartAccelerometerFrontLeft", "tap btnLeftAxis", "tap btnStartAccelerometerRearRight", "tilt 1 9.8 0", "wait 1500",
            "tap btnStartAccelerometerRearRight", "tilt 2 9.8 0", "wait 1500");
        screen = phone.Screen();
        Assert.Contains("lblRearRightValue \"-5.8°\"", screen);
        Assert.Contains("lblMeasurementDirection \"Left axis\"", screen);
        Assert.Contains("lblFrontLeftValue \"2.9°\"", screen);
        Assert.DoesNotContain("(disabled)", screen);
    }

    [Fact]
    public void CalibrateWorksOnlyWhileMeasuring()
    {
        var phone = Boot();

        // Swiping down outside a measurement only shows the warning toast.
        Do(phone, "swipe down");
        Assert.Equal("toast: It can be adjusted only during measurement.", phone.Told[^1]);

        Do(phone, "tap btnStartAccelerometerFrontLeft", "tilt 0.5 9.8 0", "wait 1500", "swipe down");
        // Calibration runs on the current reading; the value shown after the next readings is
        // checked below.
        Assert.Equal("toast: Calibrated.", phone.Told[^1]);
        Do(phone, "wait 1500");
        Assert.Contains("lblFrontLeftValue \"-90.0°\"", phone.Screen());
    }

    [Fact]
    public void MeasurementSpeedStepsBy100AndStaysAtLeast100()
    {
        var phone = Boot();

        Do(phone, "tap btnMeasurementIntervalUp");
        Assert.Contains("lblMeasurementIntervalValue \"1100ms\"", phone.Screen());
        // Twelve steps down from 1100 would pass below zero, but the value stops at 100.
        for (var i = 0; i < 12; i++)
            Do(phone, "tap btnMeasurementIntervalDown");
        Assert.Contains("lblMeasurementIntervalValue \"100ms\"", phone.Screen());
    }

    [Fact]
    public void ClearZeroesTheFourValues()
    {
        var phone = Boot();
        Measure(phone, "btnStartAccelerometerFrontLeft", "0.5 9.8 0");
        Assert.Contains("lblFrontLeftValue \"-2.9°\"", phone.Screen());

        Do(phone, "tap btnClear");

        // Counts screen lines whose value text is 0.0°, one per wheel.
        Assert.Equal(4, phone.Screen().Split('\n').Count(line => line.Contains("Value \"0.0°\"")));
    }

    [Fact]
    public void SaveStoresTheCamberValues()
    {
        var phone = Boot();
        Measure(phone, "btnStartAccelerometerFrontLeft", "0.5 9.8 0");

        Do(phone, "tap Save");

        Assert.Equal("toast: Saved", phone.Told[^1]);
        var row = Assert.Single(Table<MeasurementHistoryItem>());
        // The database holds the unrounded reading, about -2.92, while the screen shows -2.9.
        Assert.Equal(-2.92, row.FrontLeft, 2);
        Assert.Equal(0, row.RearRight);
    }

    [Fact]
    public void CamberHistoryListsFiltersAndEditsTheMemo()
    {
        var phone = Boot();
        Measure(phone, "btnStartAccelerometerFrontLeft", "0.5 9.8 0");
        Do(phone, "tap Save", "tap btnClear", "tap Save", "tap History");

        var screen = phone.Screen();
        Assert.Contains("list: 2 rows", screen);
        // The cleared row, saved last, is listed before the measured one.
        Assert.True(screen.IndexOf("FL:0.0") < screen.IndexOf("FL:-2.9"), screen);

        Do(phone, "select 2");
        Assert.Contains("FL:-2.9  FR:0.0  RL:0.0  RR:0.0", phone.Screen());
        Do(phone, "tap 3");
        Assert.NotNull(phone.Popup);
        Do(phone, "type entryMemoValue Front wheel", "tap Ok", "tap 2");
        // Only the measured row has a nonzero front left, so it picks out the row whose memo was
        // edited.
        Assert.Equal("Front wheel", Table<MeasurementHistoryItem>().Single(r => r.FrontLeft != 0).Memo);

        // The filter matches the memo regardless of case, and an empty filter shows every row
        // again.
        Do(phone, "type 2 FRONT");
        Assert.Contains("list: 1 rows", phone.Screen());
        Assert.Contains("| Front wheel | FL:-2.9", phone.Screen());
        Do(phone, "type 2 ");
        Assert.Contains("list: 2 rows", phone.Screen());

        Do(phone, "tap Close");
        // Closing the history leaves no modal page open.
        Assert.Empty(phone.Window.Navigation.ModalStack);
    }

    [Fact]
    public void CamberHistoryDeleteAsksAndKeepsTheRowMarked()
    {
        var phone = Boot();
        Do(phone, "tap Save", "tap Save", "tap History", "select 1", "tap 1");
        Assert.Equal("Delete this data?", phone.Alert.Message);

        // Cancelling the question keeps the detail page shown.
        Do(phone, "answer cancel");
        Assert.IsType<DalbeTix.Views.MeasurementDetailPage2>(phone.Page);
        Do(phone, "tap 1", "answer ok");
        Assert.Contains("list: 1 rows", phone.Screen());

        Do(phone, "hold 1", "answer cancel");
        Assert.Contains("list: 1 rows", phone.Screen());
        Do(phone, "hold 1", "answer ok");
        Assert.Contains("list: 0 rows", phone.Screen());
        // Deleted rows leave the list but stay in the table with their Delete flag set, so both
        // rows are still counted.
        Assert.All(Table<MeasurementHistoryItem>(), row => Assert.True(row.Delete));
        Assert.Equal(2, Table<MeasurementHistoryItem>().Count);
    }

    [Fact]
    public void ToeInShowsEachAxlesToeOnceBothWidthsAreSet()
    {
        var phone = Boot();

        Do(phone, "swipe left");
        Assert.Equal("Toe-in measurement", phone.Page.Title);
        // Front widths 3 and 1 give a front toe of 0° 12'; the rear has only its forward width, so
        // it shows 0° 00'.
        Do(phone, "tap btnFrontForward", "type entryToeValue 3", "tap Ok", "tap btnFrontBackward", "type entryToeValue 1", "tap Ok",
            "tap btnRearForward", "type entryToeValue 2", "tap Ok");

        var screen = phone.Screen();
        Assert.Contains("btnFrontForward \"3\"", screen);
        Assert.Contains("lblFrontToe \"0° 12'\"", screen);
        Assert.Contains("lblRearToe \"0° 00'\"", screen);

        // Cancel discards the 9 typed for the rear, and swiping right goes back to the camber
        // page.
        Do(phone, "tap btnRearForward", "type entryToeValue 9", "tap Cancel", "swipe right");
        Assert.Equal("Camber measurement", phone.Page.Title);
    }

    [Fact]
    public void ToeInSaveAndHistory()
    {
        var phone = Boot();
        Do(phone, "swipe left", "tap btnFrontForward", "type entryToeValue 3", "tap Ok", "tap btnFrontBackward", "type entryToeValue 1", "tap Ok",
            "tap Save");
        Assert.Equal("toast: Saved", phone.Told[^1]);
        Assert.Equal(3, Assert.Single(Table<ToeInHistoryItem>()).FrontForwardWidth);

        Do(phone, "tap History");
        Assert.Contains("| F:0° 12' | R:0° 00'", phone.Screen());
        Do(phone, "select 1");
        // The detail shows null for the rear toe, where the list above shows 0° 00'.
        Assert.Contains("F:0° 12'  R:null", phone.Screen());
        Do(phone, "tap 3", "type entryMemoValue garage", "tap Ok", "tap 2");
        Assert.Equal("garage", Assert.Single(Table<ToeInHistoryItem>()).Memo);
        Do(phone, "type 2 gar");
        Assert.Contains("list: 1 rows", phone.Screen());
        // A filter matching nothing is cleared again before the row is deleted.
        Do(phone, "type 2 x", "type 2 ");

        Do(phone, "hold 1", "answer ok");
        Assert.Contains("list: 0 rows", phone.Screen());
        Assert.True(Assert.Single(Table<ToeInHistoryItem>()).Delete);
        Do(phone, "tap Close");
        Assert.Equal("Toe-in measurement", phone.Page.Title);
    }

    [Fact]
    public void ShoppingOpensTheShopForTheCulture()
    {
        string Shop(string culture)
        {
            var phone = Boot(culture);
            Do(phone, "tap Shopping");
            return phone.Told[^1];
        }

        // The English culture gets a different shop page from the Japanese one; the phone reports
        // the opened page as a browser message.
        Assert.Equal("browser: https://www.shop.example/english_top", Shop("en-US"));
        Assert.Equal("browser: https://www.shop.example/", Shop("ja-JP"));
    }

    [Fact]
    public void HowToShowsTheHelpImageAndCloses()
    {
        var phone = Boot();

        Do(phone, "tap How to");
        Assert.Equal("How to", phone.Page.Title);
        // The help image path follows the culture's language, here en.
        Assert.Contains("src='file:///android_asset/Resources/HowTo/en/help_all.png'", phone.Screen());

        Do(phone, "tap Close");
        Assert.Empty(phone.Window.Navigation.ModalStack);
    }

    [Fact]
    public void VersionShowsTheAppsVersion()
    {
        var phone = Boot();

        Do(phone, "tap Version");

        Assert.Equal("toast: 1.0", phone.Told[^1]);
    }
}
