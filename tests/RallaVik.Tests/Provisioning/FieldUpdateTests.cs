/*
 * Creates a library holding a text field and a calculated field directly through CSOM, then
 * applies a FieldUpdates set with CsomHelper.UpdateList. It reads both fields back in a new
 * context and checks their values, then checks that naming a field the list lacks is refused.
 */
using System;
using System.IO;
using Microsoft.SharePoint.Client;
using RallaVik.Solutions.Provisioning.Auth;
using RallaVik.Solutions.Provisioning.Console.Domain.Config;
using RallaVik.Solutions.Provisioning.Console.Domain.Custom;
using RallaVik.Solutions.Provisioning.Console.Helpers;
using RallaVik.Tests.SharePoint;
using Xunit;

namespace RallaVik.Tests.Provisioning
{
    /// <summary>
    /// The field updates that the console applies to a created library, against the SharePoint
    /// stand-in.
    /// </summary>
    public class FieldUpdateTests
    {
        /// <summary>
        /// The same token cache path that AuthFactoryTests uses.
        /// </summary>
        private static readonly string s_tokenCache = Path.Combine( Path.GetTempPath(), "rallavik-tests-tokens" );

        [Fact]
        public void UpdateList_SetsTheTextDefaultAndTheCalculatedFormula_AndRefusesAMissingField()
        {
            var siteUrl = SharePointStandIn.NewSiteCollection( "Matters" );
            using( var context = new ClientContextFactory( s_tokenCache ).CreateClient( siteUrl ) )
            {
                context.Web.Lists.Add( new ListCreationInformation { Title = "Library1", TemplateType = (int)ListTemplateType.DocumentLibrary } );
                var list = context.Web.Lists.GetByTitle( "Library1" );
                // Adds both fields through field XML, with the DefaultValue option, before
                // UpdateList runs.
                list.Fields.AddFieldAsXml( "<Field Type='Text' Name='MatterName' />", false, AddFieldOptions.DefaultValue );
                list.Fields.AddFieldAsXml( "<Field Type='Calculated' Name='MatterNumber' />", false, AddFieldOptions.DefaultValue );
                context.ExecuteQuery();
            }

            var fieldUpdates = new FieldUpdates();
            // The internal name is given in lower case as "mattername" and is still expected to
            // update the field MatterName.
            fieldUpdates.Add( new DestinationField { InternalName = "mattername" }, "Smith v Jones" );
            fieldUpdates.Add( new DestinationField { InternalName = "MatterNumber" }, "M-001" );
            CsomHelper.UpdateList( siteUrl + "/Library1", "Library1", fieldUpdates );

            using( var context = new ClientContextFactory( s_tokenCache ).CreateClient( siteUrl ) )
            {
                var fields = context.Web.Lists.GetByTitle( "Library1" ).Fields;
                var text = fields.GetByInternalNameOrTitle( "MatterName" );
                // Formula is readable only on the calculated field type, so the generic field is
                // cast before loading.
                var calculated = context.CastTo<FieldCalculated>( fields.GetByInternalNameOrTitle( "MatterNumber" ) );
                context.Load( text );
                context.Load( calculated );
                context.ExecuteQuery();

                Assert.Equal( "Smith v Jones", text.DefaultValue );
                // A calculated field's value becomes a formula returning a quoted string: "M-001"
                // turns into ="M-001".
                Assert.Equal( "=\"M-001\"", calculated.Formula );
            }

            var missing = new FieldUpdates();
            missing.Add( new DestinationField { InternalName = "NoSuchField" }, "x" );
            // A field name that the list does not have makes UpdateList throw ArgumentException.
            Assert.Throws<ArgumentException>( () => CsomHelper.UpdateList( siteUrl + "/Library1", "Library1", missing ) );
        }
    }
}
