/*
 * Serializable choice between integrated and user security; Integrated is zero, the default.
 */
using System;

namespace Installer_form_application.Common
{
    [Serializable]
    public enum SecurityModel
    {
        Integrated,
        User
    }
}
