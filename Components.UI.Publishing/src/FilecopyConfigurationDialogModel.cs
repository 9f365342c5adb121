/*
 * View model for the file copy preset dialog, holding the Site and Account it edits and exposing
 * accept and cancel commands for binding; accept closes the dialog with Ok only when a
 * TemplatedDialog is attached.
 */
using Framework.Publishing.Descriptors;
using Framework.UI;
using System;
using System.Windows.Input;

namespace Components.UI.Publishing
{
	/// <summary>
	/// Dialog for input on both DestinationConfiguration and SourceConfiguration
	///  - File Copy
	/// </summary>
	public sealed class FilecopyConfigurationDialogModel : DialogModel
	{
		public Account Account { get; set; }
		public Site Site { get; set; }
		public String TitleDescriptor
		{
			get
			{
				// Without a Site, the title falls back to a fixed text; the empty setter means
				// assignments never change it.
				return Site is not null ? String.Format( "Configure {0} Preset", Site.Name ) : "Configure Export Media File Preset";
			}
			set { }
		}

		public ICommand AcceptCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		#region Constructors
		public FilecopyConfigurationDialogModel( Site site = null, Account account = null ) : 
			base()
		{
			AcceptCommand = new DialogCommand( Accept );
			CancelCommand = new DialogCommand( Cancel );

			this.Site = site;
			this.Account = account;
		}

		public override object Clone()
		{
			return new FilecopyConfigurationDialogModel(Site, Account);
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
