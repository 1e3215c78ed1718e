using System.ComponentModel;
using System.Activities.Presentation.Metadata;

namespace RallaVik.Migration.Workflow.Activities.v2
{
    public partial class ProvisionActivityDesigner
    {
        public ProvisionActivityDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Attaches the designer to ProvisionActivity and hides the Activities and Variables
        /// collections from the property grid. These attributes take effect only after the
        /// builder's table is registered.
        /// </summary>
        public static void RegisterMetadata(AttributeTableBuilder builder)
        {
            var type = typeof(ProvisionActivity);

            builder.AddCustomAttributes(type, new DesignerAttribute(typeof(ProvisionActivityDesigner)));
            builder.AddCustomAttributes(type, type.GetProperty("Activities"), BrowsableAttribute.No);
            builder.AddCustomAttributes(type, type.GetProperty("Variables"), BrowsableAttribute.No);
        }
    }
}
