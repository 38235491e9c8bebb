/*
 * Runs the WPF client as a single instance and starts it in standard or kiosk mode. A named mutex
 * decides which process is first. The first process listens on a named pipe for activation URLs,
 * builds the dependency-injection container, starts services in a fixed order and shows the window
 * for its mode. A later process only sends its first argument down the pipe and shuts down.
 * Activation URLs from either path go through ProcessUrlActivation, which passes the session key
 * and hash to a kiosk login message or to MainWindow.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Web;
using System.IO.Pipes;
using System.Threading.Tasks;
using TMClientWPF.Data;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Service;
using TMClientWPF.ViewModels;
using TMClientWPF.ViewModels.Kiosk;
using TMClientWPF.Views;
using TMClientWPF.Views.Kiosk;

namespace TMClientWPF
{
    public partial class App : Application
    {
        /// <summary>
        /// Static, so one mutex lives for the whole process. The first instance owns it until
        /// OnExit.
        /// </summary>
        private static Mutex? _mutex;
        /// <summary>
        /// True only when this process created the mutex. OnExit calls ReleaseMutex only when it is
        /// true.
        /// </summary>
        private static bool _ownsMutex;
        /// <summary>
        /// Stays null until OnStartup builds the container. Members that dereference it with !
        /// assume startup has already reached that point.
        /// </summary>
        private IServiceProvider? _serviceProvider;
        /// <summary>
        /// Assigned only once the container is built. Calls that use ?. on it log nothing before
        /// then, and the pipe server's catch block reads it again on each failure.
        /// </summary>
        private ILoggingService? _logger;
        /// <summary>
        /// Chooses which window is shown and how ProcessUrlActivation hands over the login.
        /// </summary>
        private bool _isKioskMode;
        /// <summary>
        /// Used as the mutex name, the log folder name and the Serilog "Application" property.
        /// Changing it changes all three, including which processes count as the same instance.
        /// </summary>
        private const string APP_NAME = "Tachomaster Client";

        /// <summary>
        /// Startup order matters: mutex check, pipe server, container build, preferences, REST
        /// setup, theme, background services, exception hooks, and then the window for the mode.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Check for --kiosk parameter
            _isKioskMode = e.Args.Contains("--kiosk");

            // Register code page encoding provider for Windows-1252 and other legacy encodings
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            // The mutex is requested with initial ownership. The out flag is true only if this
            // call created it; if another process already holds it, this process does not own it.
            bool isFirstInstance;
            _mutex = new Mutex(true, APP_NAME, out isFirstInstance);
            _ownsMutex = isFirstInstance;

            if (isFirstInstance)
            {
                // We're the first instance — register URL scheme, start pipe server
                UrlSchemeRegistrationHelper.RegisterUrlScheme(_logger);
                // Started before the container exists, so a second launch can forward its URL
                // while this instance is still starting.
                StartNamedPipeServer();

                // Handle URL activation from this first launch, once startup has completed
                if (e.Args.Length > 0)
                {
                    // The argument is captured and queued with BeginInvoke, so it runs only after
                    // OnStartup returns and the window exists. A first argument such as "--kiosk"
                    // also gets here, but ProcessUrlActivation ignores it because it lacks the URL
                    // scheme.
                    var activationUrl = e.Args[0];
                    Dispatcher.BeginInvoke(new Action(() => ProcessUrlActivation(activationUrl)));
                }

                // Continue normal startup below
                base.OnStartup(e);
            }
            else
            {
                // Secondary instance — forward URL to first instance and exit
                if (e.Args.Length > 0)
                {
                    // Only the first argument is forwarded. It is sent as-is, and the receiving
                    // side filters it by scheme.
                    SendUrlToFirstInstance(e.Args[0]);
                }
                // Shutdown does not end this method, so the return is needed to keep a secondary
                // instance from building services and opening a window.
                Shutdown();
                return;
            }

            // Only the first instance builds the container. Every registration is a singleton, so
            // each GetRequiredService below returns the instance that later injections also get.
            var services = new ServiceCollection();
            ConfigureServices(services);
            _serviceProvider = services.BuildServiceProvider();

            _logger       = _serviceProvider.GetRequiredService<ILoggingService>();
            var preferences = _serviceProvider.GetRequiredService<IPreferencesService>();
            var config      = _serviceProvider.GetRequiredService<IConfigurationService>();
            var rest        = _serviceProvider.GetRequiredService<IRestService>();

            // Must run before any other preferences read on this process.
            preferences.Startup();
            // The REST service receives its API key and app version from configuration before any
            // window can issue a request.
            rest.SetApiKey(config.GetApiKey());
            rest.SetAppVersion(config.GetAppVersion());

            // The theme is initialised before the accent and chrome colours are applied, and all
            // of it happens before a window is resolved.
            _serviceProvider.GetRequiredService<IThemeService>().InitialiseTheme();
            var accentService = _serviceProvider.GetRequiredService<IAccentService>();
            accentService.ApplyAccent();
            accentService.ApplyChrome();
            accentService.ApplyChromeText();

            // Both recorders start before any window, so activity from the first screen can be
            // captured.
            _serviceProvider.GetRequiredService<IActivityLogRecorder>().Start();
            _serviceProvider.GetRequiredService<IDataRetentionService>().Start();

            // Initialise the server-driven config sync.
            _serviceProvider.GetRequiredService<IConfigSyncService>().Initialize();

            // Apply branding up-front, before any window is shown.
            _ = _serviceProvider.GetRequiredService<IBrandingService>().ApplyBrandingAsync();

            // The handlers are attached only here, so exceptions thrown by the earlier startup
            // steps are not routed through LogUnhandledException.
            SetupExceptionHandling();

            if (_isKioskMode)
            {
                // Resolving the window first builds it and its dependencies before any navigation
                // or login message is sent.
                var kioskWindow = _serviceProvider.GetRequiredService<KioskWindow>();
                // Force KioskLoginViewModel to be constructed now, before the window opens,
                // rather than lazily when the kiosk window first binds to its login view.
                _serviceProvider.GetRequiredService<KioskLoginViewModel>();

                // Attempt to resume a persisted kiosk session BEFORE the window opens.
                // Only when there is nothing to resume is the kiosk sent to the Login screen.
                if (!TryResumePersistedKioskSession())
                {
                    // Sent before Show, so the window opens on the Login screen. "App" is passed
                    // as the second argument to KioskNavigationMessage.
                    WeakReferenceMessenger.Default.Send(new KioskNavigationMessage(KioskScreen.Login, "App"));
                }

                // The window is shown only after the initial screen has been chosen, either a
                // resumed session or Login.
                kioskWindow.Show();

                // Try to honour the operator's last monitor pick before the heartbeat fires.
                var preferredMonitor = config.PreferredMonitorDeviceName;
                // The move happens after Show and is skipped when no monitor name was saved.
                if (!string.IsNullOrEmpty(preferredMonitor))
                {
                    _serviceProvider.GetRequiredService<IMonitorService>()
                        .MoveWindowToMonitor(kioskWindow, preferredMonitor);
                }

                // Kiosk mode sends heartbeats through the service directly, with isKiosk set.
                _serviceProvider.GetRequiredService<IHeartbeatService>().StartHeartbeats("Startup (kiosk)", isKiosk: true);

                // Kiosk-mode register-outbox flusher.
                _serviceProvider.GetRequiredService<IRegisterOutboxFlusher>().Start();
            }
            else
            {
                // Standard mode resolves the singleton MainWindow. ProcessUrlActivation later
                // reaches this same instance through Application.Current.MainWindow.
                var mainWindow = _serviceProvider.GetRequiredService<MainWindow>();
                mainWindow.Show();

                // Standard mode starts heartbeats through the main view-model instead of calling
                // the heartbeat service directly.
                _serviceProvider.GetRequiredService<MainWindowViewModel>().StartHeartbeats("Startup");

                // Standard mode wires the session keepalive.
                _serviceProvider.GetRequiredService<ISessionKeepaliveService>().EnableForStandardMode();

                // Subscribe once so any login picks up the prohibited-upload UI hook.
                _serviceProvider.GetRequiredService<IDriverCardReaderService>().EnableProhibitedUploadPrompt();
            }
        }

        /// <summary>
        /// Runs an endless background loop that serves one client per iteration. Each loop creates
        /// a pipe, waits for a connection, reads one line, runs it on the UI thread and resets the
        /// retry delay. On any exception it logs, waits and asks SingleInstancePipe for the next
        /// delay.
        /// </summary>
        private void StartNamedPipeServer()
        {
            _ = Task.Run(async () =>
            {
                var backoff = SingleInstancePipe.InitialRetryDelay;
                while (true)
                {
                    try
                    {
                        // Because of the using declaration, the pipe is disposed at the end of
                        // each iteration and a fresh server is created for the next client.
                        using var pipeServer = SingleInstancePipe.CreateServer(SingleInstancePipe.Name);
                        await pipeServer.WaitForConnectionAsync();

                        using var reader = new StreamReader(pipeServer);
                        // Null when the client disconnects without writing a line.
                        // ProcessUrlActivation returns early on null.
                        var url = await reader.ReadLineAsync();
                        // Invoke blocks the loop until the UI thread has handled the URL, so
                        // forwarded URLs are processed one at a time in arrival order.
                        Dispatcher.Invoke(() => ProcessUrlActivation(url));

                        // Reached only after a successful read, so the delay returns to its
                        // initial value and grows again only over consecutive failures.
                        backoff = SingleInstancePipe.InitialRetryDelay;
                    }
                    catch (Exception ex)
                    {
                        _logger?.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{nameof(StartNamedPipeServer)}; retrying in {backoff.TotalSeconds}s. Message: {ex.Message}");
                        await Task.Delay(backoff);
                        // The next wait is whatever NextRetryDelay returns for the current delay.
                        backoff = SingleInstancePipe.NextRetryDelay(backoff);
                    }
                }
            });
        }

        /// <summary>
        /// Called only from a secondary instance, which never builds the container. The catch keeps
        /// a pipe failure from stopping the process before it reaches Shutdown.
        /// </summary>
        private void SendUrlToFirstInstance(string url)
        {
            try
            {
                using var client = SingleInstancePipe.ConnectClient(SingleInstancePipe.Name, 3000);

                // Writes the URL as one newline-terminated line, which matches the server's single
                // ReadLineAsync. Flush pushes the buffered text onto the pipe before disposal.
                using var writer = new StreamWriter(client);
                writer.WriteLine(url);
                writer.Flush();
            }
            catch (Exception ex)
            {
                _logger?.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{System.Reflection.MethodBase.GetCurrentMethod()?.Name}. Message: {ex.Message}");
            }
        }

        private void ProcessUrlActivation(string? url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("tmclient-desktop://"))
                return;

            var uri = new Uri(url);
            // ParseQueryString URL-decodes the values, so an encoded character in sid or hash
            // arrives decoded.
            var query = HttpUtility.ParseQueryString(uri.Query);
            var sessionKey = query["sid"];
            var hash = query["hash"];

            // Kiosk mode broadcasts a LoginMessage to whatever recipients are registered. Standard
            // mode calls MainWindow directly.
            if (_isKioskMode)
            {
                // In kiosk mode, send login message directly
                WeakReferenceMessenger.Default.Send(new LoginMessage(sessionKey, hash));
                System.Windows.Application.Current.MainWindow?.Activate();
            }
            else
            {
                // In standard mode, handle login on MainWindow
                var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                // The cast yields null if the current main window is not a MainWindow. In that
                // case the login is skipped, but the window is still activated below.
                mainWindow?.HandleLoginSuccess(sessionKey, hash);

                if (System.Windows.Application.Current.MainWindow != null)
                {
                    System.Windows.Application.Current.MainWindow.Activate();
                    // Setting Normal restores a minimised window and also takes a maximised one
                    // out of maximised state.
                    System.Windows.Application.Current.MainWindow.WindowState = WindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Try to resume a previously persisted kiosk session. Returns true when a
        /// valid <see cref="KioskSessionCredential"/> was found and the matching LoginMessage
        /// was sent; returns false when there's nothing to resume so the caller can fall
        /// through to the standard login view.
        /// </summary>
        private bool TryResumePersistedKioskSession()
        {
            // Called only in kiosk mode after the container is built, so the ! on _serviceProvider
            // and _logger holds here.
            var store = _serviceProvider!.GetRequiredService<IKioskSessionStore>();
            var credential = store.Load();
            if (credential == null)
            {
                return false;
            }

            _logger!.Log(LogLevel.Information,
                "Resuming persisted kiosk session; skipping SSO sign-in.");

            // Sends the same LoginMessage that URL activation sends, so a resumed session goes
            // through the same login handling as a fresh sign-in.
            WeakReferenceMessenger.Default.Send(new LoginMessage(credential.SessionKey, credential.Hash));
            return true;
        }

        /// <summary>
        /// Only the first instance releases the mutex. A secondary instance never owned it, and
        /// ReleaseMutex would throw for a process that does not hold it.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (_ownsMutex)
            {
                _mutex?.ReleaseMutex();
            }
            base.OnExit(e);
        }

        /// <summary>
        /// Hooks three exception sources into one logger. The handlers log the failure, and only
        /// the dispatcher and task handlers stop it from propagating further.
        /// </summary>
        private void SetupExceptionHandling()
        {
            // An AppDomain-level unhandled exception cannot be marked handled, so this handler
            // only logs. The cast assumes the thrown object is an Exception.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                LogUnhandledException((Exception)e.ExceptionObject, "AppDomain.CurrentDomain.UnhandledException");

            DispatcherUnhandledException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "Application.Current.DispatcherUnhandledException");
                // Marking the exception handled keeps the application running after an exception
                // on the UI thread.
                e.Handled = true;
            };

            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                LogUnhandledException(e.Exception, "TaskScheduler.UnobservedTaskException");
                // SetObserved marks the faulted task's exception as observed after logging it.
                e.SetObserved();
            };
        }

        /// <summary>
        /// Starts from a message that names the source and then replaces it with the assembly name
        /// and version. The source label therefore appears only if reading the assembly name fails.
        /// The finally block logs the exception text whether or not that step succeeded.
        /// </summary>
        private void LogUnhandledException(Exception exception, string source)
        {
            string errorMessage = $"Unhandled exception ({source})";
            try
            {
                var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                errorMessage = $"Unhandled exception in {assemblyName.Name} v{assemblyName.Version}";
            }
            catch (Exception ex)
            {
                _logger!.Log(LogLevel.Error, $"Exception thrown in {GetType().Name}.{System.Reflection.MethodBase.GetCurrentMethod()?.Name}. Message: {ex.Message}");
            }
            finally
            {
                // The exception's ToString, with its stack trace, is appended directly after the
                // message text.
                _logger!.Log(LogLevel.Error, errorMessage + exception?.ToString());
            }
        }

        private void ConfigureServices(IServiceCollection services)
        {
            // Falls back to "Development" when the variable is unset, which selects
            // appsettings.Development.json as the optional override file.
            var envName = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Development";

            // Paths are resolved against the executable's folder, not the current working
            // directory. appsettings.json is required, and Build throws if it is missing. Later
            // sources override earlier ones: environment variables override
            // appsettings.{env}.json, which overrides appsettings.json.
            var config = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .AddJsonFile($"appsettings.{envName}.json", optional: true, reloadOnChange: true)
                .AddEnvironmentVariables()
                .Build();

            // Registers the built configuration itself so services can take IConfiguration
            // directly.
            services.AddSingleton<IConfiguration>(config);

            // Set up file logging to %AppData%\Tachomaster Client\Logs\Log.txt
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The log path becomes ApplicationData\APP_NAME\Logs\Log.txt.
            var appDirectory = APP_NAME;
            var logsDirectory = "Logs";

            // Configure Serilog Logger with rolling file sink (1GB file size, daily rolling)
            services.AddLogging(builder =>
            {
                // The logger is built inside the AddLogging callback, so it exists only once
                // logging is configured on the container.
                var loggerConfig = new LoggerConfiguration()
                    .Enrich.WithProperty("Application", APP_NAME)
                    .Enrich.FromLogContext();

                // Writes every level from Verbose upward. The size limit 1_073_741_824 is 1024³
                // bytes, one GiB per file. Files roll daily, and the 31 most recent are kept.
                loggerConfig.WriteTo.File(Path.Combine(appData, appDirectory, logsDirectory, "Log.txt"),
                    Serilog.Events.LogEventLevel.Verbose,
                    "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1_073_741_824,
                    rollingInterval: Serilog.RollingInterval.Day,
                    retainedFileCountLimit: 31);

                loggerConfig.WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}");

                // Also sets Serilog's static Log.Logger. With dispose: true, the logging provider
                // disposes the logger when the container is disposed, which flushes pending
                // events.
                Log.Logger = loggerConfig.CreateLogger();
                builder.AddSerilog(Log.Logger, dispose: true);
            });

            // Register Services
            services.AddSingleton<IConfigurationService, ConfigurationService>();
            // Services are singletons, so they are shared process-wide and any state they hold
            // lasts for the life of the application.
            services.AddSingleton<IDriverCardReaderService, DriverCardReaderService>();
            services.AddSingleton<ICardImageDecoder, CardImageDecoder>();
            // The evaluator is registered from another namespace like any other service, so
            // consumers receive it through injection.
            services.AddSingleton<VelvoVex.Tachomaster.WTD.IWtdEvaluator, VelvoVex.Tachomaster.WTD.WtdEvaluator>();
            services.AddSingleton<IWorkingTimeCheckService, WorkingTimeCheckService>();
            services.AddSingleton<IDirectoryService, DirectoryService>();
            services.AddSingleton<ILoggingService, LoggingService>();
            services.AddSingleton<DatabaseContext>();
            services.AddSingleton<IRestService, RestService>();
            services.AddSingleton<ITachomasterApiService, TachomasterApiService>();
            // One HttpClient instance is shared by every service that takes it through injection.
            services.AddSingleton<HttpClient>();
            services.AddSingleton<IBrandingService, BrandingService>();
            services.AddSingleton<IAccentService, AccentService>();
            services.AddSingleton<IConfigSyncService, ConfigSyncService>();
            services.AddSingleton<IAlertService, AlertService>();
            services.AddSingleton<ILoginService, LoginService>();
            services.AddSingleton<IVUReaderService, VUReaderService>();
            services.AddSingleton<IAboutService, AboutService>();
            services.AddSingleton<IEmploymentMapService, EmploymentMapService>();
            services.AddSingleton<IDigiVuReaderService, DigiVuReaderService>();
            services.AddSingleton<IDisplayImagesService, DisplayImagesService>();
            services.AddSingleton<IPendingUploadService, PendingUploadService>();
            services.AddSingleton<IMembershipService, MembershipService>();
            services.AddSingleton<IHeartbeatService, HeartbeatService>();
            services.AddSingleton<ISettingsService, SettingsService>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<ISessionService, SessionService>();
            services.AddSingleton<IBrowserService, BrowserService>();
            services.AddSingleton<IDatabaseService, DatabaseService>();
            services.AddSingleton<IPreferencesService, PreferencesService>();
            services.AddSingleton<IMemberService, MemberService>();
            services.AddSingleton<IAppPreferencesService, AppPreferencesService>();
            services.AddSingleton<IActivityLogService, ActivityLogService>();
            services.AddSingleton<IActivityLogRecorder, ActivityLogRecorder>();
            services.AddSingleton<IDataRetentionService, DataRetentionService>();
            services.AddSingleton<ISystemThemeService, SystemThemeService>();
            services.AddSingleton<IThemeService, ThemeService>();
            services.AddSingleton<IClipboardService, ClipboardService>();

            // Kiosk services
            services.AddSingleton<IKioskRegisterService, KioskRegisterService>();
            services.AddSingleton<IKioskVisitorService, KioskVisitorService>();
            services.AddSingleton<IKioskSessionStore, KioskSessionStore>();
            services.AddSingleton<IKioskRegisterHistoryService, KioskRegisterHistoryService>();
            // TimeProvider injection point.
            services.AddSingleton(TimeProvider.System);
            // The TimeProvider registered just above is available to services resolved after it
            // that take TimeProvider in their constructor.
            services.AddSingleton<IDisplayTimeService, DisplayTimeService>();
            // Offline-tolerance services — outbox + snapshot + PIN verifier + status sender.
            services.AddSingleton<IRegisterOutboxStore, RegisterOutboxStore>();
            services.AddSingleton<IKioskRegisterSnapshotStore, KioskRegisterSnapshotStore>();
            services.AddSingleton<IPinVerifier, PinVerifier>();
            services.AddSingleton<IRegisterStatusSender, RegisterStatusSender>();
            services.AddSingleton<IRegisterOutboxFlusher, RegisterOutboxFlusher>();
            services.AddSingleton<IRegisterOutboxService, RegisterOutboxService>();
            services.AddSingleton<IMonitorService, MonitorService>();
            services.AddSingleton<IUserActivityMonitor, UserActivityMonitor>();
            services.AddSingleton<ISessionKeepaliveService, SessionKeepaliveService>();

            // Register ViewModels
            services.AddSingleton<DriverCardReaderViewModel>();
            // View-models are singletons, so navigating back to a screen reuses the same instance
            // with its earlier state.
            services.AddSingleton<HomeViewModel>();
            services.AddSingleton<LoginViewModel>();
            services.AddSingleton<LogoutViewModel>();
            services.AddSingleton<NotesViewModel>();
            services.AddSingleton<SettingsViewModel>();
            services.AddSingleton<VUReaderViewModel>();
            services.AddSingleton<AboutViewModel>();
            services.AddSingleton<EmploymentMapViewModel>();
            services.AddSingleton<DigiVuReaderViewModel>();
            services.AddSingleton<DisplayImagesViewModel>();
            services.AddSingleton<GoToWebsiteViewModel>();
            services.AddSingleton<MainWindowViewModel>();

            // Register Views
            services.AddSingleton<DriverCardReaderView>();
            // Views are singletons too, so each view object is created once and reused on each
            // navigation.
            services.AddSingleton<HomeView>();
            services.AddSingleton<LoginView>();
            services.AddSingleton<LogoutView>();
            services.AddSingleton<SettingsView>();
            services.AddSingleton<VUReaderView>();
            services.AddSingleton<AboutView>();
            services.AddSingleton<DisplayImagesView>();
            services.AddSingleton<DigiVuReaderView>();
            services.AddSingleton<GoToWebsiteView>();
            // This is the instance OnStartup resolves and shows in standard mode.
            services.AddSingleton<MainWindow>();

            // Register Kiosk ViewModels
            services.AddSingleton<KioskLoginViewModel>();
            services.AddSingleton<KioskDriverCardViewModel>();
            services.AddSingleton<KioskWindowViewModel>();
            services.AddSingleton<KioskHomeViewModel>();
            services.AddSingleton<KioskNameSearchViewModel>();
            services.AddSingleton<KioskEmployeeDetailViewModel>();
            services.AddSingleton<KioskBreakLocationViewModel>();
            services.AddSingleton<KioskPinEntryViewModel>();
            services.AddSingleton<KioskConfirmationViewModel>();
            services.AddSingleton<KioskVisitorViewModel>();
            services.AddSingleton<KioskVisitorListViewModel>();
            services.AddSingleton<KioskVisitorPlusOneViewModel>();
            services.AddSingleton<KioskSiteChangeViewModel>();
            services.AddSingleton<KioskSiteRegisterViewModel>();
            services.AddSingleton<KioskExitPinViewModel>();
            services.AddSingleton<KioskConfigViewModel>();
            services.AddSingleton<KioskRegisterAttemptsViewModel>();
            services.AddSingleton<KioskCloseConfirmViewModel>();
            services.AddSingleton<KioskMonitorSelectViewModel>();
            services.AddSingleton<KioskChangePinViewModel>();
            services.AddSingleton<KioskBrandingViewModel>();
            services.AddSingleton<KioskHistoryViewModel>();

            // Register Kiosk Views
            services.AddSingleton<KioskHomeView>();
            // Kiosk views follow the same singleton pattern as the standard views.
            services.AddSingleton<KioskNameSearchView>();
            services.AddSingleton<KioskEmployeeDetailView>();
            services.AddSingleton<KioskBreakLocationView>();
            services.AddSingleton<KioskPinEntryView>();
            services.AddSingleton<KioskConfirmationView>();
            services.AddSingleton<KioskVisitorView>();
            services.AddSingleton<KioskVisitorListView>();
            services.AddSingleton<KioskVisitorPlusOneView>();
            services.AddSingleton<KioskSiteChangeView>();
            services.AddSingleton<KioskSiteRegisterView>();
            services.AddSingleton<KioskExitPinView>();
            services.AddSingleton<KioskConfigView>();
            services.AddSingleton<KioskCloseConfirmView>();
            services.AddSingleton<KioskLoginView>();
            services.AddSingleton<KioskDriverCardView>();
            services.AddSingleton<KioskMonitorSelectView>();
            services.AddSingleton<KioskChangePinView>();
            services.AddSingleton<KioskBrandingView>();
            services.AddSingleton<KioskHistoryView>();
            // This is the instance OnStartup resolves and shows in kiosk mode.
            services.AddSingleton<KioskWindow>();
        }
    }
}
