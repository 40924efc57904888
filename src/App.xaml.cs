/*
 * Sets up the app at launch: it stores itself in a static field, registers two history data
 * stores, takes the device culture on iOS and Android for resources and locale, then builds the
 * shell page and applies the theme.
 */
using DalbeTix.DependencyServices;
using DalbeTix.Libs;
using DalbeTix.Models;
using DalbeTix.Resources;
using DalbeTix.Services;
using DalbeTix.ViewModels;
using System.Globalization;

namespace DalbeTix
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Microsoft.Maui.Controls.Application
	{
		// インスタンス
		public static App AppInstance;
		public AppShell MainAppShell;

		// AppShell.CurrentViewで使用
		public static ActiveView CurrentView { get; set; }

		// 全般
		public static TranslateExtension Translate = new TranslateExtension();
		/// <summary>
		/// Always returns true and has no setter.
		/// </summary>
		public static bool DisplayHowToPageWhenRestarting
		{
			get { return true; }
		}
		private static bool _HowToPageShowConfirm = false;
		public static bool HowToPageShowConfirm
		{
			get { return _HowToPageShowConfirm; }
			set { _HowToPageShowConfirm = value; }
		}

		// ViewModel
		public AppShellViewModel AppShellViewModel = new AppShellViewModel();

		// コンストラクタ
		public App()
		{
			// このクラスをインスタンス化
			AppInstance = this;

			// XAMLを初期化
			InitializeComponent();

			// DI
			DependencyService.Register<MeasurementHistoryDataStore>();
			DependencyService.Register<ToeInHistoryDataStore>();

			// アプリケーションの表示言語を設定
			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
			{
				// ユーザーの言語コードを取得
				CultureInfo ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

				// アプリケーションの表示言語を設定
				AppResources.Culture = ci;
				// This is set before AppShell is created below, so strings the shell reads from
				// AppResources afterwards use this culture.
				DependencyService.Get<ILocalize>().SetLocale(ci);
			}

			// AppShell
			MainPage = new AppShell();
			// The cast cannot fail, since MainPage was just given an AppShell.
			MainAppShell = (AppShell)MainPage;

			// デフォルトテーマを設定
			Settings.Theme = 2;
			// Settings.Theme is set to 2 on every launch before SetTheme applies it.
			TheTheme.SetTheme();
		}
	}
}
