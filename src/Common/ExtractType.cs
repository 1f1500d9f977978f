/*
 * Serializable enumeration of extract kinds; None is zero, so it is the default.
 */
using System;

namespace Installer_form_application.Common
{
    [Serializable]
    public enum ExtractType
    {
        None,
        Dashboard,
        SQLsafe
    }
}
