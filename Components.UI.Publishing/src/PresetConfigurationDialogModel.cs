/*
 * View model for a preset dialog whose accept and cancel commands both shut down the Site's
 * authentication plugin before closing the dialog.
 */
using System;
using System.Windows.Input;

using Framework.Publishing;
using Framework.Publishing.Descriptors;
using Framework.UI;

namespace Components.UI.Publishing
{
	public sealed class PresetConfigurationDialogModel : DialogModel
	{
		public Account Account { get; set; }
		public Site Site { get; set; }
		public String TitleDescriptor
		{
			// With no Site, the name formats as empty, giving "Configure  Preset" with two spaces.
			get { return String.Format( "Configure {0} Preset", Site?.Name ); }
			set { }
		}

		public ICommand AcceptCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		#region Constructors
		public PresetConfigurationDialogModel( Site site = null, Account account = null, Boolean allowCredentialChanges = true ) : 
			base()
		{
			this.AcceptCommand = new DialogCommand( this.Accept );
			this.CancelCommand = new DialogCommand( this.Cancel );

			this.Site = site;
			this.Account = account;
		}

		public override Object Clone() 
		{
			return new PresetConfigurationDialogModel( this.Site, this.Account, true );
		}
		#endregion

		#region Functionality
		private void Accept()
		{
			// Site must be set before Accept or Cancel runs, since both dereference it without a
			// null check.
			this.Site.TerminateAuthPlugin();
			if ( this.TemplatedDialog is not null )
			{
				this.Ok();
			}
		}

		/// <summary>
		/// CancelCommand is built from this.Cancel, so this override is the one the command runs.
		/// </summary>
		public override void Cancel() 
		{
			this.Site.TerminateAuthPlugin();
			if ( this.TemplatedDialog is not null )
			{
				base.Cancel();
			}
		}
		#endregion
	}
}
