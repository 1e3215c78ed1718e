using System;
using System.Activities;
using System.Activities.Presentation;
using System.Activities.Presentation.Toolbox;
using System.Activities.Presentation.Validation;
using System.Activities.Presentation.View;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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
    /// Picks a package, edits its workflow in the designer, shows the destination's licence, and
    /// runs or cancels the package.
    /// </summary>
    public partial class MainWindow : Window
    {
        private WorkflowDesigner _designer;
        private MigrationPackageOperation _operation;

        public MainWindow()
        {
            InitializeComponent();
            LicenceStatus.DataContext = new LicenceStatusViewModel();

            var category = new ToolboxCategory("Migration");
            foreach (var type in typeof(MigrationActivity).Assembly.GetTypes()
                .Where(t => typeof(MigrationActivity).IsAssignableFrom(t) && !t.IsAbstract && !t.IsDefined(typeof(ObsoleteAttribute), false)))
                category.Add(new ToolboxItemWrapper(type));
            Toolbox.Categories.Add(category);

            using (var context = new MigrationContext())
                Packages.ItemsSource = context.Packages.OrderBy(p => p.Name).ToList();
        }

        private void Packages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var package = (Package)Packages.SelectedItem;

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

        private async void Run_Click(object sender, RoutedEventArgs e)
        {
            if (!(Packages.SelectedItem is Package package))
                return;

            try
            {
                // The operation reads the package from the database, so the edited workflow is
                // saved first.
                _designer.Flush();
                package.WorkflowActivity = _designer.Text;
                using (var context = new MigrationContext())
                {
                    context.Update(package);
                    context.SaveChanges();
                }

                _operation = new MigrationPackageOperation(package.Id);
                Progress.DataContext = _operation.Progress;
                await _operation.RunAsync(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            _operation?.Cancel();
        }
    }
}
