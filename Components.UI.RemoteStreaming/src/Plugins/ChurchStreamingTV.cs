/*
 * Registers one autoconfigure service as a streaming plugin. It supplies only the page URL the
 * browser opens, the display name and a fixed identifier, and inherits the browser launch, profile
 * download and parsing from AutoconfigurePlugin.
 */
using Components.UI.RemoteStreaming.ViewModels;
using FrameWork.Win32Utilities;
using Microsoft.Win32;
using System;
using System.Security.Cryptography.X509Certificates;
using Components.UI.WindowedControls;

using System.Windows;
using System.Net.Security;
using System.Windows.Threading;
using Components.UI.Controls;
using Framework.UI.Localization;

using DemoStreamConnectionPreset = Components.UI.RemoteStreaming.ViewModels.StreamConnectionPreset;


namespace Components.UI.RemoteStreaming.Plugins
{
    public sealed class ChurchStreamingTV : AutoconfigurePlugin
    {
        public override string AutoConfigURL
        {
            get { return "http://www.yourstreamlive.com"; }
        }

        public override string Name
        {
            get { return "ChurchStreaming.TV"; }
        }

        /// <summary>
        /// Each get builds a Guid with the same value, so comparisons by identifier hold.
        /// </summary>
        public override Guid Identifier
        {
            get { return new Guid("0D77C51A-2CEB-4434-ABAD-57DB59EB56B3"); }
        }


        public ChurchStreamingTV()
        {

        }      
        
    }
}
