/*
 * Chooses which task kinds apply: SQL, WIN, or both as zero.
 */
using System;
using Microsoft.Win32;

namespace Quest.JobManagement.UI.Console
{
    public enum Tasks
    {
        Both = 0,
        SQL = 1,
        WIN = 2
    }
}
