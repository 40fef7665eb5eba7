/*
 * Older auto-run kinds, marked obsolete but kept with unchanged members.
 */
using System;

namespace RMShell.FactoryReset.Shared.Models.AutoRunScript
{
    [Obsolete]
    public enum AutoRunType
    {
        Unknown,

        ApplyImage,

        CaptureBackupImage,

        CaptureCloneImage,
    }
}
