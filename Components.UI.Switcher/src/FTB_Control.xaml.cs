/*
 * Puts a T-bar model behind a user control so other code can drive and observe a fader transition.
 * The nested dskTBar object holds the fader position and the take flags. It reports fader moves
 * through PositionChanged and take requests through TakePushed and AutoTakePushed, each carrying
 * the owning control. The control's state and shortcut members are minimal: no state is saved or
 * loaded, it has no child providers and no commands, and only its shortcut parent is kept, through
 * ShortcutsManager.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Components.UI.Controls;
using Components.UI.Switcher.Interfaces.Models;
using Components.UI.Services.Interfaces.Entities;
using Components.UI.Services.Views;
using Components.UI.Switcher.Interfaces.Constants;
using Components.UI.Services.Interfaces.Services;
using System.Windows.Markup;
using Components.UI.Switcher.Interfaces.Views;
using System.ComponentModel;

namespace Components.UI.Switcher
{
	/// <summary>
	/// Interaction logic for FTB_Control.xaml
	/// </summary>
	public partial class FTB_Control : System.Windows.Controls.UserControl, IFTB, ITBarSupport, IPreviewModeSupport, IShortcutProvider
    {
        private readonly dskTBar _tbar;
        public FTB_Control()
		{
			// The T-bar is only created outside the designer, so TBar returns null in design mode
			// and callers must allow for that.
			if(!DesignerProperties.GetIsInDesignMode(this))
			    _tbar = new dskTBar(this);

			InitializeComponent();
		}

        public bool PreviewMode { get; set; }

        public Interfaces.Models.ITBar TBar => _tbar;
        


        /// <summary>
        /// Keeps the T-bar state for one FTB_Control and holds a back reference to it, which goes
        /// into every TBarEventArgs it raises.
        /// </summary>
        private class dskTBar : DependencyObject, ITBar
        {
            private double _position;
            private bool _hasTaken;
            private bool _isTaking;
            private bool _isReverse;

            public event EventHandler StatusChanged;

            protected virtual void OnStatusChanged()
            {
                StatusChanged?.Invoke(this, new EventArgs());
            }
           


            public event EventHandler<TBarEventArgs> TakePushed;

            public event EventHandler<TBarEventArgs> AutoTakePushed;

            protected virtual void OnTakePushed()
            {
                TakePushed?.Invoke(this, new TBarEventArgs(this, FTB));
            }

            protected virtual void OnAutoTakePushed()
            {
                AutoTakePushed?.Invoke(this, new TBarEventArgs(this, FTB));
            }
            protected internal dskTBar(FTB_Control ftb)
            {
                FTB = ftb;
            }

            public FTB_Control FTB { get; private set; }
            /// <summary>
            /// These flags are plain storage: setting them raises no event, and StatusChanged only
            /// fires through OnStatusChanged.
            /// </summary>
            public bool HasTaken { get { return _hasTaken; } set { _hasTaken = value; } }
            public bool IsTaking { get { return _isTaking; } set { _isTaking = value; } }
            public bool IsReverse { get { return _isReverse; } set { _isReverse = value; } }

            public double Position
            {
                get
                {
                    return _position;
                }
                set
                {
                    // The event args take the old value before the field is overwritten, so
                    // handlers see both values. The event fires on every set, even when the new
                    // value equals the old one.
                    PositionChangedEventArgs e = new PositionChangedEventArgs(_position, value);
                    _position = value;
                    PositionChanged?.Invoke(this, e);

                }
            }


            /// <summary>
            /// Take and TakeAuto go through the virtual On methods, which create fresh
            /// TBarEventArgs built from this T-bar and its owning control.
            /// </summary>
            protected internal void Take()
            {
                OnTakePushed();
            }
            protected internal void TakeAuto()
            {
                OnAutoTakePushed();
            }



            public event EventHandler<PositionChangedEventArgs> PositionChanged;



            #region ITBar Members


            public event EventHandler RehearsalStopped;

            protected virtual void OnRehearsalStopped()
            {
                // Handlers receive null rather than an EventArgs instance, so they must not read
                // the second argument.
                if (RehearsalStopped != null)
                    RehearsalStopped(this, null);
            }

            #endregion


        }

     

        #region IStateManager Members

        /// <summary>
        /// Returns null, and LoadState ignores its element, so no T-bar state is persisted.
        /// </summary>
        public XElement SaveState()
        {
            return null;
        }
        public void LoadState(XElement dskElement)
        {
        }

        #endregion

        #region IShortcutProvider Members

        /// <summary>
        /// The parent provider is stored through ShortcutsManager rather than in a field on this
        /// control.
        /// </summary>
        public IShortcutProvider ParentShortcutsProvider { get { return ShortcutsManager.GetParent(this); } set { ShortcutsManager.SetParent(this, value); } }

        /// <summary>
        /// The prefix is always "ftb", and the setter discards any assigned value.
        /// </summary>
        public string ShortcutPrefix { get { return "ftb"; } set { return; } }


        public IShortcutsService ShortcutsService { get; set; }
        /// <summary>
        /// Each read returns a new empty array, so the control reports no child providers and no
        /// commands.
        /// </summary>
        public IShortcutProvider[] ShortcutProviderChildren => new IShortcutProvider[0];


        public ICommand[] Commands => new ICommand[0];


        public void ShortcutsRegisterBegin()
        {
            // Nothing to do here
        }

        public void ShortcutsRegisterEnd()
        {
            // Nothing to do here
        }

        #endregion
    }
}
