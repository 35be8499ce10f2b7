/*
 * Selects what to load: nothing, the list view, the scheduler, or both.
 */
using System;
using Microsoft.Win32;

namespace Quest.JobManagement.UI.Console
{
    public enum WhatLoad
    {
        None = 0,
        ListView = 1,
        Sheduler = 2,
        Both = 3
    }
}
