/*
 * Extends ClientContext with helpers that find a list by title and rewrite field formulas or
 * default values. TryGetList resolves the list first. UpdateList then loads the list's fields and
 * applies each update through one of two private writers, each of which sends its own query to the
 * server.
 */
using System;
using System.Linq;
using Microsoft.SharePoint.Client;
using RallaVik.Solutions.Provisioning.Console.Domain.Custom;

namespace RallaVik.Solutions.Provisioning.Console.Helpers
{
    public static class CsomExtensions
    {
        /// <summary>
        /// GetByTitle only queues the request; ExecuteQuery sends it and throws if the list is
        /// missing. Any exception, including a connection or permission failure, is reported as
        /// false with list set to null.
        /// </summary>
        public static bool TryGetList(this ClientContext context, string libraryName, out List list)
        {
            try
            {
                list = context.Web.Lists.GetByTitle(libraryName);
                context.Load(list);
                context.ExecuteQuery();

                return true;
            }
            catch (Exception)
            {
            }

            list = null;
            return false;
        }

        /// <summary>
        /// Writes each update to the list field of that internal name (case ignored): a calculated
        /// field gets the value as its formula, a text field as its default value.
        /// </summary>
        public static void UpdateList(this ClientContext context, List list, FieldUpdates fieldUpdates)
        {
            // The fields must be fetched before the lookup below can read InternalName and
            // FieldTypeKind.
            context.Load(list.Fields);
            context.ExecuteQuery();

            foreach (var update in fieldUpdates.GetUpdates())
            {
                var field = list.Fields.FirstOrDefault(f => f.InternalName.Equals(update.Key, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                {
                    // Updates are saved one at a time, so a missing field stops the loop after the
                    // earlier fields are already saved.
                    throw new ArgumentException($"Unable to update list / library, as the list '{list.Title}' does not contain the field '{update.Key}'.");
                }

                switch (field.FieldTypeKind)
                {
                    case FieldType.Calculated:
                        context.UpdateListCalculatedField(list, field, update.Value?.ToString());
                        break;
                    case FieldType.Text:
                        context.UpdateListTextField(list, field, update.Value?.ToString());
                        break;
                    default:
                        throw new ArgumentException($"Unable to update the field '{field.InternalName}', as fields of type '{field.FieldTypeKind}' are not supported.");
                }
            }
        }

        private static void UpdateListCalculatedField(this ClientContext context, List list, Field field, string value)
        {
            var calculatedField = list.Context.CastTo<FieldCalculated>(field);
            // The value becomes a constant text formula: ABC gives ="ABC", and null gives ="".
            calculatedField.Formula = "=\"" + value + "\"";
            calculatedField.Update();
            context.ExecuteQuery();
        }

        private static void UpdateListTextField(this ClientContext context, List list, Field field, string value)
        {
            var textField = list.Context.CastTo<FieldText>(field);
            textField.DefaultValue = value;
            textField.Update();
            context.ExecuteQuery();
        }
    }
}
