using System;
using System.Windows;
using System.Windows.Data;
using Components.UI.VideoControls.Interfaces;

namespace Components.UI.VideoControls.Interfaces
{
    /// <summary>
    /// Groups of five: a layer, then its four DSKs, so a group's base plus 1 to 4 gives its DSK;
    /// NADA closes the list.
    /// </summary>
    public enum eLayerPrefix
    {
        main, main_dsk1, main_dsk2, main_dsk3, main_dsk4,
        v1, v1_dsk1, v1_dsk2, v1_dsk3, v1_dsk4,
        v2, v2_dsk1, v2_dsk2, v2_dsk3, v2_dsk4,
        v3, v3_dsk1, v3_dsk2, v3_dsk3, v3_dsk4,
        v4, v4_dsk1, v4_dsk2, v4_dsk3, v4_dsk4,
        v5, v5_dsk1, v5_dsk2, v5_dsk3, v5_dsk4,
        v6, v6_dsk1, v6_dsk2, v6_dsk3, v6_dsk4,
        v7, v7_dsk1, v7_dsk2, v7_dsk3, v7_dsk4,
        v8, v8_dsk1, v8_dsk2, v8_dsk3, v8_dsk4,
        previz, previz_dsk1, previz_dsk2, previz_dsk3, previz_dsk4,
        NADA,
        // Other names the switcher uses, after the layer groups (an M/E pane is named by its
        // layer group: main, v1 ... v8, previz).
        PrimaryLayer, NONE, none
    };

    public enum eTransitionTypes
    {
        None,
        BACKGROUND,
        DSK,
        FTB,
        VI_OVERLAY,
        BACKGROUND_AND_ANIMATION,
        // A DSK control with no layer.
        Cut,
        // The switcher's other names for the background and keyer kinds.
        BKGD = BACKGROUND, Background = BACKGROUND, BaseLayer = BACKGROUND, Effect = BACKGROUND, MIX = BACKGROUND, Mix = BACKGROUND,
        Dsk = DSK, KeyDownstream = DSK
    }
}

namespace Components.UI.VideoControls
{
    public interface ISelectsTransition
    {
        event EventHandler<TransitionDirectionChangedEventArgs> TransitionDirectionChanged;

        String TransitionName { get; set; }
        String TransitionPath { get; set; }
        eTransitionTypes TransitionType { get; set; }

	    /// <summary>
	    /// Returns the property objects so callers can bind to name and path through SetBinding.
	    /// </summary>
	    DependencyProperty GetTransitionNameProperty();
	    DependencyProperty GetTransitionPathProperty();

		void ToggleReverse();
		void TogglePingPong();

	    BindingExpressionBase SetBinding(DependencyProperty dp, BindingBase binding);
    }
}
