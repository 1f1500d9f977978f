/*
 * A plain holder for an action string, an extract type and a path, with no behavior of its own.
 */
using ExtractType = Installer_form_application.Common.ExtractType;

namespace Installer_form_application.Common
{
    public class CLISettings
    {
        public string Action;
        public ExtractType ExtractType;
        public string Path;
    }
}
