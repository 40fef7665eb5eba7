/*
 * Start binds the listener and hands the accept loop to the thread pool. Each accepted connection
 * gets its own ForwardAsync task. That task connects to the remote side, registers both ends in
 * the shared list, copies data until one direction ends, then closes and unregisters both. Stop
 * ends the accept loop by stopping the listener and closes every registered end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace VisuNetCC4.Shared.Models
{
    /// <summary>
    /// Listens on the loopback at the settings' local port and carries every connection made there
    /// to the remote server's tunnel port, both ways, until either side closes or Stop is called.
    /// Failures are reported through OnError: a local port that can't be bound
    /// (SocketNotAvailable), a remote side that can't be reached (ListenerNotConnected) and a stop
    /// that fails (CouldNotStop).
    /// </summary>
    public class SecureTunnelClient
    {
        private readonly SecureTunnelClientSettings settings;
        /// <summary>
        /// Both ends of each live forwarded pair; the forwarding tasks and Stop touch it from
        /// different threads, always under its lock.
        /// </summary>
        private readonly List<TcpClient> connections = new List<TcpClient>();
        /// <summary>
        /// Null before Start and after a failed bind; in that case Stop has no listener to stop.
        /// </summary>
        private TcpListener listener;

        public SecureTunnelClient(SecureTunnelClientSettings settings)
        {
            this.settings = settings;
        }

        public event EventHandler<SecureTunnelEventArgs> OnError;

        public void Start()
        {
            try
            {
                listener = new TcpListener(IPAddress.Loopback, settings.SecureTunnelLocalPort);
                listener.Start();
            }
            catch (Exception ex) when (ex is SocketException || ex is ArgumentOutOfRangeException)
            {
                // ArgumentOutOfRangeException comes from a port outside the valid TCP range, which
                // the TcpListener constructor rejects.
                listener = null;
                RaiseError(SecureTunnelError.SecureTunnelErrorSocketNotAvailable);
                return;
            }

            // Not awaited: Start returns right away while the loop runs on.
            Task.Run(AcceptConnectionsAsync);
        }

        public void Stop()
        {
            try
            {
                listener?.Stop();
                lock (connections)
                {
                    // Closing an end makes its copies in ForwardAsync stop; that task's later
                    // Remove then finds nothing to remove.
                    connections.ForEach(connection => connection.Close());
                    connections.Clear();
                }
            }
            catch (Exception)
            {
                RaiseError(SecureTunnelError.SecureTunnelErrorCouldNotStop);
            }
        }

        private async Task AcceptConnectionsAsync()
        {
            // Captured once, so the loop keeps using the listener it was started for even if the
            // field changes later.
            TcpListener acceptingListener = listener;
            while (true)
            {
                TcpClient local;
                try
                {
                    local = await acceptingListener.AcceptTcpClientAsync();
                }
                catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException || ex is InvalidOperationException)
                {
                    // The listener was stopped.
                    return;
                }

                // Not awaited, so the next connection is accepted while this one is still being
                // forwarded.
                _ = ForwardAsync(local);
            }
        }

        private async Task ForwardAsync(TcpClient local)
        {
            var remote = new TcpClient();
            try
            {
                await remote.ConnectAsync(settings.SecureTunnelRemoteServer, settings.SecureTunnelRemotePort);
            }
            catch (Exception)
            {
                // A connection whose remote side can't be reached is dropped and never enters the
                // list.
                local.Close();
                remote.Close();
                RaiseError(SecureTunnelError.SecureTunnelErrorListenerNotConnected);
                return;
            }

            lock (connections)
            {
                connections.Add(local);
                connections.Add(remote);
            }

            try
            {
                // WhenAny returns as soon as one direction ends, for example when the local side
                // closes; closing both ends below then stops the other copy.
                await Task.WhenAny(
                    local.GetStream().CopyToAsync(remote.GetStream()),
                    remote.GetStream().CopyToAsync(local.GetStream()));
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                // One side went away; both are closed below.
            }

            local.Close();
            remote.Close();
            lock (connections)
            {
                connections.Remove(local);
                connections.Remove(remote);
            }
        }

        private void RaiseError(SecureTunnelError error)
        {
            // Raised on whichever thread met the failure; for a failed connect that is a
            // thread-pool thread.
            OnError?.Invoke(this, new SecureTunnelEventArgs(error));
        }
    }
}
