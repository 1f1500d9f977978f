/*
 * Drives the repository, licence and service wizard steps one at a time, each hosted in a
 * StepHost, against the SqlServerStandIn fixture and the static properties that Machine resets for
 * each test. Tests type into named controls, click them, answer the modal login dialog with
 * Auth.Login, and then read back both the controls and properties. host.Next returns the texts of
 * the messages shown. An empty result together with a NextStep means the step accepted its input,
 * while a message together with a null NextStep means it refused and stayed. InstallSettings and
 * the other properties are set before each step is built, so the step starts from them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Installer_form_application.WizardSteps;
using Xunit;

namespace Installer_form_application.Tests
{
    /// <summary>
    /// Builds answers for the dialogs that Ui.Answering opens during an action.
    /// </summary>
    internal static class Auth
    {
        /// <summary>Answers the SQLAuthID dialog with a login and OK.</summary>
        public static Action<Form> Login(string user, string password)
        {
            // The callback fills the username and password boxes and presses OK on whatever form
            // it is given, so the action it wraps should open only the login dialog.
            return form =>
            {
                Ui.Type(form, "textBoxUsername", user);
                Ui.Type(form, "textBoxPassword", password);
                Ui.Find<Button>(form, "buttonOk").PerformClick();
            };
        }
    }

    /// <summary>RepositoryDetailsStep against the SQL Server stand-in, and the licence screen it leads to.</summary>
    public class RepositoryTests : Machine, IClassFixture<SqlServerStandIn>
    {
        /// <summary>
        /// One fixture for the whole class; its Instance, User and Password fill the repository and
        /// login fields.
        /// </summary>
        private readonly SqlServerStandIn server;

        public RepositoryTests(SqlServerStandIn server)
        {
            this.server = server;
        }

        /// <summary>
        /// Only the dashboard and sqlSafe flags vary (the third and fifth arguments), which decides
        /// whether the step shows one repository or two.
        /// </summary>
        private static void Install(bool sqlSafe, bool dashboard)
        {
            properties.installSettings = new InstallSettings(false, true, dashboard, false, sqlSafe, false, false);
        }

        /// <summary>SQL Safe only, its repository on the stand-in, reached with SQL Server authentication.</summary>
        private StepHost SafeRepository(string database, string password = SqlServerStandIn.Password)
        {
            // Choosing SQL authentication opens the login dialog straight away, and Auth.Login
            // answers it; the password parameter lets a test store a wrong one for the later
            // connection.
            Install(true, false);
            var host = new StepHost(new RepositoryDetailsStep());
            Ui.Type(host.Step, "txtSQLsafeInstance", server.Instance);
            Ui.Type(host.Step, "txtSQLsafeDatabase", database);
            Ui.Answering(() => Ui.Click(host.Step, "radioSQLAuth"), Auth.Login(SqlServerStandIn.User, password));
            return host;
        }

        [Fact]
        public void Shows_the_repositories_of_the_products_installed_here_and_writes_them_back()
        {
            // With both products chosen, the step shows both panels with the default database
            // names and Windows authentication.
            Install(true, true);
            var host = new StepHost(new RepositoryDetailsStep());
            Assert.Equal(Constants.RepositoryDetails, Ui.Find<Label>(host.Step, "lblHeading").Text);
            Assert.Equal(string.Format(Constants.RepositoryDetailsLabel, "SQL Safe Backup and MELRETRO Dashboard"),
                Ui.Find<Label>(host.Step, "lblDescription").Text);
            Assert.True(Ui.Find<Panel>(host.Step, "panelDashboard").Visible);
            Assert.Equal("SQLsafeRepository", Ui.Find<TextBox>(host.Step, "txtSQLsafeDatabase").Text);
            Assert.Equal("MelretroDashboardRepository", Ui.Find<TextBox>(host.Step, "txtDashboardDatabase").Text);
            Assert.True(Ui.Find<RadioButton>(host.Step, "radioWinAuth").Checked);
            Ui.Type(host.Step, "txtSQLsafeInstance", "SERVER1");
            Ui.Type(host.Step, "txtDashboardDatabase", "Dash");
            // Back must still copy the typed values into properties, which is what a later visit
            // to the step shows.
            host.Step.BackButtonClicked();
            Assert.Equal("SERVER1", properties.SQLsafeOptions.Repository.InstanceName);
            Assert.Equal("Dash", properties.DashboardOptions.IDDBName);

            // Once the dashboard counts as installed locally, a new step describes only the
            // SQLsafe repository and hides the dashboard panel.
            properties.IsDashboardInstalledLocally = true;
            host = new StepHost(new RepositoryDetailsStep());
            Assert.Equal(string.Format(Constants.RepositoryDetailsLabel, "SQL Safe Backup"), Ui.Find<Label>(host.Step, "lblDescription").Text);
            Assert.False(Ui.Find<Panel>(host.Step, "panelDashboard").Visible);
        }

        [Fact]
        public void SQL_Server_authentication_asks_for_a_login_for_both_repositories_and_Cancel_returns_to_Windows()
        {
            Install(true, true);
            // A stored SQL login makes the step open on SQL authentication with Change visible.
            properties.SQLsafeOptions.Repository.SQLAuth = true;
            properties.SQLsafeOptions.Repository.SQLUsername = "stored";
            var host = new StepHost(new RepositoryDetailsStep());
            Assert.True(Ui.Find<RadioButton>(host.Step, "radioSQLAuth").Checked);
            Assert.True(Ui.Find<LinkLabel>(host.Step, "linkChange").Visible);

            // Cancel in the dialog that Change opens turns SQL authentication off for both
            // repositories, not only for the one that held the stored login.
            Ui.Pressing("buttonCancel", () => Ui.ClickLink(host.Step, "linkChange"));
            Assert.True(Ui.Find<RadioButton>(host.Step, "radioWinAuth").Checked);
            Assert.False(properties.SQLsafeOptions.Repository.SQLAuth || properties.DashboardOptions.SQLAuth);
            Assert.False(Ui.Find<LinkLabel>(host.Step, "linkChange").Visible);

            // One dialog serves both repositories: its text carries BothFreshInstallSqlAuthLabel,
            // and its single login is copied into both option sets.
            var dialogs = Ui.Answering(() => Ui.Click(host.Step, "radioSQLAuth"), Auth.Login("dbo2", "pw"));
            Assert.Contains(Constants.BothFreshInstallSqlAuthLabel, Assert.Single(dialogs));
            Assert.True(properties.SQLsafeOptions.Repository.SQLAuth && properties.DashboardOptions.SQLAuth);
            Assert.Equal("dbo2", properties.DashboardOptions.SQLUsername);
            Assert.Equal("pw", properties.SQLsafeOptions.Repository.SQLPassword);
            // After a login is chosen, the radio text ends with its username.
            Assert.EndsWith("dbo2", Ui.Find<RadioButton>(host.Step, "radioSQLAuth").Text);
            Assert.True(Ui.Find<LinkLabel>(host.Step, "linkChange").Visible);
        }

        [Fact]
        public void Test_Connection_reports_success_for_the_right_login_and_failure_for_a_wrong_password()
        {
            // The step starts with its button in TestConnection mode, and a correct login gives
            // exactly one success message.
            var host = SafeRepository("SQLsafeRepository");
            Assert.Equal(ButtonsTypes.TestConnectionBtnType.TestConnection, host.Step.TestConnectionBtn);
            Assert.Contains("Test Connection successful for SQL Safe Backup Repository.",
                Assert.Single(Ui.Dismissing(() => host.Step.TestConnectionsButtonClicked())));

            // Change reopens the dialog to store a wrong password, after which the report must
            // hold the failure and no success.
            Ui.Answering(() => Ui.ClickLink(host.Step, "linkChange"), Auth.Login(SqlServerStandIn.User, "wrong"));
            string report = Assert.Single(Ui.Dismissing(() => host.Step.TestConnectionsButtonClicked()));
            Assert.Contains("Test Connection failed for SQL Safe Backup Repository.", report);
            Assert.DoesNotContain("successful", report);
        }

        [Fact]
        public void Next_refuses_an_empty_SQL_Safe_name_and_the_same_database_for_both_repositories()
        {
            Install(true, true);
            // "melretrodashboardrepository" differs from the dashboard's default name only in case
            // and still counts as the same database; a blank " " counts as empty. Each refusal
            // gives exactly one message.
            properties.installSettings.NoValidationRequired = true;
            var host = new StepHost(new RepositoryDetailsStep());
            Ui.Type(host.Step, "txtSQLsafeDatabase", " ");
            Assert.Contains(Constants.ValidSafeRepo, Assert.Single(host.Next()));
            Ui.Type(host.Step, "txtSQLsafeDatabase", "melretrodashboardrepository");
            Assert.Contains(Constants.SameRepoName, Assert.Single(host.Next()));
            Assert.Null(host.NextStep);

            // The SQLsafe default name, different from the dashboard one, is accepted and leads to
            // ServiceAccountStep.
            Ui.Type(host.Step, "txtSQLsafeDatabase", "SQLsafeRepository");
            Assert.Empty(host.Next());
            Assert.IsType<ServiceAccountStep>(host.NextStep);
        }

        [Fact]
        public void Next_with_a_wrong_password_shows_the_connection_error_and_stays()
        {
            // A wrong stored password makes Next report that it cannot connect to server.Instance
            // and keep NextStep null.
            var host = SafeRepository("SQLsafeRepository", "wrong");
            Assert.Contains("Unable to connect to the Melretro SQL Safe repository on " + server.Instance, Assert.Single(host.Next()));
            Assert.Null(host.NextStep);
        }

        [Fact]
        public void A_new_repository_goes_on_to_the_service_accounts()
        {
            // A database name the fixture does not hold counts as new: dbExists is false and the
            // wizard goes straight to the service accounts, without the licence screen.
            var host = SafeRepository("NewRepository");
            Assert.Empty(host.Next());
            Assert.IsType<ServiceAccountStep>(host.NextStep);
            Assert.False(properties.SQLsafeOptions.Repository.dbExists);
        }

        [Fact]
        public void An_older_repository_leads_to_the_licence_screen_which_refuses_keys_it_cannot_check()
        {
            var host = SafeRepository("SQLsafeRepository");
            Assert.Empty(host.Next());
            Assert.Equal(new Version(8, 2, 0, 0), properties.SQLsafeOptions.Repository.repositoryVersion);
            var licence = new StepHost(Assert.IsType<LicenseScreenStep>(host.NextStep));
            Assert.Equal("3", Ui.Find<Label>(licence.Step, "label2").Text);
            Assert.Contains("AAAA-BBBB-CCCC-DDDD", Ui.Find<Label>(licence.Step, "label5").Text);

            // Keys are checked against the repository on Next; an unknown key and an empty box
            // each give one message and leave NextStep null.
            Ui.Type(licence.Step, "textBoxIDSQLSafeDBName", "1234-5678");
            Assert.Contains("License 1234-5678 is not valid for the repository hosted on " + server.Instance + ".", Assert.Single(licence.Next()));
            Ui.Type(licence.Step, "textBoxIDSQLSafeDBName", "");
            Assert.Contains("The licenses text box cannot be left empty.", Assert.Single(licence.Next()));
            Assert.Null(licence.NextStep);
        }
    }

    /// <summary>ExtendedStoredProceduresStep, ManagementServiceAuthStep, ManagementServiceSQLCredentialsStep and ManagementServiceLocationStep.</summary>
    public class ServiceStepsTests : Machine
    {
        [Fact]
        public void Extended_stored_procedures_take_a_login_only_while_ticked()
        {
            // SQLsafe only, so once the procedures are unticked Next goes on to
            // ManagementServiceAuthStep; unticking also disables the authentication choice.
            properties.installSettings = new InstallSettings(false, true, false, false, true, false, false);
            var host = new StepHost(new ExtendedStoredProceduresStep());
            Assert.Equal(Constants.ExtendedStoredProcedures, Ui.Find<Label>(host.Step, "lblHeading").Text);
            Assert.True(Ui.Find<CheckBox>(host.Step, "checkBoxInstallXSP").Checked);
            Ui.Click(host.Step, "checkBoxInstallXSP");
            Assert.False(Ui.Find<RadioButton>(host.Step, "radioSQLAuth").Enabled);
            Ui.Click(host.Step, "checkBoxInstallXSP");

            Ui.Answering(() => Ui.Click(host.Step, "radioSQLAuth"), Auth.Login("xsp", "pw"));
            Assert.True(properties.SQLsafeOptions.ExtendedSP.SQLAuth);
            Assert.Equal("xsp", properties.SQLsafeOptions.ExtendedSP.SQLUsername);
            // Cancel in the dialog that Change opens falls back to Windows authentication and
            // clears the stored SQLAuth.
            Ui.Pressing("buttonCancel", () => Ui.ClickLink(host.Step, "linkChange"));
            Assert.True(Ui.Find<RadioButton>(host.Step, "radioWinAuth").Checked);
            Assert.False(properties.SQLsafeOptions.ExtendedSP.SQLAuth);

            // Unticked before Next, so the step stores InstallXSP false.
            Ui.Click(host.Step, "checkBoxInstallXSP");
            Assert.Empty(host.Next());
            Assert.False(properties.SQLsafeOptions.ExtendedSP.InstallXSP);
            Assert.IsType<ManagementServiceAuthStep>(host.NextStep);

            // With only the agent chosen, the same step goes straight to SummaryStep.
            properties.installSettings = new InstallSettings(false, true, false, true, false, false, false);
            host = new StepHost(new ExtendedStoredProceduresStep());
            host.Next();
            Assert.IsType<SummaryStep>(host.NextStep);
        }

        [Fact]
        public void Management_service_login_is_stored_and_shown_again_Change_reopens_it_and_Cancel_returns_to_Windows()
        {
            var host = new StepHost(new ManagementServiceAuthStep());
            // The login given in the dialog is stored in the ManagementService options.
            Ui.Answering(() => Ui.Click(host.Step, "radioMgmtSQlAuth"), Auth.Login("mgmt", "pw"));
            Assert.True(properties.SQLsafeOptions.ManagementService.SQLAuth);
            Assert.Equal("mgmt", properties.SQLsafeOptions.ManagementService.SQLUsername);
            // Opened again (Back, then Next): no window but its host opens, and the login is shown
            Assert.Single(Ui.Answering(() => host = new StepHost(new ManagementServiceAuthStep()), form => { if (form.Modal) form.Close(); }));
            Assert.EndsWith("Username: mgmt", Ui.Find<RadioButton>(host.Step, "radioMgmtSQlAuth").Text);
            Assert.True(Ui.Find<LinkLabel>(host.Step, "buttonChange").Visible);

            // Cancel in the dialog that Change opens brings back Windows authentication, and Next
            // still goes to SummaryStep.
            Ui.Pressing("buttonCancel", () => Ui.ClickLink(host.Step, "buttonChange"));
            Assert.True(Ui.Find<RadioButton>(host.Step, "radioMgmtServiceWinAuth").Checked);
            Assert.False(properties.SQLsafeOptions.ManagementService.SQLAuth);
            host.Next();
            Assert.IsType<SummaryStep>(host.NextStep);
        }

        [Fact]
        public void Management_service_SQL_credentials_Change_follows_the_SQL_authentication_tick()
        {
            var host = new StepHost(new ManagementServiceSQLCredentialsStep());
            // Each click toggles the tick, and Change is enabled only while it is ticked.
            Ui.Click(host.Step, "checkBoxSQLAuth");
            Assert.True(Ui.Find<Control>(host.Step, "buttonChange").Enabled);
            Ui.Click(host.Step, "checkBoxSQLAuth");
            Assert.False(Ui.Find<Control>(host.Step, "buttonChange").Enabled);
        }

        [Fact]
        public void Management_service_location_must_name_a_host()
        {
            var host = new StepHost(new ManagementServiceLocationStep());
            // The location starts as this machine's name; an emptied field is refused with
            // HostFieldEmpty, while a named host is stored in ManagementService.Location before
            // the step moves to SummaryStep.
            Assert.Equal(Environment.MachineName, Ui.Find<TextBox>(host.Step, "txtLocation").Text);
            Ui.Type(host.Step, "txtLocation", "");
            Assert.Contains(Constants.HostFieldEmpty, Assert.Single(host.Next()));
            Assert.Null(host.NextStep);

            Ui.Type(host.Step, "txtLocation", "MGMTHOST");
            Assert.Empty(host.Next());
            Assert.Equal("MGMTHOST", properties.SQLsafeOptions.ManagementService.Location);
            Assert.IsType<SummaryStep>(host.NextStep);
        }
    }
}
