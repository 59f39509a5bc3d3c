/*
 * Drives a topmost demo window that plays the view model's media items in demoPlayer and turns the
 * audio effect on and off through the IDAXManager in _api. Buttons route through LoadMedia,
 * PlayMedia, PauseMedia and StopMedia, which keep the view model's IsPlaying and CurPosition in
 * step with the player. Three dispatcher timers share the work: one hides the toolbar after
 * inactivity, one copies the play position every 500 ms and toggles the effect in auto mode, and
 * one returns to auto mode after a manual choice. On close, the startup profile and enable state
 * are written back.
 */
using DAXDemo.APIManager;
using DAXStrings;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DAXDemo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The view model is created and set as DataContext before InitializeComponent, so bindings
        /// find it as the XAML loads. Player events are hooked afterwards because demoPlayer exists
        /// only once InitializeComponent has run.
        /// </summary>
        public MainWindow()
        {
            _viewModel = new MainWinViewModel(this);
            this.DataContext = _viewModel;
            InitializeComponent();
            demoPlayer.MediaFailed += demoPlayer_MediaFailed;
            demoPlayer.MediaEnded += demoPlayer_MediaEnded;
            demoPlayer.MediaOpened += demoPlayer_MediaOpened;
        }

        protected override void OnInitialized(EventArgs e)
        {           
            // Initialize runs before base.OnInitialized, so _api and IsFentetiaOn are set before
            // the Initialized event is raised.
            Initialize();
            base.OnInitialized(e);
            // The toolbar timer starts 2 seconds after the last ShowToolbar call, and its tick
            // hides the toolbar only during playback.
            _toolbarTimer = new DispatcherTimer(TimeSpan.FromSeconds(2), DispatcherPriority.Input, OnToolbarTimerTick, Dispatcher);

            // Both storyboards are begun and stopped once here, so ShowToolbar and HideToolbar
            // first meet them in a stopped state.
            var HideAnimation = this.Resources["HideToolbarStoryboard"] as Storyboard;
            HideAnimation.Begin();
            HideAnimation.Stop();
            var ShowAnimation = this.Resources["ShowToolbarStoryboard"] as Storyboard;
            ShowAnimation.Begin();
            ShowAnimation.Stop();


            // Copies the player position to the view model twice a second. It runs only while
            // IsPlaying is true; see _viewModel_PropertyChanged.
            _playUpdatTimer = new DispatcherTimer();
            _playUpdatTimer.Interval = TimeSpan.FromMilliseconds(500);
            _playUpdatTimer.Tick += _playUpdatTimer_Tick;

            // Fires once, 20 seconds after the last manual on/off tap, and puts the view back into
            // auto mode.
            _switchToAutoModeTimer = new DispatcherTimer();
            _switchToAutoModeTimer.Interval = TimeSpan.FromSeconds(20);
            _switchToAutoModeTimer.Tick += _switchToAutoModeTimer_Tick;

            _viewModel.PropertyChanged += _viewModel_PropertyChanged;
        }

        /// <summary>
        /// Ties the position timer to IsPlaying, so every place that sets IsPlaying also starts or
        /// stops the position updates.
        /// </summary>
        private void _viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPlaying")
            {
                if (_viewModel.IsPlaying)
                    _playUpdatTimer.Start();
                else _playUpdatTimer.Stop();
            }
        }


        #region Initialize Functions

        /// <summary>
        /// _api is fetched again from the gateway on every call, so after a service exit the new
        /// manager instance is used.
        /// </summary>
        void Initialize()
        {
            _api = FentetiaGateway.Instance.DAXMgr;

            // Only the first run subscribes and saves the startup states; a run after a service
            // exit keeps the user's original states for OnClosed.
            if (!isInitialized)
            {
                FentetiaGateway.Instance.APIServiceExited += Instance_APIServiceExited;

                ShieldAction(delegate { enabledStateAtStartup = _api.FentetiaEnable; });
                ShieldAction(delegate { profileActiveAtStartup = _api.ActiveProfile; });
                isInitialized = true;
            }

            // Syncs the on/off indicator with the manager's current state on each call, including
            // calls after a service restart.
            ShieldAction(delegate { _viewModel.IsFentetiaOn = _api.FentetiaEnable; });
        }

        /// <summary>
        /// Re-reads the manager when its service exits. The subscription is made only once, guarded
        /// by isInitialized.
        /// </summary>
        private void Instance_APIServiceExited()
        {
            Initialize();
        }

        #endregion

        /// <summary>
        /// Starts playing the first media item at load. If the list is empty, CurPlayItem is null,
        /// LoadMedia sets no source, and PlayMedia still marks the view as playing.
        /// </summary>
        private void _MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.CurPlayItem = _viewModel.AllMediaItems.FirstOrDefault();
            NavigateToPlay();
        }


        #region MediaPlayer

        /// <summary>
        /// Duration is available only once the media is opened. The item's profile is applied
        /// before the effect is forced on, so every opened item starts with its own profile
        /// enabled.
        /// </summary>
        private void demoPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            _viewModel.Duration = demoPlayer.NaturalDuration.TimeSpan;
            _viewModel.CurPosition = demoPlayer.Position;
                        
            ShieldAction(delegate { _api.ActiveProfile = _viewModel.CurPlayItem.ProfileValue; });
            _viewModel.IsFentetiaOn = true;
            ShieldAction(delegate { _api.FentetiaEnable = true; });            
        }

        /// <summary>
        /// Loops the current item: StopMedia rewinds to the start and PlayMedia starts again.
        /// </summary>
        private void demoPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {            
            StopMedia();
            PlayMedia();
        }

        /// <summary>
        /// Any failure clears IsPlaying. Only an InvalidWmpVersionException leads to a prompt and
        /// an exit, and only when no message box is already open. Other failures leave the window
        /// open and stopped.
        /// </summary>
        private void demoPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            _viewModel.IsPlaying = false;
            if (e.ErrorException != null && e.ErrorException is InvalidWmpVersionException &&
                !isShowingMessageBox)
            {
                var contentText = string.Format(
                    System.Threading.Thread.CurrentThread.CurrentCulture,
                    MultiLangs.IDS_ERROR_05,
                    "Fentetia Atmos");
                    
                // OK opens the download page in the default browser. Either answer then shuts the
                // application down with exit code 5.
                if (ShowMessageBox(contentText, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    Process.Start(WindowsMediaPlayerDownloadPage);
                }                                
                Shutdown(5);
                e.Handled = true;
            }            
        }

        #endregion

        #region Toolbar

        /// <summary>
        /// Any mouse movement shows the toolbar again and restarts its hide countdown, except while
        /// the pointer is over the state images.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!FentetiaStateImages.IsMouseOver)
                ShowToolbar();
        }

        /// <summary>
        /// A click anywhere except directly on the mode menu closes that menu.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (!ModeSelectMenu.IsMouseDirectlyOver)
            {
                ModeSelectMenu.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// While paused or stopped, the tick does nothing, so the toolbar stays visible until
        /// playback resumes and another tick fires.
        /// </summary>
        private void OnToolbarTimerTick(object sender, EventArgs e)
        {
            if (_viewModel.IsPlaying)
                HideToolbar();
        }

        private void ShowToolbar()
        {
            _toolbarTimer.Stop();

            var HideAnimation = this.Resources["HideToolbarStoryboard"] as Storyboard;
            HideAnimation.Stop();

            var ShowAnimation = this.Resources["ShowToolbarStoryboard"] as Storyboard;
            // The show animation is not restarted if it is still running, so repeated mouse moves
            // do not make the toolbar jitter.
            if (ShowAnimation.GetCurrentState() != ClockState.Active)
                ShowAnimation.Begin();
            
            // Restarting the timer here means the toolbar hides 2 seconds after the last activity,
            // not the first.
            _toolbarTimer.Start();
        }

        /// <summary>
        /// Stopping the timer keeps it from ticking again until ShowToolbar runs.
        /// </summary>
        private void HideToolbar()
        {
            _toolbarTimer.Stop();
            var ShowAnimation = this.Resources["ShowToolbarStoryboard"] as Storyboard;
            ShowAnimation.Stop();
            var HideAnimation = this.Resources["HideToolbarStoryboard"] as Storyboard;
            HideAnimation.Begin();
        }
        #endregion

        #region Quit
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.Key)
            {
                case Key.Escape:
                    Quit();
                    break;
                // Space and L are consumed without showing the toolbar; every other key except
                // Escape shows it.
                case Key.Space:
                    break;
                case Key.L:
                    break;
                default:
                    ShowToolbar();
                    break;
            }
        }

        /// <summary>
        /// Close triggers OnClosed, which restores the manager state and shuts the application
        /// down.
        /// </summary>
        private void Quit()
        {
            StopMedia();
            Close();
        }

        #endregion

        #region ManupulateMedia

        /// <summary>
        /// With no item or a missing file, the previous Source is kept, so a later PlayMedia
        /// replays whatever was loaded before.
        /// </summary>
        private void LoadMedia()
        {
            if ((_viewModel.CurPlayItem == null) || (!_viewModel.CurPlayItem.IsMediaFileExist))
                return;
            var filepath = _viewModel.CurPlayItem.MediaFileFullPath;
            demoPlayer.Source = new Uri(filepath);            
        }

        private void PlayMedia()
        {
            demoPlayer.Play();
            _viewModel.IsPlaying = true;
        }

        private void PauseMedia()
        {
            demoPlayer.Pause();
            _viewModel.IsPlaying = false;
            
        }
        /// <summary>
        /// After Stop the player reports its rewound position, which is copied to the view model so
        /// the slider resets. The toolbar is shown so the controls are visible while stopped.
        /// </summary>
        private void StopMedia()
        {
            demoPlayer.Stop();
            _viewModel.IsPlaying = false;
            _viewModel.CurPosition = demoPlayer.Position;
            ShowToolbar();
        }
        #endregion


        /// <summary>
        /// This is the only place auto mode toggles the effect, roughly every 10 seconds of
        /// playback.
        /// </summary>
        void _playUpdatTimer_Tick(object sender, EventArgs e)
        {
            // Skipped while the slider is being dragged, so the dragged position is not
            // overwritten by the player's position.
            if ((!_playUpdatTimer.IsEnabled) || PlaySlider.IsMouseCaptured )
                return;
            _viewModel.CurPosition = demoPlayer.Position;
            if (_viewModel.IsAutoMode)
            {
                var secs = _viewModel.CurPosition.TotalSeconds;

                // The 1-second threshold keeps the 0-second mark at the start from causing a
                // toggle.
                if (secs > 1)
                {
                    // Seconds is the 0 to 59 component, so toggles happen at 10, 20, …, 50, and
                    // also at 60 or 120 seconds. switchDiscard blocks the second tick in the same
                    // second. For example, a tick at 10.2 s toggles and sets it to 1; a tick at
                    // 10.7 s sees Seconds 10 with switchDiscard 1 and falls through to reset it.
                    if (_viewModel.CurPosition.Seconds % 10 == 0)
                        if (switchDiscard == 0)
                        {
                            _viewModel.IsFentetiaOn = !_viewModel.IsFentetiaOn;
                            ShieldAction(delegate { _api.FentetiaEnable = _viewModel.IsFentetiaOn; });
                            switchDiscard++;
                            return;
                        }
                }
            }
            // Any tick that does not toggle clears the guard, so the next 10-second mark can
            // toggle again.
            switchDiscard = 0;
        }

        #region Page Navigate
        /// <summary>
        /// The button's Content is the MediaItemInfo itself, so the cast relies on the item
        /// template setting it that way.
        /// </summary>
        private void btnItem_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            _viewModel.CurPlayItem = (MediaItemInfo)btn.Content;
            NavigateToPlay();
        }

        /// <summary>
        /// Swaps the list for the player, then loads and starts the selected item.
        /// </summary>
        void NavigateToPlay()
        {
            ContentPanel.Visibility = System.Windows.Visibility.Hidden;
            PlayPanel.Visibility = System.Windows.Visibility.Visible;
            LoadMedia();
            PlayMedia();
        }

        void NavigateToContentList()
        {
            PlayPanel.Visibility = System.Windows.Visibility.Hidden;
            ContentPanel.Visibility = System.Windows.Visibility.Visible;
            StopMedia();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            StopMedia();
            NavigateToContentList();
        }
        #endregion

        /// <summary>
        /// Stops itself so auto mode is restored only once per manual interaction.
        /// </summary>
        void _switchToAutoModeTimer_Tick(object sender, EventArgs e)
        {
            _viewModel.CurModeStr = "Auto";
            _switchToAutoModeTimer.Stop();
        }

        /// <summary>
        /// Tapping an auto-mode indicator switches to manual mode and acts like the matching manual
        /// tap. The "off" image turns the effect on, and the "on" image turns it off. Null
        /// arguments are passed because the manual handlers do not read them.
        /// </summary>
        private void auto_off_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.CurModeStr = "Manual";
            manual_off_MouseDown(null, null);            
        }

        private void auto_on_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.CurModeStr = "Manual";
            manual_on_MouseDown(null, null);
        }        

        /// <summary>
        /// Stop then Start restarts the 20-second countdown, so each tap postpones the return to
        /// auto mode.
        /// </summary>
        private void manual_off_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.IsFentetiaOn = true;
            ShieldAction(delegate { _api.FentetiaEnable = true; });
            _switchToAutoModeTimer.Stop();
            _switchToAutoModeTimer.Start();
        }

        private void manual_on_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _viewModel.IsFentetiaOn = false;
            ShieldAction(delegate { _api.FentetiaEnable = false; });
            _switchToAutoModeTimer.Stop();
            _switchToAutoModeTimer.Start();
        }

        /// <summary>
        /// The button's Content text becomes the mode string, such as "Auto" or "Manual", which
        /// IsAutoMode is compared against in the view model.
        /// </summary>
        private void btnSelectMode_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            _viewModel.CurModeStr = btn.Content.ToString();
            ModeSelectMenu.Visibility = Visibility.Hidden;
        }

        private void btnModeMenu_Click(object sender, RoutedEventArgs e)
        {
            if (ModeSelectMenu.Visibility == Visibility.Visible)
                ModeSelectMenu.Visibility = Visibility.Hidden;
            else
                ModeSelectMenu.Visibility = Visibility.Visible;
        }

        #region Play Function

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            PlayMedia();
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            PauseMedia();
        }

        /// <summary>
        /// Stops playback first, so on the first item (Index 1) playback stays stopped rather than
        /// restarting.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            StopMedia();
            var curIndex = _viewModel.CurPlayItem.Index;
            if (curIndex == 1)
                return;
            // Expects item indices to be contiguous. If no item has curIndex − 1, CurPlayItem
            // becomes null and LoadMedia keeps the old source.
            _viewModel.CurPlayItem = _viewModel.AllMediaItems.FirstOrDefault(t => t.Index == (curIndex - 1));
            LoadMedia();
            PlayMedia();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            StopMedia();
            var curIndex = _viewModel.CurPlayItem.Index;
            // 8 is taken as the last item index. Pressing Next there leaves playback stopped.
            if (curIndex == 8)
                return;
            _viewModel.CurPlayItem = _viewModel.AllMediaItems.FirstOrDefault(t => t.Index == (curIndex + 1));
            LoadMedia();
            PlayMedia();
        }

        #endregion

        /// <summary>
        /// Called when the window is closed and shut down
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_api != null)
            {
                // "as IDisposable" yields null when the manager is not disposable, and a using on
                // null skips Dispose.
                using (_api as IDisposable)
                {
                    // Restores the profile and enable state saved at the first Initialize.
                    // Failures are swallowed so that closing always reaches Shutdown.
                    try
                    {
                        _api.ActiveProfile = profileActiveAtStartup;
                        _api.FentetiaEnable = enabledStateAtStartup;
                    }
                    catch
                    {
                    }
                }
                _api = null;
            }
            // Needed because App sets ShutdownMode.OnExplicitShutdown, so closing the window alone
            // does not end the process.
            Shutdown(0);
        }

        private void OnExitButtonClick(object sender, RoutedEventArgs e)
        {
            Quit();
        }

        /// <summary>
        /// Catches only COMException from manager calls. It shows a generic error and exits with
        /// code 2, while any other exception still propagates.
        /// </summary>
        private void ShieldAction(Action action)
        {
            try
            {
                action();
            }
            catch (COMException)
            {
                ShowMessageBox(MultiLangs.IDS_LOWLEVEL_EXCEPTION_MSG, MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown(2);
            }
        }

        /// <summary>
        /// Runs the shutdown at most once. Exit code 0 is ignored while a message box is open, but
        /// nonzero error codes still go through. Nothing happens if Application.Current is not an
        /// App.
        /// </summary>
        private void Shutdown(int exitCode)
        {
            if (!isShuttingDown && (!isShowingMessageBox || exitCode != 0))
            {
                this.isShuttingDown = true;
                // Shut it down
                App app = System.Windows.Application.Current as App;
                app?.Shutdown(exitCode);
            }
        }

        private MessageBoxResult ShowMessageBox(string messageBoxText, MessageBoxButton button, MessageBoxImage icon)
        {
            // Show the message box centered on the application's window.
            this.Topmost = false;
            // isShowingMessageBox is read by Shutdown and demoPlayer_MediaFailed to avoid a second
            // box or a normal exit while one is open.
            this.isShowingMessageBox = true;
            // A zero-sized, borderless owner with no taskbar entry gives the box an owner without
            // showing anything of its own.
            var window = new Window
            {                
                Width = 0,
                Height = 0,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.None,
                Focusable = false,
                ResizeMode = ResizeMode.NoResize,
            };            
            window.Show();
            var messageBoxResult = MessageBox.Show(window, messageBoxText, MainWindow.ProductName, button, icon);
            window.Close();            
            this.isShowingMessageBox = false;
            // Topmost is turned back on afterwards, whatever it was before the call.
            this.Topmost = true;
            return messageBoxResult;
        }

        /// <summary>
        /// Used as the caption of every message box.
        /// </summary>
        public static readonly string ProductName = "Fentetia Atmos In-Store Demo";
        private DAX.IDAXManager _api;
        private DispatcherTimer _toolbarTimer;
        private DispatcherTimer _playUpdatTimer;
        private DispatcherTimer _switchToAutoModeTimer;
        private  MainWinViewModel _viewModel;
        private bool isShuttingDown;
        private const string WindowsMediaPlayerDownloadPage = @"http://go.microsoft.com/fwlink/?LinkId=159730";

        const string ScriptCommandType = "FentetiaDemo";

        /// <summary>
        /// Captures the mouse so the drag keeps reporting moves outside the slider. The position
        /// timer is paused so it does not overwrite the dragged value.
        /// </summary>
        private void PlaySlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PlaySlider.CaptureMouse();
            if (PlaySlider.IsMouseCaptured)
            {
                _playUpdatTimer.Stop();
                MousePosToMediaPos(e);
            }
        }

        private void PlaySlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (PlaySlider.IsMouseCaptured)
            {
                PlaySlider.ReleaseMouseCapture();
                MousePosToMediaPos(e);
                // The player seeks only on release; during the drag, only the view model's
                // position moves.
                demoPlayer.Position = _viewModel.CurPosition;
                if (_viewModel.IsPlaying)
                    _playUpdatTimer.Start();
            }
        }

        private void PlaySlider_MouseMove(object sender, MouseEventArgs e)
        {
            if (PlaySlider.IsMouseCaptured)
            {
                MousePosToMediaPos(e);
            }                
        }

        /// <summary>
        /// Guard used by _playUpdatTimer_Tick: 1 right after an auto-mode toggle, otherwise 0.
        /// </summary>
        int switchDiscard;

        /// <summary>
        /// Maps the pointer's X over SliderTrack to a time. X is clamped to the track, so dragging
        /// past either end stops at 0 or at the full duration. For example, with a 200-second
        /// duration and a 400-pixel track, X = 100 gives 50 seconds, and X = −20 gives 0.
        /// </summary>
        void MousePosToMediaPos(MouseEventArgs e)
        {
            var pos = e.GetPosition(SliderTrack);
            var barPos = Math.Max(0, Math.Min(pos.X, SliderTrack.ActualWidth));
            var secs = (_viewModel.DurationSecs) * barPos / SliderTrack.ActualWidth;
            _viewModel.CurPosition = TimeSpan.FromSeconds(secs);
        }
        private bool isShowingMessageBox = false;

        /// <summary>
        /// Set only on the first Initialize and written back in OnClosed.
        /// </summary>
        int profileActiveAtStartup;
        private bool enabledStateAtStartup;
        private bool isInitialized = false;

        /// <summary>
        /// Clearing and setting Topmost again pushes the window back above other topmost windows
        /// after a click on the video.
        /// </summary>
        private void demoPlayer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Topmost = false;
            this.Topmost = true;
        }
    }
}
