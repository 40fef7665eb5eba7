/*
 * Reads newline-separated status reports over TCP and passes each one that converts to a callback,
 * until the host closes the stream or the token is cancelled. StartClient owns the whole
 * connection on the caller's thread. syncRoot guards status and tcpClient: Close, reached through
 * the token or Dispose from other threads, only closes the socket, and StartClient's finally alone
 * resets both fields. Cancelling works by closing the socket, which makes a blocked Connect or
 * ReadLine throw; such exceptions are swallowed, not wrapped.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RMShell.FactoryReset.Shared.Converter;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Models;

namespace RMShell.FactoryReset.Shared.Services
{
    /// <summary>
    /// Connects to the status report host of a device over TCP and passes every report it sends
    /// (one StatusReportConverter string per line) to a callback.
    /// </summary>
    public class StatusReportClient : IDisposable
    {
        private readonly object syncRoot = new object();
        /// <summary>
        /// Goes from NotRunning to Starting under the lock, becomes Running after the connect, and
        /// returns to NotRunning in the finally block.
        /// </summary>
        private ClientStatus status = ClientStatus.NotRunning;
        private TcpClient tcpClient;

        /// <summary>
        /// Blocks until the host closes the connection or the token is cancelled. A report that
        /// can not be converted is skipped. Only one connection runs at a time.
        /// </summary>
        public void StartClient(string ipAddress, int port, Action<StatusReport> statusReportCallback, CancellationToken cancellationToken)
        {
            if (!IPAddress.TryParse(ipAddress, out var address))
            {
                throw new StatusReportClientParseIPException($"Could not parse the IP address {ipAddress}.");
            }

            lock (syncRoot)
            {
                // Tested and set under the same lock, so of two concurrent calls only one gets
                // past this check.
                if (status != ClientStatus.NotRunning)
                {
                    throw new StatusReportClientAlreadyStartedException("The status report client is already started.");
                }

                status = ClientStatus.Starting;
                // Created with the family of the parsed address, so an IPv6 address gets an IPv6
                // socket.
                tcpClient = new TcpClient(address.AddressFamily);
            }

            try
            {
                // Registered after tcpClient exists, so Close has a socket to close. If the token
                // is already cancelled, Register runs Close at once, and the Connect below fails
                // and is swallowed.
                using (cancellationToken.Register(Close))
                {
                    try
                    {
                        tcpClient.Connect(address, port);
                    }
                    catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                    {
                        throw new StatusReportClientConnectionException($"Could not connect to {ipAddress}:{port}.", ex);
                    }

                    status = ClientStatus.Running;
                    using (var reader = new StreamReader(tcpClient.GetStream(), Encoding.UTF8))
                    {
                        while (!cancellationToken.IsCancellationRequested)
                        {
                            string line;
                            try
                            {
                                line = reader.ReadLine();
                            }
                            catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                            {
                                throw new StatusReportClientReceiveMessageException($"Could not receive a status report from {ipAddress}:{port}.", ex);
                            }

                            // Null means the host closed the connection, which is the normal end
                            // of the loop.
                            if (line == null)
                            {
                                return;
                            }

                            StatusReport statusReport;
                            try
                            {
                                statusReport = StatusReportConverter.StringToStatusReport(line);
                            }
                            catch (StatusReportConverterException)
                            {
                                // A malformed line is dropped and reading goes on with the next
                                // one.
                                continue;
                            }

                            // The callback runs on this reading thread, so a slow callback delays
                            // reading the next report.
                            statusReportCallback?.Invoke(statusReport);
                        }
                    }
                }
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested)
            {
                // Closing the connection on cancellation ends a blocking connect or read.
            }
            finally
            {
                lock (syncRoot)
                {
                    // Also runs after a normal end or an error, so the client can be started again
                    // afterwards.
                    tcpClient?.Close();
                    tcpClient = null;
                    status = ClientStatus.NotRunning;
                }
            }
        }

        private void Close()
        {
            lock (syncRoot)
            {
                tcpClient?.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
