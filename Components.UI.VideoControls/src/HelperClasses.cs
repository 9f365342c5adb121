/*
 * Enums for transition direction and live-matte mode, plus two callback interfaces: one for
 * preview-loaded events and one that receives an XML element.
 */
using System;
using FrameWork.Communication3.CLR;
using System.Xml.Linq;
using System.Windows;
using Components.UI.VideoControls.PresetDock;
using Components.UI.Controls;
using System.Windows.Media.Animation;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// The members have no explicit numbers, so NORMAL is 0 and is the default value.
    /// </summary>
    public enum eTransitionDirection { NORMAL, REVERSE, PINGPONG };
    public enum LiveMatteModeEnum { LiveMatte, LiveMatteUltra, LumaKeyer };

    public interface I_PreviewHandler
    {
        void OnPreviewLoaded(object sender, EventArgs e);
    }

    public interface IXmlMessageReceiver
    {
        void ReceiveXml(XElement xml);
    }
}
