/*
 * Exception with no message or data, thrown to signal a canceled operation.
 */
using System;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class CanceledOperationException : Exception
    {
        public CanceledOperationException()
        {
        }
    }
}
