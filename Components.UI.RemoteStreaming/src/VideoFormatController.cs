/*
 * Keeps one editable streaming format in step with four preset formats that are built from the
 * current switcher properties. Choosing a preset copies its settings into the current format.
 * Editing the current format checks again which preset, if any, it still equals. Instances come
 * only from CreateController, which runs the private constructor and then SetupDefaults, where the
 * real presets and the event handlers are set up. Two flags mute the handlers while the controller
 * writes to the formats itself, so its own updates don't loop back. Each update ends by scoring
 * the current format with streaming_quality.
 */
using Components.UI.Config;
using Components.UI.Controls;
using Components.UI.RemoteStreaming.ViewModels;
using Components.UI.VideoControls;
using FrameWork.Versions.Base.CLR;
using Framework.UI.Video.Launcher;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using FrameWork.Versions.CLR;
using System.Windows;

namespace Components.UI.RemoteStreaming
{
    /// <summary>
    ///     Controls the Video Format for the Remote Streaming feature.
    /// </summary>
    public sealed class VideoFormatController : DynamicBindableObject
    {
        #region [ Fields ]

        /// <summary>
        /// Set by CompareAndUpdate while it rewrites the presets' IsSelected flags, so
        /// OnFormatIsSelectedChanged ignores those writes instead of running its own selection
        /// logic on top.
        /// </summary>
        private bool _IgnoreSelectionChanges;
        /// <summary>
        /// Audio channel count read once from the launcher configuration in the constructor;
        /// HaveQuad is derived from it and cannot change afterwards.
        /// </summary>
        private int _numChannels;

        /// <summary>
        /// Static, so every controller shares it; the first constructor that finds it null loads it
        /// from "Launcher.configuration" and later instances reuse that object.
        /// </summary>
        static Framework.UI.Video.Launcher.Configuration m_LauncherConfiguration;
        #endregion

        #region [ Properties ]

        /// <summary>
        ///     Gets a boolean that indicates if the current format isn't one of the pre determined options.
        /// </summary>
        public bool IsCustomFormatSelected
        {
            // True when CurrentFormat equals none of the four presets; written by
            // CompareAndUpdate, OnFormatIsSelectedChanged and SetupDefaults.
            get { return GetPropertyValue<bool>(nameof(IsCustomFormatSelected)); }
            set { SetPropertyValue(nameof(IsCustomFormatSelected), value); }
        }

        /// <summary>
        ///     Gets the "Low" video format.  
        /// </summary>
        public StreamingVideoFormat LowFormat
        {
            get { return GetPropertyValue<StreamingVideoFormat>(nameof(LowFormat)); }
            // Private setters: the presets are replaced only by SetupDefaults, which attaches the
            // IsSelectedChanged handlers after the final instances exist.
            private set { SetPropertyValue(nameof(LowFormat), value); }
        }

        /// <summary>
        ///     Gets the "Medium" video format.
        /// </summary>
        public StreamingVideoFormat MediumFormat
        {
            get { return GetPropertyValue<StreamingVideoFormat>(nameof(MediumFormat)); }
            private set { SetPropertyValue(nameof(MediumFormat), value); }
        }

        /// <summary>
        ///     Gets the "High" video format. 
        /// </summary>
        public StreamingVideoFormat HighFormat
        {
            get { return GetPropertyValue<StreamingVideoFormat>(nameof(HighFormat)); }
            private set { SetPropertyValue(nameof(HighFormat), value); }
        }

        /// <summary>
        ///     Gets the "Session" video format.  The Session Format is the format 
        ///     is dependent upon the current SwitcherProperties size and the framerate.
        /// </summary>
        public StreamingVideoFormat SessionFormat
        {
            // Unlike Low, Medium and High, its resolution and framerate come from the switcher,
            // and SetupDefaults computes its video bitrate from them.
            get { return GetPropertyValue<StreamingVideoFormat>(nameof(SessionFormat)); }
            private set { SetPropertyValue(nameof(SessionFormat), value); }
        }

