/*
 * An Exception subclass with no members of its own; its three constructors pass the message and
 * inner exception straight to Exception.
 */
using System;

namespace VisuNetCC.Dialogs.Shared.Exceptions
{
    public class EditDialogException : Exception
    {
        public EditDialogException()
            : base()
        { }

        public EditDialogException(string message)
            : base(message)
        { }

        public EditDialogException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
