/*
 * Code-behind for a user control that loads its XAML layout and, once at construction, adjusts
 * which name controls are visible according to the product type reported by Access.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using FrameWork.Versions.Base.CLR;
using FrameWork.Versions.CLR;

namespace Components.UI.IsoMonitors
{
    public partial class RenamePanel : UserControl
    {

        public RenamePanel()
        {
            // This must run first, since it creates the named controls that the product check
            // below collapses.
            this.InitializeComponent();
            // MVR products hide the router name option and the external name display.
            if (Access.ProductType() == ProductType.MVR)
            {
                // Collapsed rather than Hidden, so these controls also give up their layout space.
                this.UseRouterNameCheckbox.Visibility = Visibility.Collapsed;
                this.ExternalName.Visibility = Visibility.Collapsed;
            }
        }
    }
}
