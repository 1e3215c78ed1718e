using System;
using System.Activities.Core.Presentation;
using System.Activities.Presentation.Metadata;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using log4net.Config;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualStudio.Threading;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Utilities;
using RallaVik.Migration.Workflow.Activities.v2;
using CredentialProviderUtility = RallaVik.Solutions.Provisioning.Auth.Domain.CredentialProviderUtility;

namespace RallaVik.Migrator
{
    /// <summary>
    /// The migrator's start: logging with the progress MemoryAppender, the sign-in providers, the
    /// database, the designer metadata, then the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
            var app = new Application();

            // Work that switches to the main thread (progress, prompts) comes back to this one.
            CredentialProviderUtility.JoinableTaskContext = new JoinableTaskContext(Thread.CurrentThread, new DispatcherSynchronizationContext());
            // The sign-in providers (Azure AD among them) over the token cache that the target uses.
            CredentialProviderUtility.InitDefaults(MigrationUtility.EnsureDirectory("TokenCache"));

            using (var context = new MigrationContext())
                context.Database.Migrate();

            new DesignerMetadata().Register();
            var builder = new AttributeTableBuilder();
            ProvisionActivityDesigner.RegisterMetadata(builder);
            MetadataStore.AddAttributeTable(builder.CreateTable());

            app.Run(new MainWindow());
        }
    }
}
