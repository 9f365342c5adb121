/*
 * Keeps a stream controller's InputSourceName in step with the display name of the source selected
 * on this input's external video source controller. It also saves and restores the input's network
 * output name and its audio and video delays as a "stream_input" XML element. The field
 * _CurrentSourceController holds the one source controller whose PropertyChanged event is handled.
 * The constructor, the StreamController setter and the source-changed handler each unsubscribe the
 * old controller before subscribing the new one, so only one controller pushes names at a time.
 * Source changes are ignored until StreamController is set, and the setter then picks up the
 * current video source controller itself.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace RemoteStream
{
    /// <summary>
    /// View model for one numbered external input; InputNum decides which saved "stream_input"
    /// element belongs to it.
    /// </summary>
    public class StreamInputViewModel : Components.UI.Ext.ExtInputConfigViewModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private Components.UI.RemoteStreaming.StreamController _StreamController;
        public Components.UI.RemoteStreaming.StreamController StreamController
        {
            get { return _StreamController; }
            set
            {
                // Assigning the same controller again does nothing, so there is no second
                // subscription and no change notification.
                if (StreamController != value)
                {
                    _StreamController = value;
                    // When a video source controller exists, the subscription moves to it and the
                    // stream controller gets its current display name at once. Without this, a
                    // source chosen before the stream controller was set would never reach it,
                    // because OnExternalInputSourceControllerChanged ignores changes while
                    // _StreamController is null.
                    if (ExtInputVideoSourceController != null)
                    {
                        if (_CurrentSourceController != null)
                            _CurrentSourceController.PropertyChanged -= OnCurrentSourceControllerPropertyChanged;
                        _CurrentSourceController = ExtInputVideoSourceController;
                        _StreamController.InputSourceName = ExtInputVideoSourceController.SelectedSourceDisplayName;
                        if (_CurrentSourceController != null)
                            _CurrentSourceController.PropertyChanged += OnCurrentSourceControllerPropertyChanged;
                    }
                    NotifyPropertyChanged("StreamController");
                }
            }
        }

        public StreamInputViewModel(int index)
        {
            InputNum = index;

            // Subscribes to the video source controller present at construction so its name
            // changes are tracked from the start; they are forwarded only once a stream controller
            // is set.
            _CurrentSourceController = ExtInputVideoSourceController;
            ExternalInputSourceControllerChanged += OnExternalInputSourceControllerChanged;
            if (_CurrentSourceController != null)
                _CurrentSourceController.PropertyChanged += OnCurrentSourceControllerPropertyChanged;
        }

        /// <summary>
        /// Applies a saved element only if its name is "stream_input" (any case) and its "index"
        /// attribute parses to this input's InputNum. Any other element, or one whose index is
        /// missing or not numeric, is ignored. A missing "name" or "delay" attribute leaves the
        /// current value untouched.
        /// </summary>
        public override void LoadState(XElement element)
        {
            if (String.Compare(element.Name.LocalName, "stream_input", true) == 0)
            {
                int index = 0;
                if (element.Attribute("index") != null)
                {
                    bool res = false;
                    try { res = Int32.TryParse(element.Attribute("index").Value, out index); } catch { }
                    if (res && index == InputNum)
                    {
                        if (element.Attribute("name") != null)
                        {
                            NetworkOutput.Id = element.Attribute("name").Value;
                        }
                        if (ExtInputAudioSourceController != null && element.Element("input_audio") != null)
                        {
                            XElement dlyElement = element.Element("input_audio");
                            if (dlyElement != null)
                            {
                                float delay = 0f;
                                if (dlyElement.Attribute("delay") != null)
                                {
                                    try
                                    {
                                        // A delay that fails to parse keeps the controller's
                                        // current value rather than becoming 0.
                                        if (float.TryParse(dlyElement.Attribute("delay").Value, out delay))
                                            ExtInputAudioSourceController.AudioDelay = delay;
                                    }
                                    catch { }
                                }
                            }
                        }
                        if (ExtInputVideoSourceController != null && element.Element("input_video") != null)
                        {
                            XElement dlyElement = element.Element("input_video");
                            if (dlyElement != null)
                            {
                                float delay = 0f;
                                if (dlyElement.Attribute("delay") != null)
                                {
                                    try
                                    {
                                        if (float.TryParse(dlyElement.Attribute("delay").Value, out delay))
                                            ExtInputVideoSourceController.VideoDelay = delay;
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delays are written only when greater than zero, so a zero delay produces no child
        /// element and LoadState then leaves that delay as it is. For example, input 2 named "A"
        /// with a 0.5 audio delay gives a stream_input element with index 2 and name A, holding an
        /// input_audio child with delay 0.5.
        /// </summary>
        public override XElement SaveState()
        {
            XElement element = new XElement("stream_input", new XAttribute("index", InputNum));
            if (element != null)
            {
                if (NetworkOutput != null &&
                    !String.IsNullOrEmpty(NetworkOutput.Id))
                {
                    element.Add(new XAttribute("name", NetworkOutput.Id));
                }
                if (ExtInputAudioSourceController != null &&
                    ExtInputAudioSourceController.AudioDelay > 0)
                {
                    element.Add(new XElement("input_audio",
                                             new XAttribute("delay", ExtInputAudioSourceController.AudioDelay)));
                }
                if (ExtInputVideoSourceController != null &&
                    ExtInputVideoSourceController.VideoDelay > 0)
                {
                    element.Add(new XElement("input_video",
                                             new XAttribute("delay", ExtInputVideoSourceController.VideoDelay)));
                }
            }
            return element;
        }

        #region INotifyPropertyChanged members

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private Components.UI.Ext.ExternalInputSourceController _CurrentSourceController = null;
        /// <summary>
        /// Raised when the external input's source controller is replaced; the sender is taken as
        /// the new controller, and a sender of another type is ignored.
        /// </summary>
        private void OnExternalInputSourceControllerChanged(Object sender, EventArgs e)
        {
            // Cannot change the input until after stream controller is set
            // However, the controller will be updated when the stream controller is set
            if (_StreamController != null)
            {

                Components.UI.Ext.ExternalInputSourceController fromSender = sender as Components.UI.Ext.ExternalInputSourceController;

                if (fromSender != null)
                {
                    if (_CurrentSourceController != null)
                        _CurrentSourceController.PropertyChanged -= OnCurrentSourceControllerPropertyChanged;
                    StreamController.InputSourceName = fromSender.SelectedSourceDisplayName;
                    _CurrentSourceController = fromSender;
                    if (_CurrentSourceController != null)
                        _CurrentSourceController.PropertyChanged += OnCurrentSourceControllerPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only a change of SelectedSourceDisplayName (any case) is forwarded, and the name is read
        /// from _CurrentSourceController rather than from the sender.
        /// </summary>
        private void OnCurrentSourceControllerPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (_StreamController != null && String.Compare(e.PropertyName, "SelectedSourceDisplayName", true) == 0)
            {
                StreamController.InputSourceName = _CurrentSourceController.SelectedSourceDisplayName;
            }
        }
    }
}
