/*
 * Exceptions of the database layer; the device variants append " Device id: " and the id, so "Not
 * found." with 7 gives "Not found. Device id: 7".
 */
namespace VisuNetCC.Db.Exceptions;

using System;

public class DbInvalidConnectionStringException : Exception
{
    public DbInvalidConnectionStringException(string message) : base(message) { }
}

public class DbDeviceNotFoundException : Exception
{
    public DbDeviceNotFoundException(string message, int deviceId) : base($"{message} Device id: {deviceId}") { }

    public DbDeviceNotFoundException(string message, Exception innerException, int deviceId)
        : base($"{message} Device id: {deviceId}", innerException) { }
}
