using System;
using System.Activities;
using System.Activities.Presentation;
using System.Activities.Presentation.Toolbox;
using System.Activities.Presentation.Validation;
using System.Activities.Presentation.View;
using System.Activities.Statements;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using RallaVik.Migration.Common;
using RallaVik.Migration.Common.Model;
using RallaVik.Migration.Common.SharePoint.Provisioning;
using RallaVik.Migration.Common.UI.Controls;
using RallaVik.Migration.Workflow;
using RallaVik.Migration.Workflow.ExpressionEditor;
using MigrationActivity = RallaVik.Migration.Workflow.Activities.v2.MigrationActivity;

namespace RallaVik.Migrator
{
    /// <summary>
    /// Creates, edits and picks packages, edits their workflows in the designer, shows the
    /// destination's licence, runs, pauses, cancels and re-runs a package, and exports its last
    /// run's log.
    /// </summary>
    public partial class MainWindow : Window
    {
        private WorkflowDesigner _designer;
        private MigrationPackageOperation _operation;
        private Package _package;

        public MainWindow()
        {
            InitializeComponent();
            LicenceStatus.DataContext = new LicenceStatusViewModel();

            var category = new ToolboxCategory("Migration");
            foreach (var type in typeof(MigrationActivity).Assembly.GetTypes()
                .Where(t => typeof(MigrationActivity).IsAssignableFrom(t) && !t.IsAbstract && !t.IsDefined(typeof(ObsoleteAttribute), false)))
                category.Add(new ToolboxItemWrapper(type));
            Toolbox.Categories.Add(category);
            // The workflow runs once for each source item; these let it treat folders and files apart.
            Toolbox.Categories.Add(new ToolboxCategory("Control Flow") { new ToolboxItemWrapper(typeof(Sequence)), new ToolboxItemWrapper(typeof(If)) });

            using (var context = new MigrationContext())
                Packages.ItemsSource = context.Packages.OrderBy(p => p.Name).ToList();
        }

        private void Packages_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // The grid edits the package's own fields; the workflow is edited in the designer, and
            // the id, the date and the source, target and logs are made for it.
            e.Cancel = e.PropertyName is nameof(Package.Id) or nameof(Package.CreatedOn) or nameof(Package.WorkflowActivity)
                || !(e.PropertyType.IsValueType || e.PropertyType == typeof(string));
        }

        private void Packages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid's new row, an edit in a row (its lists raise this too) or the same package
            // keep the designer.
            if (!(Packages.SelectedItem is Package package) || package == _package)
                return;

            KeepWorkflow();
            _package = package;
            _designer = new WorkflowDesigner();
            _designer.Context.Services.Publish<IExpressionEditorService>(new VisualBasicExpressionEditorService(_designer));
            var validation = new WorkflowDesignerValidationService();
            validation.Validate += (s, errors) => Errors.ItemsSource = errors.Select(x => x.Message).ToList();
            _designer.Context.Services.Publish<IValidationErrorService>(validation);

            if (string.IsNullOrWhiteSpace(package.WorkflowActivity))
            {
                // A new workflow gets the three arguments that the activities find by type.
                _designer.Load(new ActivityBuilder
                {
                    Name = "Workflow",
                    Properties =
                    {
                        new DynamicActivityProperty { Name = "MigrationTarget", Type = typeof(InArgument<IMigrationTarget>) },
                        new DynamicActivityProperty { Name = "SourceItem", Type = typeof(InArgument<ISourceItem>) },
                        new DynamicActivityProperty { Name = "ProvisionObject", Type = typeof(InOutArgument<IProvisionObject>) }
                    }
                });
            }
            else
            {
                _designer.Text = package.WorkflowActivity;
                _designer.Load();
            }

            DesignerHost.Content = _designer.View;
            PropertyHost.Content = _designer.PropertyInspectorView;
            LicenceStatus.ServerPath = package.DestinationPath;
        }

        /// <summary>
        /// The designer's workflow goes to its package, so that its edits stay when another
        /// package is picked and are saved with it.
        /// </summary>
        private void KeepWorkflow()
        {
            if (_designer == null)
                return;

            _designer.Flush();
            _package.WorkflowActivity = _designer.Text;
        }

        private static void Save(params Package[] packages)
        {
            using (var context = new MigrationContext())
            {
                foreach (var package in packages)
                {
                    // A package new in the grid gets its id and date when it is first saved.
                    if (package.Id == Guid.Empty)
                    {
                        package.Id = Guid.NewGuid();
                        package.CreatedOn = DateTime.Now;
                        context.Add(package);
                    }
                    else
                    {
                        context.Update(package);
                    }
                }

                context.SaveChanges();
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Packages.CommitEdit(DataGridEditingUnit.Row, true);
            KeepWorkflow();
            Save(((List<Package>)Packages.ItemsSource).ToArray());
        }

        private Guid? LastRunLogId()
        {
            if (!(Packages.SelectedItem is Package package))
                return null;

            using (var context = new MigrationContext())
                return context.RunLogs.Where(l => l.PackageId == package.Id).OrderByDescending(l => l.CreatedOn).Select(l => (Guid?)l.Id).FirstOrDefault();
        }

        private void Run_Click(object sender, RoutedEventArgs e) => Run(Guid.Empty);

        /// <summary>
        /// Runs the failed items of the package's last run again, into that run's log.
        /// </summary>
        private void Rerun_Click(object sender, RoutedEventArgs e)
        {
            if (LastRunLogId() is Guid runLogId)
                Run(runLogId);
        }

        private async void Run(Guid appendRunLogId)
        {
            if (!(Packages.SelectedItem is Package package))
                return;

            if (_operation?.MigrationTask?.IsCompleted == false)
            {
                MessageBox.Show("A package is already running.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                // The operation reads the package from the database, so the edited workflow is
                // saved first.
                KeepWorkflow();
                Save(package);

                var operation = _operation = new MigrationPackageOperation(package.Id, appendRunLogId: appendRunLogId);
                if (appendRunLogId != Guid.Empty)
                    operation.Package.Source = new RunLogSource(operation.Package, appendRunLogId);
                Progress.DataContext = operation.Progress;

                // ProgressLogText has no change notification, so it is read again while the run goes.
                var logTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(500), DispatcherPriority.Background, (s, _) => Log.Text = operation.ProgressLogText, Dispatcher);
                try
                {
                    await operation.RunAsync(this);
                }
                finally
                {
                    logTimer.Stop();
                    Log.Text = operation.ProgressLogText;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            _operation?.Pause();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            _operation?.Cancel();
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx" };
            if (!(LastRunLogId() is Guid runLogId) || dialog.ShowDialog(this) != true)
                return;

            using (var context = new MigrationContext())
                context.RunItemLogs.Where(l => l.RunLogId == runLogId).OrderBy(l => l.CreatedOn).ToList().WriteToXslxFile(dialog.FileName, true);
        }
    }
}
