/*
 * Holds the state that MainWindow binds to and announces changes through PropertyChanged. Stored
 * properties go through SetProperty, which raises the event only when the new value differs from
 * the old one. DurationSecs, SliderThumbMargin and IsAutoMode keep no field of their own; the
 * setters of the properties they are computed from announce them. SliderThumbMargin also reads the
 * window's slider track, so the view model needs its MainWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DAXDemo
{
    /// <summary>
    /// What MainWindow shows: the clip list, the clip playing, its position and the audio
    /// enhancement's state and mode.
    /// </summary>
    public class MainWinViewModel : INotifyPropertyChanged
    {
        public MainWinViewModel(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Built once when the view model is created, from the folder in App.MediaItemsPath; the
        /// list itself is never replaced.
        /// </summary>
        public List<MediaItemInfo> AllMediaItems { get; } = MediaItemInfo.GetAll(App.MediaItemsPath);

        public MediaItemInfo CurPlayItem
        {
            get { return _curPlayItem; }
            set { SetProperty(ref _curPlayItem, value); }
        }

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set { SetProperty(ref _isPlaying, value); }
        }

        public bool IsFentetiaOn
        {
            get { return _isFentetiaOn; }
            set { SetProperty(ref _isFentetiaOn, value); }
        }

        public TimeSpan CurPosition
        {
            get { return _curPosition; }
            set
            {
                // A new position moves the thumb, so SliderThumbMargin is announced as well;
                // setting an equal position raises nothing.
                if (SetProperty(ref _curPosition, value))
                    OnPropertyChanged(nameof(SliderThumbMargin));
            }
        }

        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                if (SetProperty(ref _duration, value))
                {
                    OnPropertyChanged(nameof(DurationSecs));
                    OnPropertyChanged(nameof(SliderThumbMargin));
                }
            }
        }

        public double DurationSecs
        {
            get { return Duration.TotalSeconds; }
        }

        /// <summary>
        /// Places the slider thumb along the track by CurPosition against Duration.
        /// </summary>
        public Thickness SliderThumbMargin
        {
            get
            {
                // With no duration yet, or a zero one, the thumb stays at the left edge instead of
                // dividing by zero.
                if (DurationSecs <= 0)
                    return new Thickness();
                // The left margin is the track width times the played fraction: a track 300 wide
                // at 30 s of 120 s gives 300 × 30 / 120 = 75.
                return new Thickness(_mainWindow.SliderTrack.ActualWidth * CurPosition.TotalSeconds / DurationSecs, 0, 0, 0);
            }
        }

        /// <summary>
        /// "Auto" or "Manual".
        /// </summary>
        public string CurModeStr
        {
            get { return _curModeStr; }
            set
            {
                if (SetProperty(ref _curModeStr, value))
                    OnPropertyChanged(nameof(IsAutoMode));
            }
        }

        public bool IsAutoMode
        {
            // Exact, case-sensitive match; any other text, null included, makes this false.
            get { return CurModeStr == "Auto"; }
        }

        /// <summary>
        /// propertyName is filled in with the calling property's name; the true result lets setters
        /// announce the properties derived from the one they changed.
        /// </summary>
        private bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private readonly MainWindow _mainWindow;
        private MediaItemInfo _curPlayItem;
        private bool _isPlaying;
        private bool _isFentetiaOn;
        private TimeSpan _curPosition;
        private TimeSpan _duration;
        /// <summary>
        /// Starts as Auto, so IsAutoMode is true before any mode is set.
        /// </summary>
        private string _curModeStr = "Auto";
    }
}
