/*
 * Runs a TCP server that accepts connections on a dedicated thread and serves each client on its
 * own thread. Each client thread waits for data, reads a ValidatorRequest, validates battle
 * requests and writes back a ValidatorResponse.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.torvinex.wolf.validator;
using raksha;

public class BattleValidatorServer
{
	TcpListener tcpListener;
	Thread listenThread;
	
	public BattleValidatorServer(IPAddress address, int port)
	{
		tcpListener = new TcpListener(address, port);

		this.listenThread = new Thread(new ThreadStart(ListenForClients));
		this.listenThread.Start();
	}
	
	private void ListenForClients()
	{
		this.tcpListener.Start();

		Logger.Info("BattleValidatorServer listening for clients on " + tcpListener.LocalEndpoint);

		while (true)
		{
			// AcceptTcpClient blocks until a connection arrives, so each client gets its own
			// thread to keep accepting.
			TcpClient client = this.tcpListener.AcceptTcpClient();

			Thread clientThread = new Thread(HandleClientComm);
			
			clientThread.Start(client);
		}
	}
	
	private void HandleClientComm(object client)
	{
		TcpClient tcpClient = (TcpClient)client;

		using (var clientStream = tcpClient.GetStream())
		{
			while (true)
			{
				// A readable socket with no data means the peer closed, which ends the 50 ms
				// polling wait.
				while(!clientStream.DataAvailable)
				{
					if (tcpClient.Client.Poll(0, SelectMode.SelectRead) && !clientStream.DataAvailable)
						break;
					Thread.Sleep(50);
				}
				// Only a closed peer gets here without data, so the client is closed.
				if (!clientStream.DataAvailable)
					break;

			    ValidatorRequest request;
			    try
			    {
			        request = ProtoItem.FromStream<ValidatorRequest>(clientStream, null);

			    }
			    catch (Exception e)
			    {
			        Logger.Error(-1, "Error reading from stream: ", e);
			        break;
			    }

				ValidatorResponse response = new ValidatorResponse();
				if (request.type == ValidatorReqRepType.ValidateBattle)
				{
					try
					{
						response.validateBattle = BattleValidator.Validate(request.validateBattle);
					}
					catch (Exception e)
					{
						Logger.Error(-1, "Error validating request: ", e);
						// A validation failure drops the connection without sending a response.
						break;
					}
					response.ToStream(clientStream, 128);
				}
				else
				{
					// Unknown request types get no response; the loop waits for the next request.
					Logger.Warn("Unknown request: " + request.type);
				}

				clientStream.Flush();
			}
		}
		tcpClient.Close();
	}
}
