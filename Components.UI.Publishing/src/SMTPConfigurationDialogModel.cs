/*
 * View model for the SMTP preset dialog, holding the Site and Account being edited. Accept closes
 * the dialog with Ok only when a TemplatedDialog is attached, and cancel uses DialogModel's
 * Cancel.
 */
using System;
using System.Windows.Input;

using Framework.Publishing;
using Framework.Publishing.Descriptors;
using Framework.UI;

namespace Components.UI.Publishing
{
	public sealed class SMTPConfigurationDialogModel : DialogModel
	{
		public Account Account { get; set; }
		public Site Site { get; set; }
		public String TitleDescriptor
		{
			// A null Site gives an empty name in the title.
			get { return String.Format( "Configure {0} Preset", Site?.Name ); }
			set { }
		}

		public ICommand AcceptCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		#region Constructors
		public SMTPConfigurationDialogModel( Site site = null, Account account = null ) : 
			base()
		{
			this.AcceptCommand = new DialogCommand( this.Accept );
			this.CancelCommand = new DialogCommand( this.Cancel );

			this.Site = site;
			this.Account = account;
		}

		public override object Clone()
		{
			// The clone starts from this model's Site and Account and gets its own fresh commands.
			return new SMTPConfigurationDialogModel(Site, Account);
		}
		#endregion

		#region Functionality
		private void Accept()
		{
			if ( this.TemplatedDialog is not null )
			{
				this.Ok();
			}
		}
		#endregion
	}
}