        /// <summary>
        ///     Gets the current format.  
        /// </summary>
        public StreamingVideoFormat CurrentFormat
        {
            get { return GetPropertyValue<StreamingVideoFormat>(nameof(CurrentFormat)); }
            // The same instance is kept for the controller's whole life; UpdateCurrentSelection
            // copies presets into it field by field, so the FormatPropertyChanged subscription
            // made in SetupDefaults stays attached.
            private set { SetPropertyValue(nameof(CurrentFormat), value); }
        }

        /// <summary>
        ///     Gets the XRes of the current <see cref="SwitcherProperties"/>; This is not updated during streaming.
        /// </summary>
        public int MaxXRes
        {
            // Read from SwitcherProperties on every get; UpdateCurrentSelection uses the same
            // source to clamp preset resolutions.
            get { return SwitcherProperties.XRes; }
        }

        /// <summary>
        ///     Gets the YRes of the current <see cref="SwitcherProperties"/>; This is not updated during streaming.
        /// </summary>
        public int MaxYRes
        {
            get { return SwitcherProperties.YRes; }
        }
        #endregion
        /// <summary>
        /// Visible only when the launcher configuration reports more than two audio channels, so 4
        /// gives Visible and 2 gives Collapsed.
        /// </summary>
        public Visibility HaveQuad => (_numChannels <= 2) ? Visibility.Collapsed : Visibility.Visible;

        #region [ Constructor ]

        /// <summary>
        /// Starts true, so OnFormatPropertyChanged does nothing until the first
        /// UpdateCurrentSelection call in SetupDefaults finishes and clears it.
        /// </summary>
        private bool _IgnorePropertyChanges = true;

        /// <summary>
        /// While true, edits to CurrentFormat do not re-match the presets.
        /// </summary>
        public bool IgnoreNotifications
        {
            get { return _IgnorePropertyChanges; }
            // UpdateCurrentSelection sets this back to false when it ends, which overrides any
            // true written here.
            set { _IgnorePropertyChanges = value; }
        }

        /// <summary>
        /// Private, so callers must use CreateController: the presets built here are placeholders
        /// that SetupDefaults replaces, and handlers are attached only there.
        /// </summary>
        VideoFormatController()
        {
            IsCustomFormatSelected = false;

            LowFormat = new StreamingVideoFormat { Name = "Low" };
            MediumFormat = new StreamingVideoFormat { Name = "Medium" };
            HighFormat = new StreamingVideoFormat { Name = "High" };
            SessionFormat = new StreamingVideoFormat { Name = "Session" };
            // Of the instances created here, only CurrentFormat survives SetupDefaults.
            CurrentFormat = new StreamingVideoFormat { Name = "Custom" };

            if (m_LauncherConfiguration == null)
            {
                m_LauncherConfiguration = new Framework.UI.Video.Launcher.Configuration("Launcher.configuration");
            }

            _numChannels = m_LauncherConfiguration.AudioSettings.NumChannels;

            // The HEVC profile is offered only when the licence setting is exactly "true" and the
            // product type is one of the three checked; every other case gets the three H.264
            // profiles.
            if (Access.Setting("/features/hevc_license").Equals("true"))
            {
                if (Access.ProductType() == ProductType.KAYAK || Access.ProductType() == ProductType.GULFSTREAM || Access.ProductType() == ProductType.BEAUFORT)
                {
                    DefaultProfiles = new ObservableCollection<CodecProfile>
                    {
                        new CodecProfile(H264Profile.Baseline, "H.264 Baseline Profile"),
                        new CodecProfile(H264Profile.Main, "H.264 Main Profile"),
                        new CodecProfile(H264Profile.High, "H.264 High Profile"),
                        new CodecProfile(H264Profile.HevcMain, "HEVC Main Profile")
                    };
                }
                else
                {
                    DefaultProfiles = new ObservableCollection<CodecProfile>
                    {
                        new CodecProfile(H264Profile.Baseline, "H.264 Baseline Profile"),
                        new CodecProfile(H264Profile.Main, "H.264 Main Profile"),
                        new CodecProfile(H264Profile.High, "H.264 High Profile")
                    };
                }
            }
            else
            {
                DefaultProfiles = new ObservableCollection<CodecProfile>
                {
                    new CodecProfile(H264Profile.Baseline, "H.264 Baseline Profile"),
                    new CodecProfile(H264Profile.Main, "H.264 Main Profile"),
                    new CodecProfile(H264Profile.High, "H.264 High Profile")
                };
            }
        }

