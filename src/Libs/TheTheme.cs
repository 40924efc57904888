/*
 * Applies the stored theme choice to the running application, then colors the system status bar
 * and the navigation bar to match. Application.Current must be set. A NavigationPage as MainPage
 * and a registered IEnvironment service are both optional and are skipped when absent.
 */
using DalbeTix.DependencyServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DalbeTix.Libs
{
    /// <summary>
    /// 設定されたテーマをセットする静的クラス
    /// </summary>
    public static class TheTheme
    {
        public static void SetTheme()
        {
            // A stored value other than 0, 1 or 2 leaves UserAppTheme unchanged.
            switch (Settings.Theme)
            {
                case 0:
                    Application.Current.UserAppTheme = Microsoft.Maui.ApplicationModel.AppTheme.Unspecified;
                    break;

                case 1:
                    Application.Current.UserAppTheme = Microsoft.Maui.ApplicationModel.AppTheme.Light;
                    break;

                case 2:
                    Application.Current.UserAppTheme = Microsoft.Maui.ApplicationModel.AppTheme.Dark;
                    break;
            }

            var nav = Application.Current.MainPage as NavigationPage;
            var env = DependencyService.Get<IEnvironment>();

            // RequestedTheme reflects the override when one is set and the system theme otherwise,
            // so choice 0 follows the device. Dark gives black bars with white text; any other
            // theme gives white bars with black text.
            if (Application.Current.RequestedTheme == Microsoft.Maui.ApplicationModel.AppTheme.Dark)
            {
                if (env != null)
                {
                    env.SetStatusBarColor(System.Drawing.Color.Black, false);
                }

                if (nav != null)
                {
                    nav.BarBackgroundColor = Colors.Black;
                    nav.BarTextColor = Colors.White;
                }
            }
            else 
            {
                if (env != null)
                {
                    env.SetStatusBarColor(System.Drawing.Color.White, true);
                }

                if (nav != null)
                {
                    nav.BarBackgroundColor = Colors.White;
                    nav.BarTextColor = Colors.Black;
                }
            }
        }
    }
}
