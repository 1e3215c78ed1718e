/*
 * Forwards each error list the designer reports to the Validate event's subscribers; with none
 * subscribed the errors are dropped.
 */
using System;
using System.Activities.Presentation.Validation;
using System.Collections.Generic;

namespace RallaVik.Migration.Workflow
{
    public class WorkflowDesignerValidationService : IValidationErrorService
    {
        public event EventHandler<IList<ValidationErrorInfo>>? Validate;

        public void ShowValidationErrors(IList<ValidationErrorInfo> errors)
        {
            Validate?.Invoke(this, errors);
        }
    }
}
