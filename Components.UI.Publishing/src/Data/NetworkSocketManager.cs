/*
 * Probes an SMTP server on a long-running background task. It connects, reads the server's
 * greeting, sends HELO with the local host name and checks the reply code, then sends QUIT on
 * success.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Components.UI.Publishing.Data
{
	public static class NetworkSocketManager
	{
		/// <summary>
		/// Reports whether the server answers the SMTP greeting with 220 and HELO with 250. Any
		/// exception, a failed lookup, or a connect or reply that takes longer than 2 seconds gives false.
		/// </summary>
		public static Task<Boolean> TestSMTP_Async( SMTPData data )
		{
			return Task.Factory.StartNew
			(
				smtp =>
				{
					Boolean results = false;

					SMTPData smtpData = smtp as SMTPData;
					if ( smtpData is not null )
					{
						// The probe runs only when the argument is an SMTPData and
						// HasVerifyProperties returns true; otherwise the task returns false.
						if ( smtpData.HasVerifyProperties() )
						{
							try
							{
								// Only the first address the host name resolves to is tried.
								var ipEndPoint = new IPEndPoint( Dns.GetHostEntry( smtpData.Host ).AddressList[0], smtpData.Port );
								using ( Socket socket = new Socket( ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp ) )
								{
									socket.SendTimeout = 2000;
									socket.ReceiveTimeout = 2000;
									var asyncConnection = socket.BeginConnect( ipEndPoint, null, null );
									if ( asyncConnection.AsyncWaitHandle.WaitOne( TimeSpan.FromSeconds( 2 ), true ) )
									{
										socket.EndConnect( asyncConnection );

										// A server that sends nothing within 2 seconds makes the
										// read below time out, and the probe gives false.
										for ( int waited = 0; socket.Available == 0 && waited < 2000; waited += 100 )
										{
											Task.Delay( 100 ).Wait( );
										}

										byte[] serverData = new Byte[1024];
										socket.Receive( serverData, 0, socket.Available, SocketFlags.None );
										// The reply code is the first three characters parsed as
										// an integer, so "220 ready" gives 220. Text that does not
										// start with digits throws, and the catch turns that into
										// false.
										if ( Convert.ToInt32( ASCIIEncoding.UTF8.GetString( serverData ).Substring( 0, 3 ) ) == 220 )
										{
											Byte[] clientData = ASCIIEncoding.ASCII.GetBytes( String.Format( "HELO {0}\r\n", Dns.GetHostName( ) ) );
											socket.Send( clientData, 0, clientData.Length, SocketFlags.None );
											// Polls every 100 ms for up to 20 rounds, about 2
											// seconds, waiting for the reply to HELO.
											for ( int waited = 0; socket.Available == 0 && waited < 2000; waited += 100 )
											{
												Task.Delay( 100 ).Wait( );
											}

											serverData = new Byte[1024];
											socket.Receive( serverData, 0, socket.Available, SocketFlags.None );
											if ( Convert.ToInt32( ASCIIEncoding.UTF8.GetString( serverData ).Substring( 0, 3 ) ) == 250 ) 
											{
												results = true;
												// QUIT is sent only after a 250 reply, and an
												// exception while sending it leaves the result true.
												clientData = ASCIIEncoding.ASCII.GetBytes( "QUIT" );
												socket.Send( clientData, 0, clientData.Length, SocketFlags.None );
											}
										}
									}
								}
							}
							catch 
							{
							}
						}
					}

					return results;
				},
				data,
				CancellationToken.None,
				TaskCreationOptions.LongRunning,
				TaskScheduler.Default
			);
	}
}
}
