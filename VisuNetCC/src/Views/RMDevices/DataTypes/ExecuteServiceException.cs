/*
 * Exception that carries only a message, raised when executing a service fails.
 */
using System;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class ExecuteServiceException : Exception
    {
        public ExecuteServiceException(string message) : base(message)
        {
        }
    }
}
