/*
 * Serializable enumeration of repository kinds; Dashboard is zero and so the default.
 */
using System;

namespace Installer_form_application.Common
{
    [Serializable]
    public enum RepoType
    {
        Dashboard,
        SQLsafe,
        Both,
        XSP,
        ManagementService
    }
}