        #endregion

        #region [ Public methods ]

        /// <summary>
        /// Loads the saved settings into the existing CurrentFormat rather than into a new
        /// instance, then matches them against the presets so the right preset, or the custom
        /// state, shows as selected. If the read fails, no matching is done and false is returned.
        /// </summary>
        public bool TryLoadDataObject(XElement element)
        {
            var hasRead = CurrentFormat.TryLoadDataObject(element);
            if (hasRead)
            {
                CompareAndUpdate();
            }
            return hasRead;
        }

        /// <summary>
        /// Only CurrentFormat is written, under the element name "video_format"; the presets are
        /// not saved, and SetupDefaults rebuilds them from the switcher properties.
        /// </summary>
        public XElement SerializeDataObject()
        {
            return CurrentFormat.SerializeDataObject("video_format");
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public ObservableCollection<CodecProfile> DefaultProfiles { get; private set; }
        #endregion

        #region [ Helper methods ]
        /// <summary>
        /// Builds Low, Medium and High from fixed values and Session from the switcher resolution
        /// and framerate. It then copies Medium into CurrentFormat as the default, and only after
        /// that attaches the event handlers, so none of these setup writes reach them.
        /// </summary>
        private void SetupDefaults()
        {
            // Stays at 160 kbps unless the resolution checks below change it; only the Session
            // preset uses it.
            Bitrate defaultAudioBitrate = AudioBitrates._160;
            bool isPAL = SwitcherProperties.PAL;
            bool defaultIsInterlaced = false;

            // Setup the default supported formats.
            // - Low: Specifically uses the Stereo 44.1k, Main profile, NTSC/PAL SD 
            //        Aspect Ratio with 160kbps.
            LowFormat = new StreamingVideoFormat
            {
                Name = "Low",
                IsInterlaced = defaultIsInterlaced,
                Framerate = isPAL ? VideoFramerateCollection.PAL : VideoFramerateCollection.NTSC,
                BroadcastFormat = isPAL ? BroadcastFormatType.Pal : BroadcastFormatType.Ntsc,
                SelectedAudioBitrate = AudioBitrates._160,
                SelectedAudioChannelFormat = AudioChannelFormatCollection.Stereo,
                SelectedAudioSampleRate = AudioSampleRateCollection._441k,
                SelectedProfile = H264Profile.Main,
                VideoBitrate = VideoBitrates._1224.Value,
                XRes = VideoResolutionCollection.SD.Width,
                YRes = VideoResolutionCollection.SD.Height
            };

            // - Medium: Specifically uses the Stereo 44.1k, Main profile, NTSC/PAL HD 
            //           Aspect Ratio with 160kbps.
            MediumFormat = new StreamingVideoFormat
            {
                Name = "Medium",
                IsInterlaced = defaultIsInterlaced,
                Framerate = isPAL ? VideoFramerateCollection.PAL : VideoFramerateCollection.NTSC,
                BroadcastFormat = isPAL ? BroadcastFormatType.Pal : BroadcastFormatType.Ntsc,
                SelectedAudioBitrate = AudioBitrates._160,
                SelectedAudioChannelFormat = AudioChannelFormatCollection.Stereo,
                SelectedAudioSampleRate = AudioSampleRateCollection._441k,
                SelectedProfile = H264Profile.Main,
                VideoBitrate = VideoBitrates._2590.Value,
                XRes = VideoResolutionCollection.HD.Width,
                YRes = VideoResolutionCollection.HD.Height
            };

            // - High: Specifically uses the Stereo 44.1k, High profile, NTSC/PAL FHD 
            //         Aspect Ratio with 192kbps.
            HighFormat = new StreamingVideoFormat
            {
                Name = "High",
                IsInterlaced = defaultIsInterlaced,
                Framerate = isPAL ? VideoFramerateCollection.PAL : VideoFramerateCollection.NTSC,
                BroadcastFormat = isPAL ? BroadcastFormatType.Pal : BroadcastFormatType.Ntsc,
                SelectedAudioBitrate = AudioBitrates._192,
                SelectedAudioChannelFormat = AudioChannelFormatCollection.Stereo,
                SelectedAudioSampleRate = AudioSampleRateCollection._441k,
                SelectedProfile = H264Profile.High,
                VideoBitrate = VideoBitrates._4308.Value,
                XRes = VideoResolutionCollection.FHD.Width,
                YRes = VideoResolutionCollection.FHD.Height
            };

            // - Above 720p, we need to bump up the audio
            if ((SwitcherProperties.XRes > 1280) && (SwitcherProperties.YRes > 720))
            {
                // Both dimensions must be strictly larger: 1920x1080 gives 192 kbps, while
                // 1280x720 stays at 160.
                defaultAudioBitrate = AudioBitrates._192;
            }
            else if ((SwitcherProperties.XRes < 1280) && (SwitcherProperties.YRes > 720))
            {
                // A frame narrower than 1280 but taller than 720, for example 720x1280 in
                // portrait, gives 128 kbps.
                defaultAudioBitrate = AudioBitrates._128;
            }

            // The default compression rate was 2,988,000 at 30 kfps.
            // For 720-30p kfps of 27648000, so a little under 10.7 ratio.
            // That means, define a 3850.69f base from 720-30p 27648000/.107 = 3850.69.
            // Scale by .0208333f per frame above or below 25 (PAL) or 29.97 (NTSC).
            float mul = 1.0f;

            // Built from the switcher's exact numerator and denominator; outside the product-type
            // branch below it is used unchanged.
            VideoFramerate NewSessionFramerate = new VideoFramerate(SwitcherProperties.FramerateNumerator, SwitcherProperties.FramerateDenominator);

            // For this product type, the switcher rate is replaced by the matching entry from
            // HighFormat.SessionFramerates, or by NTSC if none matches. The multiplier is applied
            // only below 59.94 frames per second, so 59.94 keeps a multiplier of 1. The multiplier
            // still uses SwitcherProperties.Framerate.
            if (Access.ProductType() == ProductType.TACOMA)
            {
                NewSessionFramerate = HighFormat.SessionFramerates.Where(item => item.Numerator == NewSessionFramerate.Numerator && item.Denominator == NewSessionFramerate.Denominator).FirstOrDefault() ?? VideoFramerateCollection.NTSC;

                // Rates are rounded to two decimals before they are compared with 25 and 29.97, so
                // a fractional NTSC rate still counts as 29.97.
                if (Math.Round(NewSessionFramerate.DecimalValue * 100) / 100 != 25 && Math.Round(NewSessionFramerate.DecimalValue * 100) / 100 != 29.97 &&
                    NewSessionFramerate.DecimalValue < 59.94)
                {
                    mul = 1.0f + (float)(SwitcherProperties.Framerate - (isPAL ? 25f : 29.97f)) * 0.0208333f;
                }
            }
            else
            {
                // Here the raw framerate is compared exactly: 59.94 NTSC gives 1 + (59.94 − 29.97)
                // × 0.0208333 ≈ 1.624, and 50 PAL gives ≈ 1.521.
                if (SwitcherProperties.Framerate != 25 && SwitcherProperties.Framerate != 29.97)
                {
                    mul = 1.0f + (float)(SwitcherProperties.Framerate - (isPAL ? 25f : 29.97f)) * 0.0208333f;
                }
            }


            
            // VideoBitrate is XRes × YRes × 8, taken as an integer product, divided by 3850.69,
            // multiplied by mul and truncated. 1920x1080 at 29.97 gives 4308 kbps, 1280x720 gives
            // 1914, and 1920x1080 at 59.94 gives about 6997.
            SessionFormat = new StreamingVideoFormat
            {
                Name = "Session",
                IsInterlaced = defaultIsInterlaced,
                Framerate = NewSessionFramerate,
                BroadcastFormat = isPAL ? BroadcastFormatType.Pal : BroadcastFormatType.Ntsc,
                SelectedAudioBitrate = defaultAudioBitrate,
                SelectedAudioChannelFormat = AudioChannelFormatCollection.Stereo,
                SelectedAudioSampleRate = AudioSampleRateCollection._441k,
                SelectedProfile = H264Profile.High,
                VideoBitrate = (int)(SwitcherProperties.XRes * SwitcherProperties.YRes * 8 / 3850.69f * mul),
                XRes = SwitcherProperties.XRes,
                YRes = SwitcherProperties.YRes
            };


            // Medium becomes the starting CurrentFormat; this call also clears
            // _IgnorePropertyChanges, which started out true.
            UpdateCurrentSelection(MediumFormat);

            MediumFormat.IsDefault = true;

            // Set before the IsSelectedChanged handlers are attached, so OnFormatIsSelectedChanged
            // does not run for it.
            MediumFormat.IsSelected = true;
            IsCustomFormatSelected = false;

            // Handlers go only on the final preset instances; the placeholders made in the
            // constructor never get them.
            LowFormat.IsSelectedChanged += OnFormatIsSelectedChanged;
            MediumFormat.IsSelectedChanged += OnFormatIsSelectedChanged;
            HighFormat.IsSelectedChanged += OnFormatIsSelectedChanged;
            SessionFormat.IsSelectedChanged += OnFormatIsSelectedChanged;

            // From here on, edits to CurrentFormat run CompareAndUpdate again unless
            // _IgnorePropertyChanges is true.
            CurrentFormat.FormatPropertyChanged += OnFormatPropertyChanged;
        }

        /// <summary>
        /// When the preset that changed has become selected, the other three are deselected, the
        /// selected one is copied into CurrentFormat, and the custom flag is cleared. A preset that
        /// becomes unselected only refreshes the quality score.
        /// </summary>
        private void OnFormatIsSelectedChanged(Object sender, EventArgs e)
        {
            // Skipped while CompareAndUpdate rewrites the flags itself.
            if (_IgnoreSelectionChanges)
            {
                return;
            }

            // Check to see if any need to be unselected.
            if (sender is StreamingVideoFormat)
            {
                StreamingVideoFormat format = sender as StreamingVideoFormat;
                if (format != null && format.IsSelected)
                {
                    // Starts true and is cleared only if the sender is one of the four presets.
                    IsCustomFormatSelected = true;
                    StreamingVideoFormat[] formatPresets = new StreamingVideoFormat[]
                    {
                        LowFormat, MediumFormat, HighFormat, SessionFormat
                    };
                    for (int x = 0; x < formatPresets.Length; ++x)
                    {
                        if (formatPresets[x] == format)
                        {
                            formatPresets[x].IsSelected = true;
                            IsCustomFormatSelected = false;
                            UpdateCurrentSelection(formatPresets[x]);
                        }
                        else
                        {
                            // These writes are not muted here; if a preset raises
                            // IsSelectedChanged for this write, the nested call sees IsSelected
                            // false and only recomputes the quality.
                            formatPresets[x].IsSelected = false;
                        }
                    }
                }
            }

            // Recomputed on every call that isn't muted, whether or not the selection moved.
            CurrentFormat.StreamingQuality = streaming_quality(CurrentFormat.XRes, CurrentFormat.YRes, 
                CurrentFormat.Framerate, CurrentFormat.VideoBitrate);
        }

        /// <summary>
        /// Reacts to edits of CurrentFormat; writes made by UpdateCurrentSelection are ignored
        /// through _IgnorePropertyChanges, so copying a preset doesn't start matching halfway
        /// through the copy.
        /// </summary>
        private void OnFormatPropertyChanged(Object sender, EventArgs e)
        {
            if(_IgnorePropertyChanges)
            {
                return;
            }

            CompareAndUpdate();
        }

        /// <summary>
        /// Scores bit_rate in kbps against a minimum and a maximum that depend on the pixel rate.
        /// Each table row holds a pixel-rate threshold in pixels per second, a minimum and a
        /// maximum. The first row whose threshold exceeds the pixel rate, together with the row
        /// before it, bounds a linear interpolation. Below the minimum the score is 0, and above
        /// the maximum it is 100.
        /// </summary>
        private float streaming_quality(int xres, int yres, VideoFramerate frame_rate, int bit_rate)
        {
            // Example: 1920x1080 at 29.97 gives 62,145,792, just under the 1920×1080×30 row
            // (62,208,000), so the bounding rows are 1280×720×60 (2250 to 6000) and 1920×1080×30
            // (3000 to 6000).
            int pixel_rate = (int)((double)xres * (double)yres * frame_rate.DecimalValue);
            int[,] qrange = {
                { 0, 400, 1000 },
                { 640 * 360 * 30, 400, 1000 },
                { 854 * 480 * 30, 500, 2000 },
                { 1280 * 720 * 30, 1500, 4000 },
                { 1280 * 720 * 60, 2250, 6000 },
                { 1920 * 1080 * 30, 3000, 6000 },
                { 1280 * 720 * 120, 6000, 13000 },
                { 1920 * 1080 * 60, 4500, 9000 },
                { 2560 * 1440 * 60, 9000, 18000 },
                { 3840 * 2160 * 30, 13000, 34000 },
                { 3840 * 2160 * 60, 21000, 51000 },
                { int.MaxValue, 21000, 51000 }
            };
            int i, k;

            // Find where the current settings fits in the table 
            for (i = 1, k = qrange.Length; i < k; ++i)
            {
                if (pixel_rate < qrange[i, 0])
                {
                    int a = qrange[i, 0] - qrange[i - 1, 0]; // Size of the pixel rate bin
                    int b = qrange[i, 0] - pixel_rate;
                    // f is how far the pixel rate sits inside the bin, from 0 at the previous row
                    // to 1 at this one; in the example a = 6,912,000, b = 62,208 and f ≈ 0.991.
                    float f = 1.0f - (float)b / (float)a;
                    float v_bit_rate = bit_rate;
                    // Interpolates between the two rows' minimums; in the example 2250 + 0.991 ×
                    // 750 ≈ 2993.
                    float v_min = qrange[i - 1, 1] + f * (qrange[i, 1] - qrange[i - 1, 1]);
                    float v_max;

                    // Check if less than the minimum value
                    if (v_bit_rate < v_min)
                    {
                        return 0;
                    }

                    // Same interpolation for the maximum; in the example both rows hold 6000, so
                    // v_max is 6000.
                    v_max = qrange[i - 1, 2] + f * (qrange[i, 2] - qrange[i - 1, 2]);

                    // Check if more than the maximum value
                    if (v_bit_rate > v_max)
                    {
                        return 100;
                    }

                    // The bitrate's position between minimum and maximum, scaled to 100, plus 1;
                    // the example at 4308 kbps gives 100 × (4308 − 2993) / (6000 − 2993) + 1 ≈
                    // 44.7.
                    return 100 * (v_bit_rate - v_min) / (v_max - v_min) + 1;
                }
            }

            // Reached only when no row threshold exceeds the pixel rate.
            return 100;
        }

        /// <summary>
        /// Matches CurrentFormat against the presets in the order Low, Medium, High, Session. The
        /// first preset whose Equals accepts CurrentFormat is selected and copied back into it.
        /// Every other preset is deselected, including later ones that also match. If none matches,
        /// IsCustomFormatSelected stays true. It runs after a successful load and on each edit that
        /// isn't muted.
        /// </summary>
        public void CompareAndUpdate()
        {
            IsCustomFormatSelected = true;
            StreamingVideoFormat[] formatPresets = new StreamingVideoFormat[]
            {
                LowFormat, MediumFormat, HighFormat, SessionFormat
            };

            // Mutes OnFormatIsSelectedChanged so the IsSelected writes below don't start a second
            // round of deselecting and copying; the flag is reset after the loop.
            _IgnoreSelectionChanges = true;
            for (int x = 0; x < formatPresets.Length; ++x)
            {
                // IsCustomFormatSelected also serves as a not-yet-matched flag: once a preset
                // matches it turns false, and the remaining presets fall to the else branch.
                if (IsCustomFormatSelected && formatPresets[x].Equals(CurrentFormat))
                {
                    formatPresets[x].IsSelected = true;
                    IsCustomFormatSelected = false;
                    UpdateCurrentSelection(formatPresets[x]);
                }
                else
                {
                    formatPresets[x].IsSelected = false;
                }
            }
            _IgnoreSelectionChanges = false;

            CurrentFormat.StreamingQuality = streaming_quality(CurrentFormat.XRes, CurrentFormat.YRes, 
                CurrentFormat.Framerate, CurrentFormat.VideoBitrate);
        }

        /// <summary>
        /// Copies a preset's settings into the single CurrentFormat instance with property-change
        /// handling muted, then turns it back on. The name is not copied, so CurrentFormat keeps
        /// its own name.
        /// </summary>
        private void UpdateCurrentSelection(StreamingVideoFormat format)
        {
            _IgnorePropertyChanges = true;

            CurrentFormat.BroadcastFormat = format.BroadcastFormat;
            CurrentFormat.Framerate = format.Framerate;
            CurrentFormat.IsInterlaced = format.IsInterlaced;
            CurrentFormat.SelectedAudioBitrate = format.SelectedAudioBitrate;
            CurrentFormat.SelectedAudioChannelFormat = format.SelectedAudioChannelFormat;
            CurrentFormat.SelectedAudioSampleRate = format.SelectedAudioSampleRate;
            CurrentFormat.SelectedProfile = format.SelectedProfile;
            CurrentFormat.VideoBitrate = format.VideoBitrate;

            // Clamp the XRes and YRes to maintain the highest raw video settings.
            if (SwitcherProperties.XRes < format.XRes)
            {
                // Only the width is compared. A wider preset takes both dimensions from the
                // switcher, so High's 1920x1080 on a 1280x720 switcher becomes 1280x720 while
                // keeping High's video bitrate.
                CurrentFormat.XRes = SwitcherProperties.XRes;
                CurrentFormat.YRes = SwitcherProperties.YRes;
            }
            else
            {
                CurrentFormat.XRes = format.XRes;
                CurrentFormat.YRes = format.YRes;
            }

            // Cleared every time, so this also ends any muting set earlier through
            // IgnoreNotifications.
            _IgnorePropertyChanges = false;
        }

        #endregion

        #region [ Static Access ]

        /// <summary>
        ///     Sets up the default streaming formats off of the current switcher properties.
        /// </summary>
        public static VideoFormatController CreateController()
        {
            // The instance needs both steps: the real presets and the handlers exist only after
            // SetupDefaults.
            VideoFormatController controller = new VideoFormatController();
            controller.SetupDefaults();
            return controller;
        }

        #endregion
    }
}
