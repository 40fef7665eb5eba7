/*
 * Exception carrying no message or data; only its type signals meaning.
 */
using System;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.CommunicationServices
{
    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException()
        {
        }
    }
}
