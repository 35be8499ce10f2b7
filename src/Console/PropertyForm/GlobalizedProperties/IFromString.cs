/*
 * Lets a value be set from text when CanFromString allows it.
 */
using System;

namespace Quest.JobManagement.UI.Console.PropertyForm.GlobalizedProperties
{
    public interface IFromString
    {
        bool CanFromString
        {
            get;
        }

        void FromString(string val);
    }
}
